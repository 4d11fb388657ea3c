/*
 * Toggles the game between paused (time scale 0) and its previous speed, swapping the button
 * sprite to match. Clicks do nothing between SetBlock and ReleaseBlock, and PauseOnSettings can
 * only pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseBtnScript : MonoBehaviour {

	public int prevTimeTimeScale;
	public Sprite[] sprite;
	public bool block = false;
	public bool isPaused = false;

	// Use this for initialization
	public virtual void Start () {
		Debug.Log("Pause Button Script here");
		Debug.Log("Block: " + block);
		Debug.Log("isPaused: " + isPaused);
		Debug.Log("Time.timeScale: " + Time.timeScale);

		GetComponent<Image>().color = Color.white;
		block = false;

		if(isPaused || Time.timeScale == 0) { //we start with pause
			// The stored speed of 1 lets the next toggle resume at normal speed. If timeScale is
			// already 0, the call below takes the resume branch and sets it to 1.
			prevTimeTimeScale = 1;
			Pause();
		}
	}

	public virtual void OnMouseDown() { //each button has to have its own script, I guess...
		if (!block) {
			Pause();
		}
	}

	public virtual void Pause() {

		if (Time.timeScale != 0) {
			// The cast keeps only whole speeds, so a scale of 2.0 is stored as 2.
			prevTimeTimeScale = (int)Time.timeScale;
			Time.timeScale = 0;
			GetComponent<Image>().sprite = sprite[1];

			isPaused = true;
		} else {
			Time.timeScale = prevTimeTimeScale;
			GetComponent<Image>().sprite = sprite[0];

			isPaused = false;
		}
	}

	public virtual void PauseOnSettings() {
		if (!isPaused) {
			Pause();
		}
	}

	public virtual void SetBlock() {
		block = true;
	}

	public virtual void ReleaseBlock() {
		block = false;
	}
}
