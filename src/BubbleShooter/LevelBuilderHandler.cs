using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// The builder's buttons: set the selected cells' types, and save, load, play or bot-test the
    /// level whose number is in LevelInputField, with the scores and moves of the other fields.
    /// FromWeb saves to and loads from the web level service instead of the level files.
    /// </summary>
    public class LevelBuilderHandler : MonoBehaviour
    {
        public static LevelBuilderHandler instance;

        public bool FromWeb;

        public InputField LevelInputField;
        public InputField ScoreThreeInputField;
        public InputField ScoreTwoInputField;
        public InputField ScoreOneInputField;
        public InputField MovesMaxInputField;
        public InputField MovesMinInputField;

        public LevelData Data = new LevelData();

        void Awake()
        {
            instance = this;
        }

        public void SetCellMainTypeOnClick(int index)
        {
            foreach (var cell in LevelBuilderMouseInput.instance.SelectedCells)
            {
                cell.SetMainType(index);
            }
        }

        public void SetCellSubTypeOnClick(int index)
        {
            foreach (var cell in LevelBuilderMouseInput.instance.SelectedCells)
            {
                cell.SetSubType(index);
            }
        }

        public void SaveLevel()
        {
            // A non-numeric level number skips the save.
            if (!int.TryParse(LevelInputField.text, out Data.Level))
                return;
            RulesFromUi();
            Data.Save();
        }

        /// <summary>
        /// The fields are read into Data first, so a level that is not there leaves them, and the
        /// grid, as they were.
        /// </summary>
        public void LoadLevel()
        {
            if (!int.TryParse(LevelInputField.text, out Data.Level))
                return;
            RulesFromUi();
            Data.Load(Data.Level, true);
            ScoreThreeInputField.text = Data.ScoreThree.ToString();
            ScoreTwoInputField.text = Data.ScoreTwo.ToString();
            ScoreOneInputField.text = Data.ScoreOne.ToString();
            MovesMaxInputField.text = Data.MovesMax.ToString();
            MovesMinInputField.text = Data.MovesMin.ToString();
        }

        public void PlayLevel()
        {
            Play(false);
        }

        public void BotTestLevel()
        {
            Play(true);
        }

        /// <summary>
        /// Plays the level as last saved or loaded here; BotHandler's BackToEditorButton returns.
        /// </summary>
        void Play(bool bot)
        {
            if (Data.Json == null)
                return;
            GameHandler.CurrentLevel = Data.Level;
            GameHandler.CurrentLevelData = Data.Json.ToString();
            GameHandler.Editor = true;
            GameHandler.BotTest = bot;
            SceneManager.LoadScene("BubbleShooterGame");
        }

        void RulesFromUi()
        {
            int.TryParse(ScoreThreeInputField.text, out Data.ScoreThree);
            int.TryParse(ScoreTwoInputField.text, out Data.ScoreTwo);
            int.TryParse(ScoreOneInputField.text, out Data.ScoreOne);
            int.TryParse(MovesMaxInputField.text, out Data.MovesMax);
            int.TryParse(MovesMinInputField.text, out Data.MovesMin);
        }
    }
}
