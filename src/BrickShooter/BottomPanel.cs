/*
 * Slides the panel over 0.4 s between its starting position and a spot 1.5 panel heights lower,
 * and does nothing while the bot plays. The first Show or Hide captures both positions, taking the
 * position at that moment as shown.
 */
using UnityEngine;
using System.Collections;

namespace BrickShooter {

public class BottomPanel : MonoBehaviour {


	Vector3 showV;
	Vector3 hideV;
	bool setShow;


	public void Show()
	{
		if (Bot.IsActive( ))
		return;
		SetParams ();
		if (showT)
			return;

		gameObject.SetActive (true);
		StartCoroutine (ShowHideC (true));
	}



	public void Hide()
	{
		if (Bot.IsActive( ))
		return;
		SetParams ();
		if(!showT)
			return;

		// A coroutine can't start on an inactive object, so the panel is only marked hidden.
		if(!gameObject.activeInHierarchy) {
			showT = false;
			return;
		}
		StartCoroutine (ShowHideC(false));
	}

	void SetParams()
	{
		if (setShow)
			return;

		setShow = true;
		showT = true;
		showV = transform.localPosition;
		hideV = showV - new Vector3 (0, this.GetComponent<RectTransform> ().sizeDelta.y * 1.5f, 0);
	}

	bool showT;
	IEnumerator ShowHideC(bool show)
	{
		showT = show;

		float start=Time.time;
		float val = 0;
		float dur = 0.4f;

		Vector3 startPos = show ? hideV : showV;
		Vector3 endPos = show ? showV : hideV;
		while(val<1)
		{
			val=(Time.time-start)/dur;
			val=(val>1)?1:val;
			transform.localPosition=Vector3.Lerp(startPos,endPos,val);
			yield return null;
		}

	}
}

}
