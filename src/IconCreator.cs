/*
 * Holds the ball set objects and picks a random icon name.
 */
using UnityEngine;

public class IconCreator : MonoBehaviour {

	public const int setSize = 11;

	public static IconCreator instance;

	public GameObject[] BallsSets;

	private void Awake() {
		instance = this;
	}

	public static string GetIcon() {
		// The integer Range excludes its upper bound, so this yields "1" through "10".
		return Random.Range(1, setSize).ToString ();
	}
	
}
