/*
 * The play-level button of this game stores the level's JSON and number in GameHandler's statics,
 * then loads the scene that reads them.
 */
using SimpleJSON;
using UnityEngine.SceneManagement;

namespace BlockBlast
{
    public class BloackBlastOverRideEvents : OverRideEvents
    {
        public override void OnPressedPlayLevelButton(int level, JSONClass json, LevelButton button)
        {
            GameHandler.LevelJson = json;
            GameHandler.LevelNumber = level;
            SceneManager.LoadScene("BlockBlastGame");
        }
    }
}
