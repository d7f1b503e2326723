/*
 * Pops an object in and out by its scale, then destroys it. On enable it grows from zero to 110%
 * of its resting scale in 0.4 seconds and settles to 100% in 0.1. It then swells back to 110% in
 * 0.1 and shrinks to zero in 0.4, one second in all.
 */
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
								// The resting scale is captured from the transform only the first
								// time; an x near zero means it has not been taken yet, so a later
								// enable does not record a scale left mid-animation.
								this.showV = ((this.showV.x >= 1E-05f) ? this.showV : base.transform.localScale);
								base.StartCoroutine (this.ShowHideC ());
					}

					private IEnumerator<object> ShowHideC ()
					{
								float startTime = Time.time;
								float t = 0f;
								Vector3 startScale = this.hideV;
								Vector3 zoomScale = this.showV * 1.1f;
								Vector3 endScale = this.showV;
								while (t < 1f) {
										t = (Time.time - startTime) / 0.4f;
										t = ((t <= 1f) ? t : 1f);
										base.transform.localScale = Vector3.Lerp (startScale, zoomScale, t);
										yield return null;
								}
								t = 0f;
								startTime = Time.time;
								while (t < 1f) {
										t = (Time.time - startTime) / 0.1f;
										t = ((t <= 1f) ? t : 1f);
										base.transform.localScale = Vector3.Lerp (zoomScale, endScale, t);
										yield return null;
								}
								startScale = this.showV;
								zoomScale = this.showV * 1.1f;
								endScale = this.hideV;
								t = 0f;
								startTime = Time.time;
								while (t < 1f) {
										t = (Time.time - startTime) / 0.1f;
										t = ((t <= 1f) ? t : 1f);
										base.transform.localScale = Vector3.Lerp (startScale, zoomScale, t);
										yield return null;
								}
								t = 0f;
								startTime = Time.time;
								while (t < 1f) {
										t = (Time.time - startTime) / 0.4f;
										t = ((t <= 1f) ? t : 1f);
										base.transform.localScale = Vector3.Lerp (zoomScale, endScale, t);
										yield return null;
								}
								UnityEngine.Object.Destroy (base.gameObject);
								yield break;
					}
		}
}
