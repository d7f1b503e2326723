/*
 * Wires the level's top bar. Activate shows the panel, then SetUpBar finds the star, move counter,
 * score bar and objective children by their names, and SetRefrances hands them to LevelObjectives
 * and GameHandler. SetScoreBarFill later maps a raw progress value onto the bar's usable span.
 */
namespace BlockBlast
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class TopPanel : MonoBehaviour
    {
        public Transform[] StarsUI;
        public Text MovesText;
        public Image ScoreBar;
        public List<Image> ObjectivesImagesUI;
        public List<Text> ObjectivesTextsUI;
        public List<GameObject> ObjectivesImagesVUI;
        /// <summary>
        /// fillBarStart and FillBarEnd bound the part of the bar that SetScoreBarFill uses.
        /// </summary>
        public float fillBarStart;
        public float FillBarEnd = 1f;

        public TopPanel()
        {
        }

        private void Start()
        {
        }

        public void Activate()
        {
            base.gameObject.SetActive(true);
            // SetUpBar must run before SetRefrances, which passes on the references it collects.
            this.SetUpBar();
            this.SetRefrances();
        }

        private void SetUpBar()
        {
            // Fresh arrays replace any references set in the Inspector. A slot stays null when no
            // child of that name is found, and with duplicate names the last match in
            // GetComponentsInChildren order wins.
            this.StarsUI = new Transform[3];
            this.ObjectivesImagesUI = new List<Image> { null, null, null, null };
            this.ObjectivesTextsUI = new List<Text> { null, null, null, null };
            this.ObjectivesImagesVUI = new List<GameObject> { null, null, null, null };
            // The true argument includes inactive children, so hidden objectives are still found.
            Transform[] componentsInChildren = base.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                if (componentsInChildren[i].name.Equals("Star1"))
                {
                    this.StarsUI[0] = componentsInChildren[i];
                }
                if (componentsInChildren[i].name.Equals("Star2"))
                {
                    this.StarsUI[1] = componentsInChildren[i];
                }
                if (componentsInChildren[i].name.Equals("Star3"))
                {
                    this.StarsUI[2] = componentsInChildren[i];
                }
                if (componentsInChildren[i].name.Equals("Text - Moves"))
                {
                    this.MovesText = componentsInChildren[i].GetComponent<Text>();
                }
                if (componentsInChildren[i].name.Equals("BarFront"))
                {
                    this.ScoreBar = componentsInChildren[i].GetComponent<Image>();
                }
                if (componentsInChildren[i].name.Equals("Objective1"))
                {
                    this.ObjectivesImagesUI[0] = componentsInChildren[i].GetComponent<Image>();
                    this.ObjectivesTextsUI[0] = componentsInChildren[i].GetComponentInChildren<Text>();
                }
                if (componentsInChildren[i].name.Equals("Objective2"))
                {
                    this.ObjectivesImagesUI[1] = componentsInChildren[i].GetComponent<Image>();
                    this.ObjectivesTextsUI[1] = componentsInChildren[i].GetComponentInChildren<Text>();
                }
                if (componentsInChildren[i].name.Equals("Objective3"))
                {
                    this.ObjectivesImagesUI[2] = componentsInChildren[i].GetComponent<Image>();
                    this.ObjectivesTextsUI[2] = componentsInChildren[i].GetComponentInChildren<Text>();
                }
                if (componentsInChildren[i].name.Equals("Objective4"))
                {
                    this.ObjectivesImagesUI[3] = componentsInChildren[i].GetComponent<Image>();
                    this.ObjectivesTextsUI[3] = componentsInChildren[i].GetComponentInChildren<Text>();
                }
                // The check-mark images share one name, so the parent's name picks the objective
                // slot.
                if (componentsInChildren[i].name.Equals("Image - V") && componentsInChildren[i].parent.name.Equals("Objective1"))
                {
                    this.ObjectivesImagesVUI[0] = componentsInChildren[i].gameObject;
                }
                if (componentsInChildren[i].name.Equals("Image - V") && componentsInChildren[i].parent.name.Equals("Objective2"))
                {
                    this.ObjectivesImagesVUI[1] = componentsInChildren[i].gameObject;
                }
                if (componentsInChildren[i].name.Equals("Image - V") && componentsInChildren[i].parent.name.Equals("Objective3"))
                {
                    this.ObjectivesImagesVUI[2] = componentsInChildren[i].gameObject;
                }
                if (componentsInChildren[i].name.Equals("Image - V") && componentsInChildren[i].parent.name.Equals("Objective4"))
                {
                    this.ObjectivesImagesVUI[3] = componentsInChildren[i].gameObject;
                }
                // Children named C get TileColors[1] darkened to 55%. Color multiplication scales
                // alpha too, so alpha is reset to 1: for example, (0.8, 0.6, 0.4, 1) becomes
                // (0.44, 0.33, 0.22, 1).
                if (componentsInChildren[i].name.Equals("C"))
                {
                    Color color = ReferanceHandler.instance.TileColors[1];
                    color *= 0.55f;
                    color.a = 1f;
                    componentsInChildren[i].GetComponent<Image>().color = color;
                }
            }
        }

        private void SetRefrances()
        {
            // Nothing is handed over when LevelObjectives has no instance, and that includes
            // GameHandler's references.
            if (LevelObjectives.instance != null)
            {
                LevelObjectives.instance.ObjectivesImagesUI = this.ObjectivesImagesUI;
                LevelObjectives.instance.ObjectivesImagesVUI = this.ObjectivesImagesVUI;
                LevelObjectives.instance.ObjectivesTextsUI = this.ObjectivesTextsUI;
                GameHandler.instance.StarsUI = this.StarsUI;
                GameHandler.instance.MovesText = this.MovesText;
                GameHandler.instance.TopBar = this;
            }
        }

        public void SetScoreBarFill(float rawFill)
        {
            // Linear map onto the span: with fillBarStart 0.1 and FillBarEnd 0.9, rawFill 0.5
            // gives 0.1 + 0.8 × 0.5 = 0.5. A rawFill of 0 gives the start and 1 gives the end.
            this.ScoreBar.fillAmount = this.fillBarStart + ((this.FillBarEnd - this.fillBarStart) * rawFill);
        }
    }
}
