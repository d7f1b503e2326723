/*
 * Plays the "Click" sound and toggles mute when clicked, and registers its Button with Audio on
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterToMute : MonoBehaviour {
	void Awake() {
		Audio.instance.RegisterToMute(GetComponent<Button>());
	}

	public void MuteOnClick() {
		Audio.instance.playSound("Click");
		Audio.instance.MuteButton();
	}
}
