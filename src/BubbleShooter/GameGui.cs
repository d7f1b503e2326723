/*
 * Drives the in-game HUD: moves and score text, the star bar, the boost and switch-ball buttons,
 * and the end-of-level handoff. GameEvents pushes move and score changes here. The score fills the
 * star bar and writes earned stars back into GameEvents.StarsCount. On a win, progress is stored
 * in PlayerPrefs before the game-over panel opens. Create sizes buttons from GameGrid.BallRadius,
 * so the grid must be built first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace BubbleShooter
{
public class GameGui : MonoBehaviour
{
    public static GameGui instance;

    public Text ScoreText;
    public TextMesh MovesText;

    public RectTransform SwitchBallButton;

    public RectTransform BoostLeft;
    public RectTransform BoostRight;
    public RectTransform BoostDown;

    public RectTransform SpinnigSwitch;

    public Transform BoostLeftPos;
    public Transform BoostRightPos;

    /// <summary>
    /// Highest star already animated; it only rises, so each star plays once.
    /// </summary>
    int animateBarStar;
    public Image StarBar;
    public Transform[] StarsBarParents;

    void Awake()
    {
        instance = this;
    }
    public void Create()
    {
        OnMovesChange(GameEvents.instance.MaxMoves);

        SetSwitchButtonPosition();
        SetBoostsPosition();
    }

    public void OnClickMenu()
    {
        // Ignored while play is running and balls are not ready, or while a panel is open.
        if ((!GameEvents.instance.IsGameOver && !GridMovement.instance.BallsReady) || PanelController.instance.CurrentlyIn)
            return;

        PanelController.instance.PauseGame.Show();
        Audio.instance.playSound("Click");
    }
    public void OnBuyBoost(BoostGui boost)
    {
        BuyBoostPanel.instance.SetUp(boost);
    }
    public void OnMovesChange(int amount)
    {
        MovesText.text = amount.ToString();
    }
    public void OnScoreChange(int amount)
    {
        ScoreText.text = amount.ToString();
        // The score is measured against MaxScore and scaled by 1.15: with MaxScore 1000, a score
        // of 400 gives 0.46, past the second threshold.
        UpdateStarsBar((float)amount / (float)GameEvents.instance.MaxScore * 1.15f);
    }
    void UpdateStarsBar(float precent)
    {
        // One call can cross several thresholds, starting an animation and a sound for each star.
        if (precent > 0.2f && animateBarStar < 1)
        {
            animateBarStar = 1;

            GameEvents.instance.StarsCount = 1;
            StartCoroutine(AnimateStarsBar(1));
            Audio.instance.playSound("StarAchived");
        }
        if (precent > 0.45f && animateBarStar < 2)
        {
            animateBarStar = 2;
            GameEvents.instance.StarsCount = 2;
            StartCoroutine(AnimateStarsBar(2));
            Audio.instance.playSound("StarAchived");

        }
        if (precent > 0.85f && animateBarStar < 3)
        {
            animateBarStar = 3;
            GameEvents.instance.StarsCount = 3;

            StartCoroutine(AnimateStarsBar(3));
            Audio.instance.playSound("StarAchived");

        }
        StarBar.fillAmount = precent;
    }


    /// <summary>
    /// Scales the star's holder up to 1.5 over 0.3 s and then back to 1; stars runs from 1 to 3.
    /// </summary>
    IEnumerator AnimateStarsBar(int stars)
    {
        float StartTime = Time.time;
        float percent = 0;
        float time = 0.3f;

        while (percent < 1f)
        {
            //Scale up
            percent = (Time.time - StartTime) / time;
            percent = percent > 1 ? 1 : percent;
            StarsBarParents[stars - 1].transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.5f, percent);

            yield return null;
        }
        StartTime = Time.time;
        percent = 0;

        while (percent < 1f)
        {
            //Scale Down
            percent = (Time.time - StartTime) / time;
            percent = percent > 1 ? 1 : percent;
            StarsBarParents[stars - 1].transform.localScale = Vector3.Lerp(Vector3.one * 1.5f, Vector3.one, percent);

            yield return null;
        }
    }

    public void OnBubblesGroupPopped(int amount)
    {
    }

    public void OnGameWin()
    {
        int Maxlvl = PlayerPrefs.GetInt("mlc");

        // Computed before the stored maximum is raised: first beating level 6 with 5 stored gives
        // true, and replaying it later gives false.
        bool CheckNext = (GameHandler.CurrentLevel % 3 == 0 && GameHandler.CurrentLevel > Maxlvl);
        if (Maxlvl < GameHandler.CurrentLevel)
            PlayerPrefs.SetInt("mlc", GameHandler.CurrentLevel);


        int StarCountLoaded = PlayerPrefs.GetInt("lsta" + GameHandler.CurrentLevel.ToString());
        int LoadedScore = PlayerPrefs.GetInt("lsco" + GameHandler.CurrentLevel.ToString());

        // Star count and score are stored only when they beat the values saved for this level.
        if (StarCountLoaded < GameEvents.instance.StarsCount)
        {
            PlayerPrefs.SetInt("lsta" + GameHandler.CurrentLevel.ToString(), GameEvents.instance.StarsCount);
        }
        if (LoadedScore < GameEvents.instance.Score)
        {
            PlayerPrefs.SetInt("lsco" + GameHandler.CurrentLevel.ToString(), GameEvents.instance.Score);
        }

        GameOverPanel.instnace.SetUp(true, CheckNext);
    }
    public void OnGameLose()
    {
        GameOverPanel.instnace.SetUp(false, false);
    }
    public void OnPromotionEndGame()
    {
    }
    void SetBoostsPosition()
    {
        BoostLeft.position = BoostLeftPos.position;
        BoostRight.position = BoostRightPos.position;

        Vector3[] corners = new Vector3[4];
        BoostLeft.GetWorldCorners(corners);
        float dis = Mathf.Abs(corners[0].x - corners[2].x);
        // Each button is scaled to a multiple of the ball width: 1.3 for left and down, 1.5 for
        // right.
        BoostLeft.localScale = BoostLeft.localScale * (GameGrid.instance.BallRadius * 1.3f / dis);

        corners = new Vector3[4];
        BoostRight.GetWorldCorners(corners);
        dis = Mathf.Abs(corners[0].x - corners[2].x);
        BoostRight.localScale = BoostRight.localScale * (GameGrid.instance.BallRadius * 1.5f / dis);

        corners = new Vector3[4];
        BoostDown.GetWorldCorners(corners);
        dis = Mathf.Abs(corners[0].x - corners[2].x);
        BoostDown.localScale = BoostDown.localScale * (GameGrid.instance.BallRadius * 1.3f / dis);

        float YMax;
        // The negated half canvas height is the bottom edge in local space; the button sits 0.55
        // of its scaled height above it.
        YMax = -BoostDown.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.y / 2;
        BoostDown.localPosition = new Vector3(0, YMax + BoostDown.sizeDelta.y * BoostDown.localScale.y * 0.55f, BoostDown.localPosition.z);

        // Boosts are told only after their final position and size are set.
        BoostRight.GetComponent<BoostGui>().OnFinishPositioning();
        BoostLeft.GetComponent<BoostGui>().OnFinishPositioning();
    }

    void SetSwitchButtonPosition()
    {
        // Placed over the waiting ball, with z lowered by 1.
        SwitchBallButton.transform.position = PlayerHandler.instance.WaitingBallPos.position + new Vector3(0, 0, -1f);
        Vector3[] corners = new Vector3[4];
        SwitchBallButton.GetWorldCorners(corners);
        float dis = Mathf.Abs(corners[0].x - corners[2].x);
        // Scaled to 1.6 ball widths.
        SwitchBallButton.localScale = SwitchBallButton.localScale * (GameGrid.instance.BallRadius * 1.6f / dis);

        StartCoroutine(SpinSwitchButton());
    }

    IEnumerator SpinSwitchButton()
    {
        // Spins at 60 degrees per second with no end condition.
        float spinSpeed = 60f;
        while (true)
        {
            SpinnigSwitch.localEulerAngles = SpinnigSwitch.localEulerAngles + (new Vector3(0, 0, spinSpeed) * Time.deltaTime);
            yield return null;
        }
    }
}
}
