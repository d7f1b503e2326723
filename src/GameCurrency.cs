/*
 * Shows the stored currency count in a text label and pops the object in or out by animating its
 * scale. Show activates the object, refreshes the text, then grows it from zero past its start
 * scale before it settles back. Hide runs the reverse and then deactivates it. Both animations
 * share one counter, so a newer animation stops any older one still running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameCurrency : MonoBehaviour {

	public Text CurrencyText;
	/// <summary>
	/// Each show or hide animation increments this, and a running coroutine stops once the value no
	/// longer matches the one it took.
	/// </summary>
	private int ShowCount;
	private bool IsIn = false;
	private Vector3 startScale;

	private void Awake() {
		startScale = transform.localScale;
	}

	private void Start() {
		UpdateAmount();
	}

	public void Show() {
		if(IsIn)
			return;

		IsIn = true;
		gameObject.SetActive(true);
		UpdateAmount();
		StartCoroutine(ShowC());

	}

	public void Hide() {
		IsIn = false;
		StartCoroutine(HideC());
	}

	public void UpdateAmount() {
		CurrencyText.text = PlayerPrefs.GetInt(Keys.Currency).ToString();
	}

	private IEnumerator ShowC() {
		float startTime = Time.time;
		float val = 0;

		ShowCount++;
		int thisCount = ShowCount;

		while(val < 1 && thisCount == ShowCount) {
			// Progress goes from 0 to 1 over 0.3 seconds; at 0.15 s val is 0.5, so the scale is
			// halfway to 1.1 times the start.
			val = (Time.time - startTime) / 0.3f;
			val = val > 1 ? 1 : val;

			transform.localScale = Vector3.Lerp(Vector3.zero, startScale * 1.1f, val); 
			yield return null;
		}

		startTime = Time.time;
		val = 0;

		while(val < 1 && thisCount == ShowCount) {
			val = (Time.time - startTime) / 0.1f;
			val = val > 1 ? 1 : val;

			transform.localScale = Vector3.Lerp(startScale * 1.1f, startScale, val); 
			yield return null;
		}
	}

	private IEnumerator HideC() {
		float startTime = Time.time;
		float val = 0;

		ShowCount++;
		int thisCount = ShowCount;

		while(val < 1 && thisCount == ShowCount) {
			val = (Time.time - startTime) / 0.1f;
			val = val > 1 ? 1 : val;

			transform.localScale = Vector3.Lerp(startScale , startScale * 1.1f, val); 
			yield return null;
		}

		startTime = Time.time;
		val = 0;

		while(val < 1 && thisCount == ShowCount) {
			val = (Time.time - startTime) / 0.3f;
			val = val > 1 ? 1 : val;

			transform.localScale = Vector3.Lerp(startScale * 1.1f, Vector3.zero, val); 
			yield return null;
		}

		// Deactivate only if no later Show or Hide took over, or a fresh Show would vanish.
		if(ShowCount == thisCount)
			gameObject.SetActive(false);
	}

}
