/*
 * Drives one boost button whose fill charges from gameplay events until the boost is ready.
 * OnFinishPositioning must run first: it captures the effect image's colour and scale and
 * subscribes to GameHandler events. A Bomb button counts matched balls up to 35, and a SuperBall
 * button counts consecutive matches up to 7. Reaching the limit calls OnReady, which starts a
 * pulsing effect. Clicking a ready button hands the boost to PlayerHandler and resets the charge,
 * while clicking an uncharged one opens the purchase flow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BubbleShooter
{
public class BoostGui : MonoBehaviour
{
    public enum BoostType {Non ,Bomb, SuperBall };
    public const int BoostPrice = 9;

    private const float fireBallMax = 7f;
    private const float bombMax = 35f;

    public BoostType boostType;
    private float currentCount;

    public Image Fill;
    public Image Effect;

    public GameObject Plus;

    private bool IsReady;

    private Color effectColor;
    private Vector3 scaleSource;

    /// <summary>
    /// Incremented on each animated fill request. A ShowFill coroutine keeps running only while its
    /// captured value still matches, so the newest request replaces earlier ones.
    /// </summary>
    private int fillCallsCount;

    public GameObject Finger;

    public void OnFinishPositioning()
    {
        effectColor = Effect.color;

        scaleSource = Effect.transform.localScale;

        if (boostType == BoostType.Bomb)
        {
            GameHandler.instance.OnMatchedBalls += OnBombRequired;
        }

        if(boostType == BoostType.SuperBall)
        {
            GameHandler.instance.OnMatchMade += OnFireballRequierd;
        }

        RefreshFill(0);
    }

    /// <summary>
    /// Ignored while any boost is active or input is blocked. Setting the "prsbost" pref to 1 on
    /// first use stops OnReady from showing Finger again.
    /// </summary>
    public void BoostOnClick()
    {
        if (PlayerHandler.instance.IsBoostActive || InputHandler.instance.CantClick())
        {
            return;
        }

        if (IsReady)
        {
            Audio.instance.playSound("BoostClicked");

            IsReady = false;

            PlayerHandler.instance.OnBoostUseClicked(boostType);

            currentCount = 0;

            RefreshFill(0);

            Plus.SetActive(true);

            Finger.SetActive(false);

            if (PlayerPrefs.GetInt("prsbost") == 0)
            {
                PlayerPrefs.SetInt("prsbost", 1);
            }
        }
        else
        {
            // No purchase is offered while a panel is open.
            if (PanelController.instance.CurrentlyIn)
            {
                return;
            }

            GameGui.instance.OnBuyBoost(this);
        }
    }

    /// <summary>
    /// Charge is ignored while the button is ready or a boost is active. Example: a count of 30
    /// plus 8 matched balls gives 38 ≥ 35, so OnReady runs. The following RefreshFill is a newer
    /// request that replaces OnReady's fill to 1 with 38/35.
    /// </summary>
    void OnBombRequired(int amount)
    {
        if (PlayerHandler.instance.IsBoostActive)
        {
            return;
        }

        if (IsReady) { return; }

        currentCount += amount;

        if (currentCount >= bombMax)
        {
            OnReady();
        }
            
        RefreshFill(currentCount / bombMax);
    }

    void OnFireballRequierd(bool madeMatch)
    {
        if (PlayerHandler.instance.IsBoostActive)
        {
            return;
        }

        if (IsReady) { return; }

        // Any shot without a match resets the streak to zero, so seven matching shots in a row are
        // needed.
        currentCount = madeMatch ? currentCount + 1 : 0;

        if(currentCount >= fireBallMax)
        {
            OnReady();
        }

        RefreshFill(currentCount / fireBallMax);
    }

    void RefreshFill(float precent)
    {
        // Without visuals the fill jumps straight to its value and no coroutine starts.
        if (GameHandler.ShowVisual()) {
            StartCoroutine(ShowFill(precent,++fillCallsCount));
        }
        else
        {
            Fill.fillAmount = precent;
        }
    }

    IEnumerator ShowFill(float precent,int currentFillCallsCount)
    {
        float sourceFill = Fill.fillAmount;

        float startTime = Time.time;
        float calcPrecent = 0;

        while (calcPrecent < 1 && fillCallsCount==currentFillCallsCount)
        {
            calcPrecent = (Time.time - startTime) / 1f;
            calcPrecent = calcPrecent > 1 ? 1 : calcPrecent;

            // Linear move from the fill present when this request started toward the target, over
            // one second.
            Fill.fillAmount = sourceFill + (precent - sourceFill) * calcPrecent;

            yield return null;
        }
    }

    public void OnReady()
    {
        IsReady = true;

        Plus.SetActive(false);

        StartCoroutine(ShowEffect());

        RefreshFill(1f);

        Audio.instance.playSound("BoostReady");

        if (PlayerPrefs.GetInt("prsbost") == 0)
        {
            Finger.SetActive(true);
        }
    }

    /// <summary>
    /// Fades the effect in over 0.5 s, then pulses its scale between 1 and 1.1 times the original,
    /// one second each way, for as long as IsReady holds. Once IsReady clears, colour and scale
    /// fade back over 0.2 s and the image is hidden, unless the boost became ready again during the
    /// fade.
    /// </summary>
    IEnumerator ShowEffect()
    {
        Effect.gameObject.SetActive(true);

        Color sourceColor = effectColor;

        sourceColor.a = 0;

        Vector3 scaleTarget = scaleSource * 1.1f;

        float startTime = Time.time;
        float precent = 0;

        while (precent<1 && IsReady)
        {
            precent = (Time.time - startTime) / 0.5f;
            precent = precent > 1 ? 1 : precent;

            Effect.color = Color.Lerp(sourceColor, effectColor, precent);

            yield return null;
        }

        while (IsReady)
        {
            startTime = Time.time;
            precent = 0;

            while (precent < 1 && IsReady)
            {
                precent = (Time.time - startTime) / 1f;
                precent = precent > 1 ? 1 : precent;

                Effect.transform.localScale = Vector3.Lerp(scaleSource, scaleTarget, precent);

                yield return null;
            }

            startTime = Time.time;
            precent = 0;

            while (precent < 1 && IsReady)
            {
                precent = (Time.time - startTime) / 1f;
                precent = precent > 1 ? 1 : precent;

                Effect.transform.localScale = Vector3.Lerp(scaleTarget, scaleSource, precent);

                yield return null;
            }
        }

        startTime = Time.time;
        precent = 0;

        // The shrink starts from whatever scale the pulse stopped at.
        scaleTarget = Effect.transform.localScale;

        while (precent < 1 && !IsReady)
        {
            precent = (Time.time - startTime) / 0.2f;
            precent = precent > 1 ? 1 : precent;

            Effect.color = Color.Lerp(effectColor, sourceColor, precent);

            Effect.transform.localScale = Vector3.Lerp(scaleTarget, scaleSource, precent);

            yield return null;
        }

        if (!IsReady)
        {
            Effect.gameObject.SetActive(false);
        }
    }
}
}
