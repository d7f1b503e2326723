/*
 * Drives one level button on a scrolling map. SetLevel hides the button when the id is outside
 * 1..MaxLevelAvialable, picks a ball sprite, and makes the button clickable up to the level after
 * MaxLevel. It also shows a coin on every third level not yet reached, pulses the indicator on the
 * next playable level, and then fills the stars from PlayerPrefs. While enabled, two endless
 * coroutines bob the coin and scale and fade the indicator.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public int LevelId;
    public Text LevelNumber;
    public Button ButtonImage;
    public Image[] Stars;
    public Color UnusedStar;
    public int StarsCount;
    public Transform coin;
    public Image ImageIndication;

    /// <summary>
    /// Unity stops these coroutines when the object is deactivated, so they restart on each enable.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(MoveCoin());
        StartCoroutine(MoveIndication());
    }

    //-------------------//

    public void SetLevel(int levelId)
    {
        gameObject.SetActive(levelId > 0 && levelId <= MapPositioner.MaxLevelAvialable());
        LevelId = levelId;
        LevelNumber.text = levelId.ToString();
        // Integer division groups levels by tens before the float conversion (level 25 gives 2),
        // and the modulo cycles the groups.
        var i = Mathf.CeilToInt(levelId / 10) % (ReferanceHandler.instance.Balls.Length - 2);
        // Shifting by one skips Balls[0], so with five balls, level 25 uses Balls[3].
        i = i >= 0 ? i + 1 : 0;

        ButtonImage.image.sprite = ReferanceHandler.instance.Balls[i];
        ButtonImage.interactable = levelId <= MapPositioner.instance.MaxLevel + 1;
        // Only levels beyond MaxLevel whose id is divisible by three show the coin.
        coin.gameObject.SetActive(LevelId % 3 == 0 && levelId > MapPositioner.instance.MaxLevel);
        ImageIndication.gameObject.SetActive(levelId == MapPositioner.instance.MaxLevel + 1);
        SetStarsCount();
    }

    void SetStarsCount()
    {
        StarsCount = 0;
        if (LevelId <= MapPositioner.instance.MaxLevel + 1 && LevelId > 0)
        {
            // A level with no saved key reads as 0 stars.
            StarsCount = PlayerPrefs.GetInt("lsta" + LevelId);
        }

        for (int i = 0; i < Stars.Length; i++)
        {
            // Locked levels hide every star.
            Stars[i].gameObject.SetActive((LevelId <= MapPositioner.instance.MaxLevel + 1));
            // The first StarsCount stars get the filled sprite; for example, 2 stars fills indices
            // 0 and 1.
            if (i < StarsCount)
            {
                Stars[i].sprite = ReferanceHandler.instance.Star[0];
                Stars[i].color = Color.white;
            }
            else
            {
                Stars[i].sprite = ReferanceHandler.instance.Star[1];
                Stars[i].color = UnusedStar;
            }
        }
    }

    //-------------------//

    public void OnLevelClick()
    {
        // Clicks are ignored while a panel is open or the map is being dragged.
        if (PanelController.instance.CurrentlyIn != null || MapDrag.instance.IsDragging)
        {
            return;
        }
        Audio.instance.playSound("Click");
        StartGamePanel.instance.SetAsLevel(this);
    }

    IEnumerator MoveCoin()
    {
        Vector3 posEnd = new Vector3(0f, 130f, 0f);
        Vector3 posStart = new Vector3(0f, 100f, 0f);
        float t = Time.time;
        float f = 0f;
        float duration = 1f;
        coin.localPosition = new Vector3(0f, Random.Range(100, 130), 0f);
        while (true)
        {
            f = 0;
            t = Time.time;
            while (f < 1)
            {
                // The elapsed fraction is clamped at 1, so the last frame lands exactly on the
                // endpoint.
                f = (Time.time - t) / duration;
                f = f > 1 ? 1 : f;
                coin.localPosition = Vector3.Lerp(posStart, posEnd, f);
                yield return true;
            }
            // The reverse pass makes a two-second cycle between heights 100 and 130.
            f = 0;
            t = Time.time;
            while (f < 1)
            {
                f = (Time.time - t) / duration;
                f = f > 1 ? 1 : f;
                coin.localPosition = Vector3.Lerp(posEnd, posStart, f);
                yield return true;
            }
        }
    }

    IEnumerator MoveIndication()
    {
        Vector3 posStart = Vector3.one;
        Vector3 posEnd = Vector3.one * 2f;
        float t = Time.time;
        float f = 0f;
        float duration = 1f;

        Color start = ImageIndication.color;
        start.a = 1f;
        Color end = start;
        end.a = 0f;
        while (true)
        {
            f = 0;
            t = Time.time;
            // Opacity resets every second, because the fade below leaves it transparent.
            ImageIndication.color =start;
            while (f < 1)
            {
                f = (Time.time - t) / duration;
                f = f > 1 ? 1 : f;
                ImageIndication.transform.localScale = Vector3.Lerp(posStart,posEnd, f);
                if (f > 0.5f)
                {
                    // (f - 0.8) * 5 maps 0.8..1 to 0..1. Color.Lerp clamps negative values, so the
                    // fade only happens in the last fifth.
                    ImageIndication.color = Color.Lerp(start, end, (f - 0.8f) * 5);
                }
                yield return true;
            }
        }
    }
}
