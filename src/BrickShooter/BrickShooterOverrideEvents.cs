/*
 * Records a pressed level's JSON and number in GameHandler's static fields, then loads the game
 * scene, whose GameHandler.Start reads them.
 */
using SimpleJSON;
using UnityEngine.SceneManagement;

namespace BrickShooter
{
    public class BrickShooterOverrideEvents : OverRideEvents
    {
        public override void OnPressedPlayLevelButton(int level, JSONClass json, LevelButton button)
        {
            GameHandler.LevelJson = json;
            GameHandler.LevelNumber = level;
            SceneManager.LoadScene("BrickShooterGame");
        }
    }
}
