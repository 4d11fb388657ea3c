using UnityEngine;
using UnityEngine.UI;

public class GameSpeed : MonoBehaviour {

	public Sprite[] sprite;

	// Use this for initialization
	public virtual void Start () {
		GetComponent<Image>().color = Color.white;
	}

	public virtual void OnMouseDown() { //each button has to have its own script, I guess...
		
		//if normal 1 -> to 2 -> to 3 -> to 1
		if (Time.timeScale == 1) {
			Time.timeScale = 2;
			GetComponent<Image>().sprite = sprite[1];
		} else if (Time.timeScale == 2) {
			Time.timeScale = 3;
			GetComponent<Image>().sprite = sprite[2];
		} else if (Time.timeScale == 3) {
			Time.timeScale = 1;
			GetComponent<Image>().sprite = sprite[0];
		}
	}
}
