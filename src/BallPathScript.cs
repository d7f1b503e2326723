/*
 * Pulses the ball's scale up to 1.5 times its starting size and back once per second, shifted 0.1
 * seconds per path index, which also picks its sprite.
 */
using UnityEngine;

public class BallPathScript : MonoBehaviour {
	public SpriteRenderer sprite;
	private Vector3 scaleSource;
	private float IndexPath;
	public Sprite[] balls;
	
	public void Awake() {
		sprite = GetComponent<SpriteRenderer>();
		scaleSource = transform.localScale;
	}
	
	public void SetIndex(int index) {
		IndexPath = index;
		sprite.sprite = balls[index % balls.Length];
	}

	void Update () {
		// Index 3 at Time.time 1.2 gives t = 0.5, the largest scale.
		float offset = 0 + -0.1f * IndexPath;
		float loop = (Time.time - offset) % 1f;	
		float t = loop / 1f;
		
		if(t < 0.5f) {
			transform.localScale = Vector3.Lerp(scaleSource, scaleSource * 1.5f, t * 2f);
		} else {
			transform.localScale = Vector3.Lerp(scaleSource * 1.5f, scaleSource, (t - 0.5f) * 2f);			
		}
	}
}
