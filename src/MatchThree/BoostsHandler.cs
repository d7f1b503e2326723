/*
 * Manages three board boosts that can be bought and are stored in PlayerPrefs. On first run it
 * grants two of each. It copies the stored counts into BoostsCount and the button UI, and a button
 * click either toggles the selected boost or opens a purchase panel when that boost's count is
 * zero. UseBoost moves the animator to the tapped tile, plays an animation and stores the boost's
 * effect as a deferred action, which AnimFinish runs 0.8 seconds later. The boostRunnig flag is
 * set in UseBoost and cleared in AnimFinish, and it blocks clicks and further uses while an effect
 * is pending. Every count change is written to PlayerPrefs first and then read back through
 * InitBoostsUI.
 */
using BlockBlast;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MatchThree
{
  public class BoostsHandler : MonoBehaviour
  {
    public static BoostsHandler instance;

    public Button[] BoostsButtons;

    [Space]
    public Text[] BoostsTexts;
    public GameObject[] BoostsPlus;
    public GameObject[] BoostsV;


    [Space]
    public BoostsTypes BoostActive;
    /// <summary>
    /// Cached counts indexed by enum value minus one (Wand 0, Hammer 1, Brush 2), refreshed from
    /// PlayerPrefs by SetBoostsCount.
    /// </summary>
    public int[] BoostsCount = new int[3];

    [Header("PRICE")]
    private int boostPrice = 9;

    [Header("Animator")]
    public Animator BoostAnimator;
    private Action OnBoostFinish;

    private void Awake() {
      instance = this;
    }

    private void Start() {
      // First-run guard: once this key holds 1, the grant of two of each boost is not repeated.
      if (PlayerPrefs.GetInt("blockblastboost") != 1) {
        PlayerPrefs.SetInt("blockblastboost", 1);
        PlayerPrefs.SetInt(BoostsTypes.Wand.ToString(), 2);
        PlayerPrefs.SetInt(BoostsTypes.Hammer.ToString(), 2);
        PlayerPrefs.SetInt(BoostsTypes.Brush.ToString(), 2);
      }

      InitBoostsUI();
      SetBoostsOnClick();
    }

    public void OnBoostClicked(BoostsTypes type) {

      if (BuyBoostPanel.instance.IsIn || BuyBoostPanel.instance.IsMoving ||  boostRunnig) return;

      Audio.instance.playSound("Click");
      // Non is 0, so subtracting one maps Wand (1) to index 0 and Brush (3) to index 2.
      int index = ((int) type)-1;

      if (BoostsCount[index] > 0)
        ActivateBoost(type);
      else 
        OpenBuyBoost(type);
    }

    private void ActivateBoost(BoostsTypes type) {
      // Clicking the boost that is already selected deselects it.
      if (BoostActive != type) BoostActive = type;

      else BoostActive = BoostsTypes.Non;

      OnBoostSelectedChange();
    }

    private void OnBoostSelectedChange() {
      for (int i = 0; i < BoostsV.Length; i++) {
        BoostsV[i].gameObject.SetActive(i+1 == ((int) BoostActive));
        // The count text is hidden on the selected button, where the check mark shows instead.
        BoostsTexts[i].gameObject.SetActive(i+1 != ((int)BoostActive) && BoostsCount[i] > 0);
      }
    }

    private void OpenBuyBoost(BoostsTypes type) {
      int index = ((int)type) - 1;

      // Runs only when the purchase panel invokes it: it adds 3 to the stored count, so 0 becomes
      // 3, then refreshes the UI and clears the selection.
      Action action = () => {
        //give boost
        int count = PlayerPrefs.GetInt(type.ToString());
        count += 3;
        PlayerPrefs.SetInt(type.ToString(), count);
        InitBoostsUI();
        ActivateBoost(BoostsTypes.Non);
      };

      BuyBoostPanel.instance.SetUp(BoostsButtons[index].image.sprite, type.ToString(), boostPrice, action);
    }

    public void SetBoostsOnClick() {
      BoostsButtons[0].onClick.AddListener(delegate {
        OnBoostClicked(BoostsTypes.Wand);
      });

      BoostsButtons[1].onClick.AddListener(delegate {
        OnBoostClicked(BoostsTypes.Hammer);
      });

      BoostsButtons[2].onClick.AddListener(delegate {
        OnBoostClicked(BoostsTypes.Brush);
      });
    }

    public void InitBoostsUI() {
      SetBoostsCount();
      SetBoostsText();
    }

    public void SetBoostsCount() {
      BoostsCount[0] = PlayerPrefs.GetInt(BoostsTypes.Wand.ToString());
      BoostsCount[1] = PlayerPrefs.GetInt(BoostsTypes.Hammer.ToString());
      BoostsCount[2] = PlayerPrefs.GetInt(BoostsTypes.Brush.ToString());
    }

    public void SetBoostsText() {
      for (int i = 0; i < BoostsCount.Length; i++) {
        BoostsTexts[i].text = (BoostsCount[i]).ToString();
        
        // Exactly one of the count text and the plus icon is visible, so a count of 0 shows the
        // plus.
        BoostsTexts[i].gameObject.SetActive(BoostsCount[i] > 0);
        BoostsPlus[i].gameObject.SetActive(BoostsCount[i] <= 0);
        BoostsV[i].gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Decrements the persisted count and refreshes the UI; OnBoostClicked only selects a boost
    /// whose cached count is above zero.
    /// </summary>
    private void OnBoostUsed(BoostsTypes type) {
      int count = PlayerPrefs.GetInt(type.ToString());
      count--;
      PlayerPrefs.SetInt(type.ToString(), count);
      InitBoostsUI();
    }

    public void UseBoost(Tile tile) {

      if (boostRunnig) return;
      boostRunnig = true;
      //play animator
      BoostAnimator.transform.position = tile.transform.position;
      string animName = "brushAnim";
      // The type is captured now because each deferred action resets BoostActive before or after
      // reading it.
      BoostsTypes type = BoostActive;


      if (BoostActive == BoostsTypes.Brush) {
        animName = "brushAnim";
        //GET 3X3
        var tiles = Board.instance.GetAroundTiles(tile, 1);

        // Brush recolors every Normal main object in the area to one random existing color, then
        // after BrushDelay's half second runs shape matching with the tapped tile as the only
        // start tile.
        OnBoostFinish = () => {
          var colorToSet = GameHandler.instance.GetRandomColorExsiting();
          for (int i = 0; i < tiles.Count; i++) {
            var main = tiles[i].GetMainObject();
            if (main == null) continue;

            if (main.MainType == PlayObject.PlayObjectType.Normal) {
              main.ChangeType(PlayObject.PlayObjectType.Normal, new CounterByReferance(), 0, colorToSet);
            }
            tiles[i].ClearAfterChange();
          }
          MatchResult item = new MatchResult();
          item.starter = tile;
          item.members = tiles;
          item.actionType = MatchResult.EActionType.ChangeOnlyStarter;
          item.changeMain = PlayObject.PlayObjectType.Bomb;

          Action action = () => {
            GameHandler.instance.StartCoroutine(GameHandler.instance.StartLogic(MatchLogic.GetShapesMatchResults(new List<Tile> { tile }, tiles), true));
            

          };
          OnBoostUsed(type);
          BoostActive = BoostsTypes.Non;
          StartCoroutine(BrushDelay(action));
        };
      }

      // Hammer destroys the tiles returned for radius 1 around the tapped tile in a single Destroy
      // match result.
      if (BoostActive == BoostsTypes.Hammer) {
        animName = "hammerAnim";

        var square = Board.instance.GetAroundTiles(tile, 1);

        if (square.Count > 4) { //we want that it will be selected at the end because of the priority
          Tile fifth = square[4];
          Tile first = square[0];
          square[4] = first;
          square[0] = fifth;
        }

        MatchResult item = new MatchResult();
        item.starter = tile;
        item.members = square;
        item.actionType = MatchResult.EActionType.Destroy;

        OnBoostFinish = () => {
          GameHandler.instance.StartCoroutine(GameHandler.instance.StartLogic(new List<MatchResult> { item }, true));
          OnBoostUsed(type);
          BoostActive = BoostsTypes.Non;
        };
      }

      // Wand destroys only the tapped tile.
      if (BoostActive == BoostsTypes.Wand) {
        animName = "wandAnim";

        List<Tile> members = new List<Tile> { tile };

        MatchResult item = new MatchResult();
        item.starter = tile;
        item.members = members;
        item.actionType = MatchResult.EActionType.Destroy;

        OnBoostFinish = () => {
          GameHandler.instance.StartCoroutine(GameHandler.instance.StartLogic(new List<MatchResult> { item }, true));
          OnBoostUsed(type);
          BoostActive = BoostsTypes.Non;
        };

        //DESTROY the tile and clean
      }

      // With no boost selected, no branch sets OnBoostFinish, so the default animation plays and
      // AnimFinish only clears the flag.
      BoostAnimator.Play(animName);
      // Invoked by method name, so renaming AnimFinish would stop this call from resolving.
      Invoke("AnimFinish",0.8f);
    }

    IEnumerator BrushDelay(Action action) {
      yield return new WaitForSeconds(0.5f);
      action.Invoke();
    }

    bool boostRunnig = false;
    /// <summary>
    /// Runs the pending effect once, then clears it and the running flag so the next click or use
    /// is accepted.
    /// </summary>
    public void AnimFinish() {
      OnBoostFinish?.Invoke();
      OnBoostFinish = null;
      boostRunnig = false;
    }

    public void ShowBoostsInstructions() {
      // Does nothing while another panel is shown.
      if (PanelController.instance.CurrentlyIn != null) return;
      Audio.instance.playSound("Click");

      InstructionsPanel panel = PanelController.instance.InstructionsPanel.gameObject.GetComponent<InstructionsPanel>();

      // Switches the shared instructions panel to its boost section before showing it.
      panel.BringDownParent.SetActive(false);
      panel.BoostParent.SetActive(true);
      panel.Show();
    }

    /// <summary>
    /// Values 1 to 3 index the button, text and count arrays, so their order matters.
    /// </summary>
    public enum BoostsTypes {
      Non,
      Wand,
      Hammer,
      Brush
    }

  }
}
