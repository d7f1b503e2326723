using SimpleJSON;

namespace BlockBlast
{
    public class GameHandler
    {
        /// <summary>
        /// The level to play, recorded before the game's scene loads.
        /// </summary>
        public static JSONClass LevelJson;
        public static int LevelNumber;
    }
}
