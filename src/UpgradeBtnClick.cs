/*
 * Sends ConfirmUpgrade to _LevelMaster if the clicked object is named Btn_Yes, and CancelUpgrade
 * otherwise.
 */
using UnityEngine;

public class UpgradeBtnClick : MonoBehaviour {

	public virtual void OnMouseDown () {
		string buildChoice = gameObject.name;
		if (buildChoice == "Btn_Yes") {
			GameObject.Find("_LevelMaster").SendMessage("ConfirmUpgrade");
		} else {
			GameObject.Find("_LevelMaster").SendMessage("CancelUpgrade");
		}
	}
}
