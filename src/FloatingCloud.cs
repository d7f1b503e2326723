/*
 * Drifts a UI element sideways at a random speed and direction, and turns it back once it passes
 * either edge of its parent.
 */
using UnityEngine;

public class FloatingCloud : MonoBehaviour {

	float parentSize;
	float selfSize;

	bool left;

	public float speed;


	void Start()
	{
		parentSize = transform.parent.GetComponent<RectTransform>().sizeDelta.x;
		selfSize = this.GetComponent<RectTransform>().sizeDelta.x;

		left = Random.Range(0 , 2) == 1;

		speed = Random.Range(0.1f , 1f);
	}
	void Update()
	{
		int direction = !left ? 1 : -1;
		transform.position += new Vector3(direction , 0 , 0) * speed * Time.deltaTime;

		Vector3 pos = transform.localPosition;

		// The limit is half the parent width plus half the cloud width, so the cloud turns only
		// after leaving the parent completely.
		if(pos.x < -parentSize/2 - selfSize*0.5f)
			left = false;		

		if(transform.localPosition.x > parentSize/2 + selfSize*0.5f)
			left = true;

	}
}
