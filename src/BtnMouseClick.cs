using UnityEngine;

public class BtnMouseClick : MonoBehaviour {

	public Color normalColor;
	public Color hoverColor;
	public bool turretSelected = false;

	/// <summary>
	/// When hovering over - change color
	/// </summary>
	public virtual void OnMouseEnter () {
		// Hover colouring is suppressed while selected, so the selected look stays.
		if (!turretSelected) {
			GetComponent<GUITexture>().color = hoverColor;
		}
	}

	/// <summary>
	/// On mouse exit - change back the original color
	/// </summary>
	public virtual void OnMouseExit () {
		// The same guard applies on exit, so leaving a selected button does not reset its colour.
		if (!turretSelected) {
			GetComponent<GUITexture>().color = normalColor;
		}
	}

	/// <summary>
	/// Selects what to buid next
	/// </summary>
	public virtual void OnMouseDown () {
		string buildChoice = gameObject.name;
		if (!turretSelected) {
			GameObject.Find("_LevelMaster").SendMessage("SetBuildChoice", buildChoice);
		}
	}
}
