using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {

	public GameObject SettingsPanel;

	// Use this for initialization
	public virtual void Start () {
		GetComponent<Image>().color = Color.white;
	}

	public virtual void OnMouseDown() { //each button has to have its own script, I guess...
		// Opens the panel. Nothing in this script hides it again.
		this.SettingsPanel.SetActive(true);
	}
}
