using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// The builder's link to the web level service: a level is saved under the builder's level
    /// number, and a level loaded back goes into the builder's grid and fields.
    /// </summary>
    public class WebLevelsRequest : MonoBehaviour
    {
        public static WebLevelsRequest instance;

        void Awake()
        {
            instance = this;
        }

        public void SaveLevel(string json)
        {
            LevelServer.Levels.Save(LevelBuilderHandler.instance.Data.Level, json);
        }

        public void LoadLevel(int level)
        {
            // The service has nothing for a level never sent: that loads nothing.
            string json = LevelServer.Levels.Load(level);
            LevelBuilderHandler.instance.Data.LoadWithString(json ?? "null");
        }
    }
}
