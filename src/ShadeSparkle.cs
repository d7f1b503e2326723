using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Spins an Image at 200 degrees per second in a random direction while a coroutine loops it. Each
/// cycle fades the image in and scales it up over one second, then fades it out and scales it down
/// over one second.
/// </summary>
public class ShadeSparkle : MonoBehaviour {

	Image image;
	float direction;
	Vector3 targetScale;
	Color alpha = new Color(1,1,1,0);

	// Use this for initialization
	void Start () {
		image = GetComponent<Image>();
		// Random.Range(0,2) returns 0 or 1, so each direction has an even chance.
		direction = Random.Range(0,2) != 1 ? -1 : 1;
		image.color = alpha;
		targetScale = Vector3.one * Random.Range(0.5f,1f);
		transform.localScale = Vector3.zero;
		// Half of the sparkles start at once, and the others wait 0.3 to 2 seconds.
		float delay = Random.Range(0,2) != 1 ? GetDelay() : 0;
		StartCoroutine (ShowHide (delay));
	}
	
	float GetDelay() {
		return Random.Range(0.3f,2f);
	}

	// Update is called once per frame
	void Update () {
		transform.localEulerAngles += new Vector3(0,0,direction) * 200 * Time.deltaTime;
	}

	IEnumerator ShowHide(float delay) {
		yield return new WaitForSeconds(delay);
		float startTime = Time.time;
		float i = 0;
		while (i < 1) {
			// On the last frame i can pass 1, but Lerp clamps it, so the end values are exact.
			i = (Time.time - startTime) / 1;
			image.color = Color.Lerp(alpha, Color.white, i);
			transform.localScale = Vector3.Lerp(Vector3.zero, targetScale, i);
			yield return null;
		}
		startTime = Time.time;
		i = 0;
		while (i < 1) {
			i = (Time.time - startTime) / 1;
			image.color = Color.Lerp(Color.white, alpha, i);
			transform.localScale = Vector3.Lerp(targetScale, Vector3.zero, i);
			yield return null;
		}
		// Starts a fresh cycle with a new random delay, and this coroutine then ends.
		StartCoroutine (ShowHide (GetDelay()));
	}
}
