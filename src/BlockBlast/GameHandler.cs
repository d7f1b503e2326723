/*
 * Runs one level from the static LevelJson, which the level button fills before this scene loads.
 * Start builds the objectives and the board, then leaves taps off until the start panels finish
 * and CanPlay runs. A touch down selects a group, and a touch up on that group runs StartLogic.
 * StartLogic spends a move, hits the group and waits on a shared CounterByReferance until every
 * effect finishes. MoveDown then refills the FreeTiles that tiles report through OnTileFree, and
 * the fall repeats while keys leave the bottom. After cloud spreading, scoring and any shuffles,
 * the level is won or lost, or taps come back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast
{
    /// <summary>
    /// Plays one level: sets it up from LevelJson, turns taps into blasts, lets pieces fall and
    /// new ones fill from the top, and ends the level on its objectives or its moves.
    /// </summary>
    public class GameHandler : MonoBehaviour
    {
        /// <summary>
        /// Stored as numbers in the level files' "objs".
        /// </summary>
        public enum LevelObjective { BringDown, CollectColor, CollectJelly, CollectIce, CollectBox, CollectKey }

        /// <summary>
        /// Groups of at least this many pieces make a rocket (see GetCreationType); smaller groups
        /// make nothing.
        /// </summary>
        const int RocketGroupSize = 5;
        public const int ScorePerObject = 10;

        public static GameHandler instance;
        /// <summary>
        /// The level to play, recorded before the game's scene loads.
        /// </summary>
        public static JSONClass LevelJson;
        public static int LevelNumber;

        public PlayObject PlayObjectPrefab;
        public BeforeBoostsMessage BeforeBoosts;
        /// <summary>
        /// Tiles a second in a fall; 0 makes falls and effects instant.
        /// </summary>
        public float MoveDownSpeed = 10;
        public float DistanceDelay = 0.05f;
        public int MaxMoves;
        public int MaxColor;
        public int ScoreMade;
        public Transform[] StarsUI;
        public Text MovesText;
        public TopPanel TopBar;
        public List<Tile> SpreadingTiles = new List<Tile>();
        public bool HitSpreading;

        public event Action OnMoveFinishEvent;
        public event Action OnCanClick;
        public event Action<bool> OnGameOver;

        /// <summary>
        /// The score the bar fills toward, read from the level's rules; each third of it earns a
        /// star.
        /// </summary>
        int LevelScore;
        int StarsCount;
        /// <summary>
        /// False until CanPlay runs and again for the whole of every move, so touches are ignored
        /// while the start panels show and while a move plays out.
        /// </summary>
        bool CanClick;
        /// <summary>
        /// The highlighted group; a touch up blasts it only when the finger lifts on one of these
        /// tiles.
        /// </summary>
        List<Tile> SelectedTiles = new List<Tile>();
        /// <summary>
        /// Tiles with nothing in them, kept free of duplicates by OnTileFree and emptied by
        /// MoveDown as it fills them.
        /// </summary>
        List<Tile> FreeTiles = new List<Tile>();

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // Each rule is stored as text and parsed; moves counts down in StartLogic, and colors
            // bounds the random colours in GetPlayObjectToCreate.
            JSONClass rules = LevelJson["rules"].AsObject;
            MaxMoves = int.Parse(rules["moves"]);
            MaxColor = int.Parse(rules["colors"]);
            LevelScore = int.Parse(rules["score"]);
            TopBar.Activate();
            MovesText.text = MaxMoves.ToString();
            LevelObjectives.instance.Init(GetObjectivesDataFromLevelJson(LevelJson["objs"].AsObject));
            JSONClass board = LevelJson["board"].AsObject;
            // Each board entry gives a cell's X, Y and builder type M; cells the file leaves out
            // are filled in by Board's own lookup.
            for (int i = 0; i < board.Count; i++)
            {
                Board.instance.TileDatas.Add(GetTileData(int.Parse(board[i]["X"]), int.Parse(board[i]["Y"]), int.Parse(board[i]["M"])));
            }
            // TileDatas must be complete before Create, which looks every cell up in them.
            Board.instance.Create();
            UpdateScore();
            if (BotTester.instance != null)
            {
                BotTester.instance.LevelStarted();
            }
            // Taps stay off until the objectives panel closes and the pre-level boosts are
            // offered; BeforeBoosts then calls CanPlay.
            UIStartObjectivesPanel.instance.Show(() => BeforeBoosts.Show(CanPlay));
        }

        public static List<ObjectiveData> GetObjectivesDataFromLevelJson(JSONClass objs)
        {
            List<ObjectiveData> list = new List<ObjectiveData>();
            for (int i = 0; i < objs.Count; i++)
            {
                ObjectiveData data = new ObjectiveData();
                // Only the text "1" switches an objective on. The types are stored as enum
                // numbers, so reordering LevelObjective or the PlayObject enums would change what
                // existing level files mean.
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

        /// <summary>
        /// The builder's cell types: 0 no cell, 1 a piece, 7 box, 8 ice block, 9 jelly under a
        /// piece, 10 ice over a piece, 11 lock over a piece, 12 cloud, 13 key.
        /// </summary>
        static TileData GetTileData(int x, int y, int type)
        {
            TileData data = new TileData();
            data.X = x;
            data.Y = y;
            // Type 0 alone marks a cell that is not part of the board; every other type, including
            // 1 and any number the switch does not list, starts as a Normal piece.
            data.Exist = type != 0;
            data.MainPlayObject = PlayObject.PlayObjectType.Normal;
            switch (type)
            {
                case 7: data.MainPlayObject = PlayObject.PlayObjectType.UnmatchableDestroyFall; break;
                case 8: data.MainPlayObject = PlayObject.PlayObjectType.UnmatchableDestroyStay; break;
                // Types 9 to 11 set only the front object, so the cell keeps a Normal piece under
                // it; for example, type 10 gives Exist true, main Normal and front FallBlock.
                case 9: data.FrontPlayObject = PlayObject.PlayObjectType.TileCollectable; break;
                case 10: data.FrontPlayObject = PlayObject.PlayObjectType.FallBlock; break;
                case 11: data.FrontPlayObject = PlayObject.PlayObjectType.StayBlock; break;
                case 12: data.MainPlayObject = PlayObject.PlayObjectType.Spreading; break;
                case 13: data.MainPlayObject = PlayObject.PlayObjectType.MissionKey; break;
            }
            return data;
        }

        /// <summary>
        /// An active piece from the pool; a new piece from the top may be an objective's box or
        /// key instead.
        /// </summary>
        public PlayObject GetPlayObjectToCreate(bool disableObjectiveCreation, PlayObject.PlayObjectType playObjectType)
        {
            PlayObject playObject = ReferanceHandler.Get(PlayObjectPrefab.gameObject).GetComponent<PlayObject>();
            // Parented without keeping its world position, so the piece sits in the board's local
            // space.
            playObject.transform.SetParent(Board.instance.BoardParent, false);
            playObject.MainType = playObjectType;
            // Reset to Non so a pooled piece does not keep an earlier colour; types other than
            // Normal and MissionKey leave it at Non.
            playObject.SubType = PlayObject.PlayObjectColor.Non;
            // A pending objective object comes first and replaces both the type and the colour
            // asked for.
            MainAndSub objective = disableObjectiveCreation ? null : LevelObjectives.instance.GetObjectiveObjectToCreate();
            if (objective != null)
            {
                playObject.MainType = objective.Main;
                playObject.SubType = objective.Sub;
            }
            else if (playObjectType == PlayObject.PlayObjectType.Normal)
            {
                // Integer Range excludes its upper end, so with MaxColor 4 a piece gets a colour
                // from 1 to 4.
                playObject.SubType = (PlayObject.PlayObjectColor)UnityEngine.Random.Range(1, MaxColor + 1);
            }
            else if (playObjectType == PlayObject.PlayObjectType.MissionKey)
            {
                MainAndSub key = LevelObjectives.instance.GetKeyToCreate();
                // Falls back to KeyRed when the objectives name no key to create.
                playObject.SubType = key != null ? key.Sub : PlayObject.PlayObjectColor.KeyRed;
            }
            // The piece is shown only after its type and colour are set, and then reported to the
            // objectives.
            playObject.gameObject.SetActive(true);
            LevelObjectives.instance.OnPlayobjectCreated(playObject);
            return playObject;
        }

        public void OnTileFree(Tile tile, bool free)
        {
            // The Contains check keeps each tile in the list once, even when it reports free
            // again.
            if (free && !FreeTiles.Contains(tile))
            {
                FreeTiles.Add(tile);
            }
            if (!free)
            {
                FreeTiles.Remove(tile);
            }
        }

        /// <summary>
        /// Selects the group under the finger: two or more pieces of one colour, or touching
        /// boosters.
        /// </summary>
        public void OnTouchDownTile(Tile tile)
        {
            // Touching a tile already in the selection keeps it as is, so the finger can move over
            // the group without reselecting.
            if (!CanClick || SelectedTiles.Contains(tile))
            {
                return;
            }
            UnSelect();
            // A null tile, a touch off the board, just clears the selection.
            List<Tile> group = tile != null ? GetGroup(tile) : new List<Tile>();
            if (IsHint(group))
            {
                SelectedTiles = group;
                PlayObject.PlayObjectType creation = GetCreationType(group);
                for (int i = 0; i < group.Count; i++)
                {
                    // Every tile of the group shows the piece the group would create, for example
                    // a rocket for five or more.
                    group[i].OnSelect(creation);
                }
            }
        }

        /// <summary>
        /// Lifting the finger on the selected group blasts it from that tile.
        /// </summary>
        public void OnTouchUpTile(Tile tile)
        {
            if (!CanClick)
            {
                return;
            }
            // Lifting outside the selection, or off the board, cancels it without spending a move.
            if (tile == null || !SelectedTiles.Contains(tile))
            {
                UnSelect();
                return;
            }
            List<Tile> group = SelectedTiles;
            // The selection is replaced before the move, so a later UnSelect cannot touch the
            // tiles being blasted.
            SelectedTiles = new List<Tile>();
            group.Remove(tile);
            // The release tile goes first because StartLogic treats tiles[0] as the origin: only
            // it gets the created piece, and the lightning starts there.
            group.Insert(0, tile);
            StartCoroutine(StartLogic(group, false));
        }

        void UnSelect()
        {
            for (int i = 0; i < SelectedTiles.Count; i++)
            {
                SelectedTiles[i].OnUnSelect();
            }
            SelectedTiles = new List<Tile>();
        }

        List<Tile> GetGroup(Tile start)
        {
            List<Tile> group = new List<Tile>();
            PlayObject main = start.GetMainObject();
            // A start with no piece, a blocked start, or one holding something neither Normal nor
            // a booster gives an empty group, which IsHint rejects.
            if (main == null || start.IsBlocked() || main.MainType != PlayObject.PlayObjectType.Normal && !main.IsBoost())
            {
                return group;
            }
            group.Add(start);
            // Breadth-first flood fill: group doubles as the queue, and the loop's bound grows as
            // neighbours are appended, so it stops once no new tile qualifies.
            for (int i = 0; i < group.Count; i++)
            {
                foreach (Tile neighbor in group[i].Neighbors)
                {
                    PlayObject other = neighbor.GetMainObject();
                    // Boosters join any touching booster of any kind; a Normal start takes only
                    // Normal neighbours of the same colour. Blocked tiles never join.
                    if (other != null && !neighbor.IsBlocked() && !group.Contains(neighbor)
                        && (main.IsBoost() ? other.IsBoost() : other.MainType == main.MainType && other.SubType == main.SubType))
                    {
                        group.Add(neighbor);
                    }
                }
            }
            return group;
        }

        bool IsHint(List<Tile> group)
        {
            // A lone booster can be tapped, a lone piece cannot, and an empty group never counts.
            return group.Count > 1 || group.Count == 1 && group[0].GetMainObject().IsBoost();
        }

        /// <summary>
        /// A big group of pieces makes a rocket along its longer side.
        /// </summary>
        PlayObject.PlayObjectType GetCreationType(List<Tile> group)
        {
            // A group led by a booster never creates a piece, however large.
            if (group.Count < RocketGroupSize || group[0].GetMainObject().IsBoost())
            {
                return PlayObject.PlayObjectType.Empty;
            }
            // For example, a group spanning columns 2 to 6 and rows 3 to 4 has width 4 and height
            // 1 and makes a Horizontal rocket; equal spans give Vertical.
            int width = group.Max(t => t.GetX()) - group.Min(t => t.GetX());
            int height = group.Max(t => t.GetY()) - group.Min(t => t.GetY());
            return width > height ? PlayObject.PlayObjectType.Horizontal : PlayObject.PlayObjectType.Vertical;
        }

        /// <summary>
        /// Every group there is to tap, largest first.
        /// </summary>
        public List<List<Tile>> GetAllHints()
        {
            List<List<Tile>> hints = new List<List<Tile>>();
            List<Tile> used = new List<Tile>();
            foreach (List<Tile> column in Board.instance.BoardTiles)
            {
                foreach (Tile tile in column)
                {
                    // Tiles already in a found group are skipped, so each group is built once,
                    // from its first tile in column order.
                    if (used.Contains(tile))
                    {
                        continue;
                    }
                    List<Tile> group = GetGroup(tile);
                    used.AddRange(group);
                    if (IsHint(group))
                    {
                        hints.Add(group);
                    }
                }
            }
            // Sorted largest first, so hints[0] is always a biggest group.
            return hints.OrderByDescending(h => h.Count).ToList();
        }

        /// <summary>
        /// One move: tiles[0] is the tapped tile. The group is hit (a touching group of boosters
        /// is struck by lightning and goes off together), pieces fall and new ones fill in, keys
        /// at the bottom are brought down, an unhit cloud spreads, then the level goes on or ends.
        /// </summary>
        public IEnumerator StartLogic(List<Tile> tiles, bool ignoreEffect)
        {
            // Taps stay off for the whole move; only CanPlay at the end turns them back on.
            CanClick = false;
            HitSpreading = false;
            // The move is spent before anything is hit, so the end check on MaxMoves <= 0 already
            // counts it.
            MaxMoves--;
            MovesText.text = MaxMoves.ToString();
            // Shared by every effect of this move: a pending effect raises it and lowers it when
            // done, and the coroutine waits until it reports finished before each next step.
            CounterByReferance counter = new CounterByReferance();
            // Worked out before the hits, while the tiles still hold the group's pieces.
            PlayObject.PlayObjectType creation = GetCreationType(tiles);
            // Only a booster group of two or more starts the lightning; a lone booster goes off
            // through its own hit.
            if (tiles.Count > 1 && tiles[0].GetMainObject().IsBoost())
            {
                GameObject lightning = ReferanceHandler.Get(ReferanceHandler.instance.LightningStarter);
                lightning.transform.position = tiles[0].transform.position;
                lightning.SetActive(true);
                // Raised before HitTiles, so the wait below cannot pass until the lightning's
                // callback lowers it again.
                counter.counter++;
                lightning.GetComponent<LightningEffect>().HitTiles(tiles, () => counter.counter--);
            }
            for (int i = 0; i < tiles.Count; i++)
            {
                // Only tiles[0] receives the created piece, and each hit is given the whole group.
                tiles[i].OnDirectHit(i == 0 ? creation : PlayObject.PlayObjectType.Empty, counter, 0, tiles, PlayObject.PlayObjectColor.ColorEmpty, ignoreEffect);
            }
            // Each pass waits for the hits, lets pieces fall and refill, then takes keys off the
            // bottom; a removed key means another wait and another fall.
            do
            {
                while (!counter.IsFinish())
                {
                    yield return null;
                }
                yield return StartCoroutine(MoveDown());
            }
            while (BringDownKeys(counter));

            // A cloud spreads only after a move that hit none; HitSpreading was cleared at the
            // start so only this move's hits count.
            if (!HitSpreading && SpreadingTiles.Count > 0)
            {
                Spread(counter);
            }
            while (!counter.IsFinish())
            {
                yield return null;
            }
            // Raised only after every effect has settled, and before the score is updated.
            if (OnMoveFinishEvent != null)
            {
                OnMoveFinishEvent();
            }
            UpdateScore();
            // At most ten shuffles, so a board where no group can form still ends the loop.
            for (int i = 0; i < 10 && GetAllHints().Count == 0; i++)
            {
                yield return StartCoroutine(Shuffle());
            }
            // The win is checked before the moves, so meeting the objectives with the last move
            // still wins.
            if (LevelObjectives.instance.DidWin())
            {
                GameOver(true);
            }
            else if (MaxMoves <= 0)
            {
                GameOver(false);
            }
            else
            {
                CanPlay();
            }
        }

        void CanPlay()
        {
            CanClick = true;
            if (OnCanClick != null)
            {
                OnCanClick();
            }
        }

        /// <summary>
        /// Fills the free tiles from the bottom up, a step at a time: each takes what can fall from
        /// the tile above it, and a tile at the top gets a new piece.
        /// </summary>
        IEnumerator MoveDown()
        {
            // Each pass moves every piece at most one tile, and passes repeat until nothing moves;
            // a gap three rows deep therefore takes three passes.
            bool moved = true;
            while (moved)
            {
                moved = false;
                List<PlayObject> moving = new List<PlayObject>();
                List<Vector3> from = new List<Vector3>();
                List<Vector3> to = new List<Vector3>();
                // Sorted by y and walked over a copy, because filled tiles are removed from
                // FreeTiles during the walk.
                FreeTiles.Sort((a, b) => a.GetY().CompareTo(b.GetY()));
                foreach (Tile tile in FreeTiles.ToArray())
                {
                    if (tile.IsCreationSpot)
                    {
                        tile.CreatePlayObject(false, PlayObject.PlayObjectType.Normal);
                        // The new piece is taken as the last entry of ObjectsInTile and animated
                        // in from one tile above its place.
                        PlayObject created = tile.ObjectsInTile[tile.ObjectsInTile.Count - 1];
                        moving.Add(created);
                        from.Add(created.transform.localPosition + Vector3.up * Board.instance.GetTileSize());
                        to.Add(created.transform.localPosition);
                    }
                    else if (tile.TileAbove != null && tile.TileAbove.GetFallDownObject() != null)
                    {
                        // Every fall-down object of the tile above comes down here: TileChanged
                        // moves one over, then the next is fetched, until none is left.
                        for (PlayObject fall = tile.TileAbove.GetFallDownObject(); fall != null; fall = tile.TileAbove.GetFallDownObject())
                        {
                            moving.Add(fall);
                            from.Add(fall.transform.localPosition);
                            // The target is the tile's position pushed one unit along minus z.
                            to.Add(tile.transform.localPosition + Vector3.back);
                            fall.TileChanged(tile);
                        }
                    }
                    else
                    {
                        // A tile with nothing to receive stays free for a later pass.
                        continue;
                    }
                    FreeTiles.Remove(tile);
                    moved = true;
                }
                // t rises by MoveDownSpeed per second, so at 10 one step takes about a tenth of a
                // second; at speed 0 the loop never runs and pieces jump straight to their
                // targets.
                for (float t = 0; t < 1 && MoveDownSpeed != 0; t += Time.deltaTime * MoveDownSpeed)
                {
                    for (int i = 0; i < moving.Count; i++)
                    {
                        moving[i].transform.localPosition = Vector3.Lerp(from[i], to[i], t);
                    }
                    yield return null;
                }
                // Snaps every piece to its exact target, since t stops short of 1.
                for (int i = 0; i < moving.Count; i++)
                {
                    moving[i].transform.localPosition = to[i];
                }
            }
        }

        /// <summary>
        /// Keys that reached the bottom leave the board; true when one did.
        /// </summary>
        bool BringDownKeys(CounterByReferance counter)
        {
            bool found = false;
            foreach (List<Tile> column in Board.instance.BoardTiles)
            {
                foreach (Tile tile in column)
                {
                    PlayObject main = tile.GetMainObject();
                    if (tile.IsExist() && tile.IsBottomSpot && main != null && main.MainType == PlayObject.PlayObjectType.MissionKey)
                    {
                        // The key is hit on the move's counter, so StartLogic waits for its
                        // removal before falling again.
                        main.ReciveHit(counter, 0, new List<Tile> { tile }, false);
                        found = true;
                    }
                }
            }
            // True makes StartLogic run one more wait and fall.
            return found;
        }

        /// <summary>
        /// A move that hit no cloud lets one spread over a piece next to it.
        /// </summary>
        void Spread(CounterByReferance counter)
        {
            List<PlayObject> targets = new List<PlayObject>();
            // A piece beside two clouds is listed twice, and so is twice as likely to be picked.
            foreach (Tile tile in SpreadingTiles)
            {
                foreach (Tile neighbor in tile.Neighbors)
                {
                    if (neighbor.CanUseForSpreading() && neighbor.GetMainObject() != null)
                    {
                        targets.Add(neighbor.GetMainObject());
                    }
                }
            }
            if (targets.Count > 0)
            {
                // At most one piece becomes a cloud per move.
                targets[UnityEngine.Random.Range(0, targets.Count)].ChangeType(PlayObject.PlayObjectType.Spreading, counter, 0, PlayObject.PlayObjectColor.Non);
            }
        }

        /// <summary>
        /// With no group left to tap, the pieces' colours are dealt out again.
        /// </summary>
        IEnumerator Shuffle()
        {
            CounterByReferance counter = new CounterByReferance();
            List<PlayObject> pieces = new List<PlayObject>();
            foreach (List<Tile> column in Board.instance.BoardTiles)
            {
                foreach (Tile tile in column)
                {
                    // Only Normal pieces on tiles allowed to shuffle take part; boosters and other
                    // objects stay as they are.
                    if (tile.CanUseForShuffle() && tile.GetMainObject().MainType == PlayObject.PlayObjectType.Normal)
                    {
                        pieces.Add(tile.GetMainObject());
                    }
                }
            }
            List<PlayObject.PlayObjectColor> colors = pieces.Select(p => p.SubType).ToList();
            foreach (PlayObject piece in pieces)
            {
                // Colours are drawn without replacement from the board's current ones, so the
                // counts stay the same: 3 red and 2 blue remain 3 red and 2 blue in new places.
                int index = UnityEngine.Random.Range(0, colors.Count);
                piece.ChangeType(PlayObject.PlayObjectType.Empty, counter, 0, colors[index]);
                colors.RemoveAt(index);
            }
            while (!counter.IsFinish())
            {
                yield return null;
            }
        }

        /// <summary>
        /// The bar fills toward the level's score; a star for each third of it.
        /// </summary>
        void UpdateScore()
        {
            // For example, with LevelScore 300 and ScoreMade 150 the bar is half full and
            // 150*3/300 gives 1 star; at 310 the bar caps at 1 and the stars at 3.
            TopBar.SetScoreBarFill(Mathf.Min(1f, ScoreMade / (float)LevelScore));
            StarsCount = Mathf.Min(3, ScoreMade * 3 / LevelScore);
            for (int i = 0; i < StarsUI.Length; i++)
            {
                StarsUI[i].GetComponent<Image>().color = i < StarsCount ? Color.yellow : Color.gray;
            }
        }

        /// <summary>
        /// A win saves the level's best stars and score and the highest level won; the bot's runs
        /// save nothing.
        /// </summary>
        void GameOver(bool win)
        {
            // Listeners hear of the end before the bot check, so they are told in bot runs too.
            if (OnGameOver != null)
            {
                OnGameOver(win);
            }
            if (BotTester.IsActive())
            {
                return;
            }
            if (!win)
            {
                GameOverPanel.instnace.SetUp(false, false);
                return;
            }
            // A win is worth at least one star, even below the first third of the score.
            int stars = Mathf.Max(1, StarsCount);
            int maxLevel = PlayerPrefs.GetInt(Keys.MaxLevelCompleded);
            // Decided before MaxLevelCompleded is raised below: winning level 6 with 5 as the best
            // so far is a gift level, but replaying 6 later is not.
            bool giftLevel = LevelNumber % 3 == 0 && LevelNumber > maxLevel;
            if (maxLevel < LevelNumber)
            {
                PlayerPrefs.SetInt(Keys.MaxLevelCompleded, LevelNumber);
            }
            // Per-level keys, and each is only ever raised, never lowered.
            if (PlayerPrefs.GetInt(Keys.LevelStars + LevelNumber) < stars)
            {
                PlayerPrefs.SetInt(Keys.LevelStars + LevelNumber, stars);
            }
            if (PlayerPrefs.GetInt(Keys.LevelScore + LevelNumber) < ScoreMade)
            {
                PlayerPrefs.SetInt(Keys.LevelScore + LevelNumber, ScoreMade);
            }
            // Records that a level with a bring-down objective has been won.
            if (LevelObjectives.instance.HaveBringDown)
            {
                PlayerPrefs.SetInt(Keys.WinBringDown, 1);
            }
            GameOverPanel.instnace.SetUp(true, giftLevel);
        }
    }
}
