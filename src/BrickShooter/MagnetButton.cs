/*
 * Animates a button's scale with a short pop. Show activates the object and grows it to 1.1 times
 * its rest scale in 0.4 s, then settles it back in 0.1 s; Hide runs the same curve with the
 * timings swapped. Both ignore calls while Bot.IsActive() returns true. showT stops repeated calls
 * in the same direction from restarting the animation.
 */
using UnityEngine;
using System.Collections;

namespace BrickShooter
{
    public class MagnetButton : MonoBehaviour
    {
        /// <summary>
        /// Rest scale, captured from localScale on the first Show or Hide while its x is below
        /// 0.00001, which holds for the default zero vector.
        /// </summary>
        Vector3 showV;
        bool showT = false;


        public void Show()
        {
            if (Bot.IsActive()) { return; }

            if (showT) return;

            showV = showV.x < 0.00001f ? transform.localScale : showV;

            gameObject.SetActive(true);
            StartCoroutine(ShowHideC(true));
        }

        public void Hide()
        {
            if (Bot.IsActive()) { return; }

            if (!showT) return;

            showV = showV.x < 0.00001f ? transform.localScale : showV;

            // An inactive object cannot start a coroutine, so only the state flag is updated.
            if (!gameObject.activeInHierarchy) { showT = false; return; }

            StartCoroutine(ShowHideC(false));
        }

        IEnumerator ShowHideC(bool show)
        {
            showT = show;
            float startTime = Time.time;
            float per = 0f;


            var stV = showV;
            var halfV = showV * 1.1f;           
            var endV = showV;

            while (per < 1)
            {                   
                per = (Time.time - startTime) / (show ? 0.4f : 0.1f);
                per = per > 1 ? 1 : per;

                transform.localScale = Vector3.Lerp(stV, halfV, per);

                yield return null;
            }

            per = 0f;
            startTime = Time.time;

            while (per < 1)
            {                 
                per = (Time.time - startTime) / (show ? 0.1f : 0.4f);
                per = per > 1 ? 1 : per;

                transform.localScale = Vector3.Lerp(halfV, endV, per);

                yield return null;
            }
        }



    }
}
