using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrickShooter
{
		public class ShowTextEffect : MonoBehaviour
		{
					private Vector3 showV;
					private Vector3 hideV = Vector3.zero;

					public void OnEnable ()
					{
								// The first enable records the natural scale. Later enables start
								// from scale zero, so the stored value is kept; only x is tested.
								this.showV = ((this.showV.x >= 1E-05f) ? this.showV : base.transform.localScale);
								base.StartCoroutine (this.ShowHideC ());
					}

					/// <summary>
					/// Grows to 110% in 0.4 s, settles in 0.1 s, swells again in 0.1 s, then
					/// shrinks to zero in 0.4 s and destroys itself. Total time is 1.0 s.
					/// </summary>
					private IEnumerator<object> ShowHideC ()
					{
								float startTime = Time.time;
								float i = 0f;
								Vector3 startPos = this.hideV;
								Vector3 zoomPos = this.showV * 1.1f;
								Vector3 endPos = this.showV;
								while (i < 1f) {
										i = (Time.time - startTime) / 0.4f;
										i = ((i <= 1f) ? i : 1f);
										base.transform.localScale = Vector3.Lerp (startPos, zoomPos, i);
										yield return null;
								}
								i = 0f;
								startTime = Time.time;
								while (i < 1f) {
										i = (Time.time - startTime) / 0.1f;
										i = ((i <= 1f) ? i : 1f);
										base.transform.localScale = Vector3.Lerp (zoomPos, endPos, i);
										yield return null;
								}
								startPos = this.showV;
								zoomPos = this.showV * 1.1f;
								endPos = this.hideV;
								i = 0f;
								startTime = Time.time;
								while (i < 1f) {
										i = (Time.time - startTime) / 0.1f;
										i = ((i <= 1f) ? i : 1f);
										base.transform.localScale = Vector3.Lerp (startPos, zoomPos, i);
										yield return null;
								}
								i = 0f;
								startTime = Time.time;
								while (i < 1f) {
										i = (Time.time - startTime) / 0.4f;
										i = ((i <= 1f) ? i : 1f);
										base.transform.localScale = Vector3.Lerp (zoomPos, endPos, i);
										yield return null;
								}
								UnityEngine.Object.Destroy (base.gameObject);
								yield break;
					}
		}
}
