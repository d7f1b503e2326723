/*
 * Moves a finger graphic back and forth by Range units along transform.up, one second per leg,
 * starting again each time it is enabled.
 */
using UnityEngine;
using System.Collections;

public class FingerScript : MonoBehaviour {

	private Vector3 StartPos;
	public float Range = 20;

	// Use this for initialization
	void Start () {
		StartPos = transform.localPosition;
	}
	void OnEnable()
	{
		StartCoroutine(MoveFinger());
	}
	
	IEnumerator MoveFinger () {
		// Waits one frame so that Start has stored StartPos before the first loop reads it.
		yield return null;

		Vector3 startPosition = StartPos, 
				endPosition = StartPos + transform.up * Range;
		
		float startTime = Time.time, i = 0.0f, rate = 1.0f;
		
		transform.localPosition = startPosition;
		
		while(true)
		{
			i = 0.0f;
			startTime = Time.time;
			while (i < 1.0f)
			{
				// rate is each leg's length in seconds, and i is clamped at 1 so each leg ends
				// exactly on its target.
				i = (Time.time - startTime) / rate;
				i = i > 1.0f ? 1.0f : i;
				transform.localPosition = Vector3.Lerp(startPosition, endPosition, i);
				yield return true;
			}      
			
			i = 0.0f;
			startTime = Time.time;
			while (i < 1.0f)
			{
				i = (Time.time - startTime) / rate;
				i = i > 1.0f ? 1.0f : i;
				transform.localPosition = Vector3.Lerp(endPosition, startPosition, i);
				yield return true;
			}
		}
		
	}
}
