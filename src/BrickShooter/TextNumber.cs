/*
 * Draws a number as a white TextMesh on this object over black copies in blacks, which sit one
 * sorting order below to act as an outline. SetText writes all of them. ShowHit shows a damage
 * value that floats up a fifth of a cell over 0.3 seconds and then deactivates the object rather
 * than destroying it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickShooter
{
		public class TextNumber : MonoBehaviour
		{
					public int order;
					private TextMesh white;
					public TextMesh[] blacks;

					private void Awake ()
					{
								this.white = base.GetComponent<TextMesh> ();
								// The white text sorts at order + 1 so it draws above the black
								// copies at order.
								base.GetComponent<Renderer> ().sortingOrder = this.order + 1;
						for (int i = 0; i < this.blacks.Length; i++) {
								this.blacks [i].GetComponent<Renderer> ().sortingOrder = this.order;
						}
					}

					public void SetText (string text)
					{
						this.white.text = text;
						for (int i = 0; i < this.blacks.Length; i++) {
								this.blacks [i].text = text;
						}
					}

					public void ShowHit (string damage)
					{
								// Rotation is reset so the number reads upright.
								base.transform.eulerAngles = Vector3.zero;
								this.SetText (damage);
								base.StartCoroutine (this.ShowHitC ());
					}

					private IEnumerator<object> ShowHitC ()
					{
								float startTime = Time.time;
								float t = 0f;
								Vector3 startPos = base.transform.position;
								Vector3 endPos = base.transform.position + new Vector3 (0f, Board.instance.CellSize * 0.2f, 0f);
								while (t < 1f) {
										t = (Time.time - startTime) / 0.3f;
										base.transform.position = Vector3.Lerp (startPos, endPos, t);
										yield return null;
								}
						base.gameObject.SetActive (false);
						yield break;
					}
		}
}
