using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel a level button opens: it shows the level and its stars, and Play hands the level's
/// JSON to the game type's OverRideEvents.
/// </summary>
public class StartGamePanel : MenuPanel
{
    public static StartGamePanel instance;
    public Text LevelText;
    public Image[] Stars;

    LevelButton level;

    void Awake()
    {
        instance = this;
    }

    public void SetAsLevel(LevelButton levelButton)
    {
        level = levelButton;
        LevelText.text = "Level " + levelButton.LevelId;
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].sprite = levelButton.Stars[i].sprite;
            Stars[i].color = levelButton.Stars[i].color;
        }
        Show();
    }

    public void PlayOnClick()
    {
        if (IsMoving)
            return;
        Audio.instance.playSound("Click");
        string data = SaveAndReadFromFile.ReadFile(level.LevelId, Application.dataPath + "/Resources/Json/");
        if (data == "null")
        {
            Debug.LogError("level " + level.LevelId + " has no data");
            return;
        }
        OverRideEvents.instance.OnPressedPlayLevelButton(level.LevelId, JSON.Parse(data).AsObject, level);
    }
}
