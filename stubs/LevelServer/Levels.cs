// Stand-in for the web level service the builder saves levels to, which is not rebuilt: it keeps
// the levels it is sent as files in a folder ($LEVEL_SERVER_DIR, else LevelServer/ under the
// app's persistent data) and hands them back by number.
using System;
using System.IO;

namespace LevelServer
{
    public static class Levels
    {
        public static string Folder => Environment.GetEnvironmentVariable("LEVEL_SERVER_DIR")
            ?? Path.Combine(UnityEngine.Application.persistentDataPath, "LevelServer");

        public static void Save(int level, string json)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "level" + level + ".txt"), json);
            UnityEngine.Debug.Log("[LevelServer] level " + level + " saved");
        }

        /// <summary>The level's JSON, or null when the service has no such level.</summary>
        public static string Load(int level)
        {
            var file = Path.Combine(Folder, "level" + level + ".txt");
            UnityEngine.Debug.Log("[LevelServer] level " + level + (File.Exists(file) ? " sent" : " not found"));
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }
    }
}
