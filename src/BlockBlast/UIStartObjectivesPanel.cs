/*
 * Animates the start-of-level objectives panel and shifts its objectives row for layout. Awake
 * publishes the component through the static instance. Show starts the same four-phase slide used
 * for the pre-boost message (slide in, settle at the origin, hold one second, exit mirrored) and
 * calls back when done. SetObjectiveCount nudges the objectives row sideways by a fixed amount for
 * some counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast
{
    public class UIStartObjectivesPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so other components can reach the panel only after this object has awoken.
        /// </summary>
        public static UIStartObjectivesPanel instance;

        public RectTransform objectiveParent;
        public RectTransform[] objectiveRect;

        private void Awake()
        {
            instance = this;
        }

        public void Show(Action cb)
        {
            // Unlike the message version, this does not activate the object. The panel must
            // already be active, or Unity cannot start the coroutine.
            StartCoroutine(ShowAndHide(cb: cb));
        }

        public void SetObjectiveCount(int count)
        {
            var offset = 0f; // this is for moving the ogjectives bar to the right if it needs to be centered. 
            // Counts 1 and 3 get +35 on x; every other count, including 0 and 2, adds nothing.
            if (count == 3) offset = 35;
            if (count == 1) offset = 35;

            // The offset is added to the current position, so calling this twice with count 3
            // shifts the row 70 in total.
            objectiveParent.transform.localPosition += new Vector3(offset, 0, 0);
        }

        private IEnumerator ShowAndHide(System.Action cb)
        {

            yield return new WaitForSeconds(0.5f);

            var time = Time.time;
            var k = 0f;

            var a = transform.localPosition;
            var b = new Vector3(10, 0, 0);

            float showDuration = 0.4f;
            float hideDuration = 0.1f;

            while (k < 1f)
            {
                // Same clamped timing as each phase: elapsed over duration, capped at 1, so the
                // final frame sits exactly on the target.
                k = (Time.time - time) / showDuration;
                k = k > 1 ? 1 : k;

                transform.localPosition = Vector3.Lerp(a, b, k);
                yield return null;
            }

            time = Time.time;
            k = 0f;

            while (k < 1f)
            {
                k = (Time.time - time) / hideDuration;
                k = k > 1 ? 1 : k;

                transform.localPosition = Vector3.Lerp(b, Vector3.zero, k);
                yield return null;
            }

            yield return new WaitForSeconds(1f);

            time = Time.time;
            k = 0f;

            while (k < 1f)
            {
                k = (Time.time - time) / hideDuration;
                k = k > 1 ? 1 : k;

                transform.localPosition = Vector3.Lerp(Vector3.zero, -b, k);
                yield return null;
            }

            time = Time.time;
            k = 0f;

            while (k < 1f)
            {
                k = (Time.time - time) / showDuration;
                k = k > 1 ? 1 : k;

                // Ends at the mirror of the start position, which becomes the start of any later
                // Show.
                transform.localPosition = Vector3.Lerp(-b, -a, k);
                yield return null;
            }

            if (cb != null) cb();
        }
    }
}
