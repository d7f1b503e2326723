/*
 * Turns a level's star score thresholds, move limits and the editor grid's cell types into a
 * SimpleJSON object, and turns such an object back into field values and cell types. Save picks
 * its target from the level builder's FromWeb flag: a level<N>.txt file under
 * Assets/Resources/Json, or the web request handler. SaveToPath and LoadFromPath do the same work
 * against a caller-given folder under the data path. Reading from a file goes through
 * SaveAndReadFromFile.ReadFile and ends in LoadWithString, which fills the fields and then pushes
 * the stored types into each non-null cell of the shared grid.
 */
using SimpleJSON;

namespace BubbleShooter
{
    public class LevelData
    {

        public int Level;
        public int ScoreThree;
        public int ScoreTwo;
        public int ScoreOne;
        /// <summary>
        /// Both move limits start at 100 until a load overwrites them.
        /// </summary>
        public int MovesMax = 100;
        public int MovesMin = 100;
        /// <summary>
        /// Holds whichever JSON was built or parsed last by Save, SaveToPath or LoadWithString, and
        /// SaveToCopy writes it exactly as it stands.
        /// </summary>
        public JSONClass Json;

        public void Save()
        {
            Json = new JSONClass();
            Json["s3"] = ScoreThree.ToString();
            Json["s2"] = ScoreTwo.ToString();
            Json["s1"] = ScoreOne.ToString();
            Json["mmax"] = MovesMax.ToString();
            Json["mmin"] = MovesMin.ToString();
            foreach (var cell in LevelBuilderGrid.instance.AllCells)
            {
                if (cell == null)
                    continue;
                // Cells are keyed by column, then row, under "g", and each value is "main-sub".
                // For example, a cell at (3,5) with main type 2 and sub type 0 is stored as
                // g["3"]["5"] = "2-0".
                Json["g"][cell.IndexX.ToString()][cell.IndexY.ToString()] = cell.MainType.ToString() + "-" + cell.SubType.ToString();
            }
            if (!LevelBuilderHandler.instance.FromWeb)
            {
                // WritingToFile names the file from the level number, for example level12.txt for
                // Level 12, and creates the folder if needed.
                SaveAndReadFromFile.instance.WritingToFile(Level.ToString(), Json.ToString(), UnityEngine.Application.dataPath + "/Resources/Json/");
            }
            else
            {
                WebLevelsRequest.instance.SaveLevel(Json.ToString());
            }

        }

        public void SaveToPath(string path)
        {
            Json = new JSONClass();
            Json["s3"] = ScoreThree.ToString();
            Json["s2"] = ScoreTwo.ToString();
            Json["s1"] = ScoreOne.ToString();
            Json["mmax"] = MovesMax.ToString();
            Json["mmin"] = MovesMin.ToString();
            foreach (var cell in LevelBuilderGrid.instance.AllCells)
            {
                if (cell == null)
                    continue;
                Json["g"][cell.IndexX.ToString()][cell.IndexY.ToString()] = cell.MainType.ToString() + "-" + cell.SubType.ToString();
            }
            SaveAndReadFromFile.instance.WritingToFile(Level.ToString(), Json.ToString(), UnityEngine.Application.dataPath + path);
        }
        /// <summary>
        /// Does not rebuild from the grid, so this copies the level that was last loaded or saved
        /// into another folder.
        /// </summary>
        public void SaveToCopy(string path)
        {
            SaveAndReadFromFile.instance.WritingToFile(Level.ToString(), Json.ToString(), UnityEngine.Application.dataPath + path);

        }
        public void Load(int level, bool isEditor)
        {
            if (!LevelBuilderHandler.instance.FromWeb)
            {
                // When neither the file nor the Resources asset exists, ReadFile returns the text
                // "null", and LoadWithString then reports false.
                string data = SaveAndReadFromFile.ReadFile(level, UnityEngine.Application.dataPath + "/Resources/Json/");
                LoadWithString(data);
            }
            else
            {
                WebLevelsRequest.instance.LoadLevel(level);
            }

        }
        public bool LoadFromPath(int level, bool isEditor, string path)
        {
            string data = SaveAndReadFromFile.ReadFile(level, UnityEngine.Application.dataPath + path);
            return LoadWithString(data);
        }
        public bool LoadWithString(string data)
        {
            // This compares against the "null" text that the readers return for a missing level,
            // not against a null reference.
            if (data == "null")
            {
                UnityEngine.Debug.Log(@" null level");
                return false;
            }
            Json = JSONNode.Parse(data).AsObject;
            ScoreThree = int.Parse(Json["s3"].Value);
            ScoreTwo = int.Parse(Json["s2"].Value);
            ScoreOne = int.Parse(Json["s1"].Value);
            MovesMax = int.Parse(Json["mmax"].Value);
            MovesMin = int.Parse(Json["mmin"].Value);
            foreach (var cell in LevelBuilderGrid.instance.AllCells)
            {
                if (cell == null)
                    continue;
                // Splits the "main-sub" value written by Save. For example, "2-0" gives main type
                // 2 and sub type 0.
                var useMainType = int.Parse(Json["g"][cell.IndexX.ToString()][cell.IndexY.ToString()].Value.Split('-')[0]);
                var useSubType = int.Parse(Json["g"][cell.IndexX.ToString()][cell.IndexY.ToString()].Value.Split('-')[1]);
                cell.SetMainType(useMainType);
                cell.SetSubType(useSubType);
            }
            return true;
        }
    }
}
