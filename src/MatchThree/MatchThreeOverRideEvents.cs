/*
 * Plays a match-three level by storing its JSON and number in GameHandler's static fields, then
 * loading the "MatchThreeGame" scene.
 */
using SimpleJSON;
using UnityEngine.SceneManagement;

namespace MatchThree
{
    public class MatchThreeOverRideEvents : OverRideEvents
    {
        public override void OnPressedPlayLevelButton(int level, JSONClass json, LevelButton button)
        {
            GameHandler.LevelJson = json;
            GameHandler.LevelNumber = level;
            SceneManager.LoadScene("MatchThreeGame");
        }
    }
}
