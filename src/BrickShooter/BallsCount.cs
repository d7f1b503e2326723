/*
 * Holds a UI Text label and plays a short scale pulse on it when shown or hidden, unless the bot
 * is active. The pulse grows the label to 110% of its resting scale and then brings it back. Show
 * grows slowly over 0.4 s and returns in 0.1 s, while Hide uses the reverse timings. Calls that
 * overlap start separate coroutines, and each of them writes the scale every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BrickShooter
{
    public class BallsCount : MonoBehaviour
    {
        public Text txt;

        /// <summary>
        /// Resting scale, captured on the first pulse; an x component near zero means it has not
        /// been captured yet.
        /// </summary>
        Vector3 showV;
        public void SetText(string text)
        {
            txt.text = text;
        }
        public void Show()
        {
            if (!Bot.IsActive())
                StartCoroutine(ShowHideC(true));
        }
        public void Hide()
        {
            if (!Bot.IsActive())
                StartCoroutine(ShowHideC(false));
        }
        IEnumerator ShowHideC(bool show)
        {
            // Captured only once, so a pulse started during another one still returns to the
            // original scale and not to an enlarged one.
            showV = showV.x < 0.00001f ? transform.localScale : showV;

            float time = Time.time;
            float progress = 0;
            Vector3 from = showV;
            Vector3 to = showV * (1.1f);
            Vector3 dest = showV;

            while (progress < 1)
            {
                // Progress runs from 0 to 1 over the phase and is clamped so the last frame lands
                // exactly on the target. For example, 0.2 s into a Show grow gives 0.5, which is a
                // scale of 1.05 times rest.
                progress = (Time.time - time) / (show ? 0.4f : 0.1f);
                progress = progress > 1 ? 1 : progress;

                transform.localScale = Vector3.Lerp(from, to, progress);
                yield return null;
            }

            progress = 0;
            time = Time.time;

            while (progress < 1)
            {
                // The second phase swaps the durations and lerps from the enlarged scale back down
                // to rest.
                progress = (Time.time - time) / (show ? 0.1f : 0.4f);
                progress = progress > 1 ? 1 : progress;

                transform.localScale = Vector3.Lerp(to, dest, progress);
                yield return null;
            }

        }
    }
}
