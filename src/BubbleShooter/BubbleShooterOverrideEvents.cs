/*
 * Records a pressed level's number and its JSON, turned to text, in GameHandler's static fields,
 * then loads the BubbleShooter game scene.
 */
using SimpleJSON;
using UnityEngine.SceneManagement;

namespace BubbleShooter
{
    public class BubbleShooterOverrideEvents : OverRideEvents
    {
        public override void OnPressedPlayLevelButton(int level, JSONClass json, LevelButton button)
        {
            GameHandler.CurrentLevel = level;
            GameHandler.CurrentLevelData = json.ToString();
            SceneManager.LoadScene("BubbleShooterGame");
        }
    }
}
