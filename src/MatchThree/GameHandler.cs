using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace MatchThree
{
    /// <summary>
    /// Plays the level: builds the board from the level file, turns a drag onto a neighbour into a
    /// swap (or a tap into the active boost), and runs each move: hits, falls and refills, chain
    /// matches, the cloud's spread, the objectives, and the end of the level.
    /// </summary>
    public class GameHandler : MonoBehaviour
    {
        public enum LevelObjective { BringDown, CollectBox, CollectColor, CollectIce, CollectJelly }

        public static GameHandler instance;

        /// <summary>
        /// The level to play, recorded before the game's scene loads.
        /// </summary>
        public static JSONClass LevelJson;
        public static int LevelNumber;

        public GameObject PlayObjectPrefab;
        public GameObject TopBar;
        public Text MovesText;
        public Text ScoreText;
        public Image[] StarsUI;

        /// <summary>
        /// Seconds between the hits of one step, for each tile of distance.
        /// </summary>
        public float DistanceDelay;
        /// <summary>
        /// Board units a moving piece covers in a second; 0 moves pieces at once.
        /// </summary>
        public float MoveDownSpeed;

        /// <summary>
        /// The moves left.
        /// </summary>
        public int MaxMoves;
        public int MaxColor;
        public int ScoreMade;
        public int TargetScore;

        public bool HitSpreading;
        public List<Tile> SpreadingTiles = new List<Tile>();

        public event Action OnCanClick;
        public event Action<bool> OnGameOver;
        public event Action OnMoveDownFinishEvent;

        public bool CanClick;

        List<Tile> FreeTiles = new List<Tile>();
        List<Tile> ChangedTiles = new List<Tile>();
        Tile selected;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            JSONNode rules = LevelJson["rules"];
            MaxMoves = int.Parse(rules["moves"]);
            MaxColor = int.Parse(rules["colors"]);
            TargetScore = int.Parse(rules["score"]);
            LevelObjectives.instance.Init(GetObjectivesDataFromLevelJson(LevelJson["objs"].AsObject));

            JSONNode board = LevelJson["board"];
            for (int i = 0; i < board.Count; i++)
                Board.instance.TileDatas.Add(GetTileData(int.Parse(board[i]["X"]), int.Parse(board[i]["Y"]), (PlayObject.PlayObjectType)int.Parse(board[i]["M"])));
            Board.instance.Create();
            if (BotTester.IsActive())
                BotTester.instance.LevelStarted();

            // The board starts with no line of three: a piece in one takes another colour.
            foreach (Tile tile in AllTiles())
            {
                for (int i = 0; i < 10 && tile.IsMatchThree() != null; i++)
                    tile.GetMainObject().ChangeType(PlayObject.PlayObjectType.Normal, new CounterByReferance(), 0, RandomColor());
            }

            StartCoroutine(StartLogic(new List<MatchResult>(), true));
        }

        /// <summary>
        /// The builder's cell number as the tile's layers: 0 is a hole, ice, locks and jelly lie
        /// on a piece.
        /// </summary>
        static TileData GetTileData(int x, int y, PlayObject.PlayObjectType cell)
        {
            TileData data = new TileData();
            data.X = x;
            data.Y = y;
            data.Exist = cell != PlayObject.PlayObjectType.None;
            data.MainPlayObject = PlayObject.PlayObjectType.Normal;
            data.FrontPlayObject = PlayObject.PlayObjectType.Empty;
            switch (cell)
            {
                case PlayObject.PlayObjectType.Box: data.MainPlayObject = PlayObject.PlayObjectType.UnmatchableDestroyFall; break;
                case PlayObject.PlayObjectType.IceBlock: data.MainPlayObject = PlayObject.PlayObjectType.UnmatchableDestroyStay; break;
                case PlayObject.PlayObjectType.Cloud: data.MainPlayObject = PlayObject.PlayObjectType.Spreading; break;
                case PlayObject.PlayObjectType.Money: data.MainPlayObject = PlayObject.PlayObjectType.MissionKey; break;
                case PlayObject.PlayObjectType.DoubleLayer: data.FrontPlayObject = PlayObject.PlayObjectType.TileCollectable; break;
                case PlayObject.PlayObjectType.FrozenBubble: data.FrontPlayObject = PlayObject.PlayObjectType.StayBlock; break;
                case PlayObject.PlayObjectType.Lock: data.FrontPlayObject = PlayObject.PlayObjectType.FallBlock; break;
            }
            return data;
        }

        /// <summary>
        /// The level's objectives ("objs"), as the builder saves them.
        /// </summary>
        public static List<ObjectiveData> GetObjectivesDataFromLevelJson(JSONClass objs)
        {
            List<ObjectiveData> list = new List<ObjectiveData>();
            for (int i = 0; i < objs.Count; i++)
            {
                ObjectiveData data = new ObjectiveData();
                data.IsOn = objs[i]["IsOn"].Value == "1";
                data.ObjectiveType = (LevelObjective)int.Parse(objs[i]["ObjectiveType"]);
                data.mainType = (PlayObject.PlayObjectType)int.Parse(objs[i]["mainType"]);
                data.subType = (PlayObject.PlayObjectColor)int.Parse(objs[i]["subType"]);
                data.TotalCount = int.Parse(objs[i]["TotalCount"]);
                data.TotalTypes = int.Parse(objs[i]["TotalTypes"]);
                list.Add(data);
            }
            return list;
        }

        void Update()
        {
            if (!CanClick || PanelController.instance.CurrentlyIn != null)
                return;
            Tile tile = GetTileFromTouch();
            if (Input.GetMouseButtonDown(0) && tile != null)
            {
                if (BoostsHandler.instance.BoostActive != BoostsHandler.BoostsTypes.Non)
                {
                    CanClick = false;
                    BoostsHandler.instance.UseBoost(tile);
                }
                else if (tile.canBeTouched())
                {
                    selected = tile;
                    tile.OnSelect();
                }
            }
            else if (Input.GetMouseButton(0) && selected != null && tile != null && selected.Neighbors.Contains(tile) && tile.canBeSwaped())
            {
                selected.OnUnSelect();
                StartCoroutine(Swap(selected, tile));
                selected = null;
            }
            else if (Input.GetMouseButtonUp(0) && selected != null)
            {
                selected.OnUnSelect();
                selected = null;
            }
        }

        Tile GetTileFromTouch()
        {
            Vector3 mouse = Input.mousePosition;
            mouse.z = 10;
            RectTransform parent = Board.instance.BoardParent;
            Vector3 local = parent.InverseTransformPoint(Camera.main.ScreenToWorldPoint(mouse));
            float size = Board.instance.GetTileSize();
            return Board.GetTile(Mathf.FloorToInt((local.x + parent.sizeDelta.x / 2) / size), Mathf.FloorToInt((local.y + parent.sizeDelta.y / 2) / size));
        }

        /// <summary>
        /// A swap that makes no match goes back and costs no move.
        /// </summary>
        IEnumerator Swap(Tile first, Tile second)
        {
            CanClick = false;
            SwapMains(first, second);
            yield return GlideTime();
            if (first.IsMatchThree() == null && second.IsMatchThree() == null)
            {
                SwapMains(first, second);
                yield return GlideTime();
                CanClick = true;
                yield break;
            }
            List<Tile> swapped = new List<Tile> { first, second };
            StartCoroutine(StartLogic(MatchLogic.GetShapesMatchResults(swapped, swapped), false));
        }

        static void SwapMains(Tile first, Tile second)
        {
            PlayObject firstObject = first.GetMainObject();
            PlayObject secondObject = second.GetMainObject();
            if (firstObject != null)
                firstObject.TileChanged(second);
            if (secondObject != null)
                secondObject.TileChanged(first);
        }

        object GlideTime()
        {
            return MoveDownSpeed > 0 ? new WaitForSeconds(Board.instance.GetTileSize() / MoveDownSpeed) : null;
        }

        /// <summary>
        /// Runs one move (a boost's is free): the matches are hit, the board falls and refills, and
        /// the matches that makes follow until there are none. Then a cloud not hit this move
        /// spreads, and the level is won, lost, or waits for the next move.
        /// </summary>
        public IEnumerator StartLogic(List<MatchResult> results, bool boostUsed)
        {
            CanClick = false;
            if (!boostUsed)
            {
                MaxMoves--;
                HitSpreading = false;
            }
            yield return null;

            while (true)
            {
                CounterByReferance counter = new CounterByReferance();
                List<Tile> effectTiles = new List<Tile>();
                foreach (MatchResult result in results)
                    Apply(result, counter, effectTiles);
                while (!counter.IsFinish())
                    yield return null;

                yield return StartCoroutine(MoveDown());
                results = MatchLogic.GetShapesMatchResults(ChangedTiles, ChangedTiles);
                ChangedTiles = new List<Tile>();
                if (results.Count > 0)
                    continue;
                if (boostUsed || HitSpreading || !Spread())
                    break;
                HitSpreading = true;
            }

            UpdateUI();
            if (LevelObjectives.instance.DidWin())
            {
                GameOver(true);
                yield break;
            }
            if (MaxMoves <= 0)
            {
                GameOver(false);
                yield break;
            }
            // No move left on the board: shuffle, and match what that lines up.
            if (GetAllHints().Count == 0)
            {
                Shuffle();
                List<Tile> all = AllTiles();
                StartCoroutine(StartLogic(MatchLogic.GetShapesMatchResults(all, all), true));
                yield break;
            }

            CanClick = true;
            if (OnCanClick != null)
                OnCanClick();
            if (BotTester.IsActive())
                PlayBestHint();
        }

        /// <summary>
        /// The bot's move: the hint that matches the most, counting twice the tiles by a key, a
        /// box, ice or on jelly.
        /// </summary>
        void PlayBestHint()
        {
            List<Tile> best = GetAllHints().OrderByDescending(h => h.Count + h.Count(t => t.IsUnderKey() || t.IsNextToBox() || t.IsNextToIce() || t.IsContainJelly())).First();
            StartCoroutine(Swap(best[0], best[1]));
        }

        void Apply(MatchResult result, CounterByReferance counter, List<Tile> effectTiles)
        {
            if (result.actionType == MatchResult.EActionType.ChangeOnlyStarter && result.starter.GetMainObject() != null)
            {
                // The members go into the new special, so a special among them does not fire.
                foreach (Tile member in result.members)
                {
                    if (member.GetMainObject() != null)
                        member.GetMainObject().IsMovedToCenter = true;
                }
                result.starter.GetMainObject().ChangeType(result.changeMain, counter, DistanceDelay, PlayObject.PlayObjectColor.None);
            }
            else
                result.starter.OnDirectHit(counter, 0, false, effectTiles, true);

            foreach (Tile member in result.members)
                member.OnDirectHit(counter, DistanceDelay, false, effectTiles, true);
        }

        /// <summary>
        /// Step by step, each free tile takes what can fall from the tile above it, a new piece at
        /// the top, or a piece from above at its side when its column is blocked. A key that
        /// reaches the bottom is taken off.
        /// </summary>
        IEnumerator MoveDown()
        {
            bool moved = true;
            while (moved)
            {
                moved = false;
                foreach (Tile tile in FreeTiles.OrderBy(t => t.GetY()).ToList())
                {
                    if (!tile.IsFree() || tile.GetUnFallingObject() != null)
                    {
                        FreeTiles.Remove(tile);
                        continue;
                    }
                    Tile from = null;
                    if (tile.TileAbove != null && tile.TileAbove.GetFallDownObject() != null)
                        from = tile.TileAbove;
                    else if (tile.IsCreationSpot)
                    {
                        tile.CreatePlayObject(false, PlayObject.PlayObjectType.Normal);
                        tile.GetMainObject().transform.localPosition += Vector3.up * Board.instance.GetTileSize();
                    }
                    else if ((tile.TileAbove != null && tile.TileAbove.IsBlocked()) || tile.CanTakeFromSides())
                    {
                        for (int side = -1; side <= 1 && from == null; side += 2)
                        {
                            Tile sideTile = Board.GetTile(tile.GetX() + side, tile.GetY() + 1, true);
                            if (sideTile != null && sideTile.GetFallDownObjectForSides() != null)
                                from = sideTile;
                        }
                    }
                    if (from != null)
                    {
                        foreach (PlayObject playObject in from.ObjectsInTile.Where(o => o.CanFallDown()).ToList())
                            playObject.TileChanged(tile);
                    }
                    moved |= !tile.IsFree();
                }
                foreach (Tile tile in AllTiles())
                {
                    PlayObject main = tile.GetMainObject();
                    if (tile.IsBottomSpot && main != null && main.MainType == PlayObject.PlayObjectType.MissionKey)
                    {
                        main.Remove(new CounterByReferance(), 0);
                        moved = true;
                    }
                }
                if (moved)
                    yield return GlideTime();
            }
            if (OnMoveDownFinishEvent != null)
                OnMoveDownFinishEvent();
        }

        /// <summary>
        /// A cloud takes the piece of a free neighbour. False when no cloud can spread.
        /// </summary>
        bool Spread()
        {
            foreach (Tile tile in SpreadingTiles.OrderBy(t => UnityEngine.Random.value).ToList())
            {
                foreach (Tile neighbor in tile.Neighbors)
                {
                    if (!neighbor.CanUseForSpreading())
                        continue;
                    PlayObject main = neighbor.GetMainObject();
                    if (main != null)
                    {
                        main.TileChanged(null);
                        main.gameObject.SetActive(false);
                    }
                    neighbor.CreatePlayObject(true, PlayObject.PlayObjectType.Spreading);
                    return true;
                }
            }
            return false;
        }

        void Shuffle()
        {
            List<Tile> tiles = AllTiles().Where(t => t.CanUseForShuffle()).ToList();
            List<PlayObject> pieces = tiles.Select(t => t.GetMainObject()).ToList();
            foreach (PlayObject piece in pieces)
                piece.TileChanged(null);
            foreach (Tile tile in tiles)
            {
                int i = UnityEngine.Random.Range(0, pieces.Count);
                pieces[i].TileChanged(tile);
                pieces.RemoveAt(i);
            }
        }

        /// <summary>
        /// Every swap that makes a match: the two tiles to swap, then the tiles of the match.
        /// </summary>
        public List<List<Tile>> GetAllHints()
        {
            List<List<Tile>> hints = new List<List<Tile>>();
            foreach (Tile tile in AllTiles())
            {
                foreach (Tile other in new[] { Board.GetTile(tile.GetX() + 1, tile.GetY()), Board.GetTile(tile.GetX(), tile.GetY() + 1) })
                {
                    if (other == null || !tile.CanUseForHint() || !other.CanUseForHint() || tile.IsFree() || other.IsFree())
                        continue;
                    // Tried on the tiles' lists alone, so no tile hears of it.
                    SwapInLists(tile, other);
                    List<Tile> match = tile.IsMatchThree() ?? other.IsMatchThree();
                    SwapInLists(tile, other);
                    if (match != null)
                        hints.Add(new List<Tile> { tile, other }.Concat(match).ToList());
                }
            }
            return hints;
        }

        static void SwapInLists(Tile first, Tile second)
        {
            int i = first.ObjectsInTile.IndexOf(first.GetMainObject());
            int j = second.ObjectsInTile.IndexOf(second.GetMainObject());
            PlayObject firstObject = first.ObjectsInTile[i];
            first.ObjectsInTile[i] = second.ObjectsInTile[j];
            second.ObjectsInTile[j] = firstObject;
        }

        List<Tile> AllTiles()
        {
            return Board.instance.BoardTiles.SelectMany(column => column).ToList();
        }

        void UpdateUI()
        {
            MovesText.text = MaxMoves.ToString();
            ScoreText.text = ScoreMade.ToString();
            for (int i = 0; i < StarsUI.Length; i++)
                StarsUI[i].color = i < GetStars() ? Color.yellow : Color.gray;
        }

        /// <summary>
        /// A star for each third of the level's score.
        /// </summary>
        int GetStars()
        {
            int stars = 0;
            for (int i = 1; i <= 3; i++)
            {
                if (ScoreMade * 3 >= TargetScore * i)
                    stars = i;
            }
            return stars;
        }

        void GameOver(bool win)
        {
            bool giftLevel = false;
            if (win)
            {
                // Best stars and score are kept; a won level at least one star.
                int maxLevel = PlayerPrefs.GetInt(Keys.MaxLevelCompleded);
                giftLevel = LevelNumber % 3 == 0 && LevelNumber > maxLevel;
                if (maxLevel < LevelNumber)
                    PlayerPrefs.SetInt(Keys.MaxLevelCompleded, LevelNumber);
                int stars = Mathf.Max(1, GetStars());
                if (PlayerPrefs.GetInt(Keys.LevelStars + LevelNumber) < stars)
                    PlayerPrefs.SetInt(Keys.LevelStars + LevelNumber, stars);
                if (PlayerPrefs.GetInt(Keys.LevelScore + LevelNumber) < ScoreMade)
                    PlayerPrefs.SetInt(Keys.LevelScore + LevelNumber, ScoreMade);
            }
            Debug.Log("level " + LevelNumber + (win ? " won" : " lost") + ": score " + ScoreMade + ", moves left " + MaxMoves);
            if (OnGameOver != null)
                OnGameOver(win);
            GameOverPanel.instnace.SetUp(win, giftLevel);
        }

        /// <summary>
        /// Pieces come from the pool inactive; the tile activates them. A refill may bring the key
        /// or box an objective still needs; a key gets the colour of the key objective with the
        /// fewest keys on the board.
        /// </summary>
        public PlayObject GetPlayObjectToCreate(bool disableObjectiveCreation, PlayObject.PlayObjectType playObjectType)
        {
            PlayObject.PlayObjectColor color = PlayObject.PlayObjectColor.None;
            ObjectiveCalculater objective = disableObjectiveCreation ? null : LevelObjectives.instance.GetObjectiveToCreate();
            if (objective != null)
            {
                playObjectType = objective.MainType;
                color = objective.SubType;
            }
            else if (playObjectType == PlayObject.PlayObjectType.Normal)
                color = RandomColor();
            else if (playObjectType == PlayObject.PlayObjectType.MissionKey)
            {
                List<ObjectiveCalculater> keys = LevelObjectives.instance.GetObjectivesKeys();
                color = keys.Count > 0 ? keys.OrderBy(k => k.OnBoard()).First().SubType : PlayObject.PlayObjectColor.Key1;
            }

            PlayObject playObject = ReferanceHandler.Get(PlayObjectPrefab).GetComponent<PlayObject>();
            playObject.transform.SetParent(Board.instance.BoardParent, false);
            float size = Board.instance.GetTileSize();
            playObject.transform.localScale = new Vector3(size / playObject.Renderer.sprite.bounds.size.x, size / playObject.Renderer.sprite.bounds.size.y, 1);
            playObject.MainType = playObjectType;
            playObject.SubType = color;
            playObject.IsMovedToCenter = false;
            playObject.SetSprite();
            LevelObjectives.instance.OnPlayobjectCreated(playObject);
            return playObject;
        }

        PlayObject.PlayObjectColor RandomColor()
        {
            return (PlayObject.PlayObjectColor)UnityEngine.Random.Range(1, MaxColor + 1);
        }

        /// <summary>
        /// The colour of a random piece on the board.
        /// </summary>
        public PlayObject.PlayObjectColor GetRandomColorExsiting()
        {
            List<Tile> tiles = Board.instance.GetTilesAllColors();
            return tiles.Count > 0 ? tiles[UnityEngine.Random.Range(0, tiles.Count)].GetMainObject().SubType : RandomColor();
        }

        /// <summary>
        /// A tile left with no main piece waits to be filled; false takes it off the list.
        /// </summary>
        public void OnTileFree(Tile tile, bool free)
        {
            if (free && !FreeTiles.Contains(tile))
                FreeTiles.Add(tile);
            if (!free)
                FreeTiles.Remove(tile);
        }

        /// <summary>
        /// The tiles whose pieces changed are looked at for matches after the board falls.
        /// </summary>
        public void OnTileChanged(Tile tile)
        {
            if (!ChangedTiles.Contains(tile))
                ChangedTiles.Add(tile);
        }
    }
}
