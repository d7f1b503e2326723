/*
 * Represents one board cell: its TileData, the play objects currently on it, its orthogonal
 * neighbors, and links to the nearest existing cells above and below in its column. Init depends
 * on Board.GetTile answering for every cell, because it derives neighbor links, the creation and
 * bottom flags and the border strips from those lookups before it spawns the cell's objects. Play
 * objects report arrival and departure through OnPlayObjectEnter and OnPlayObjectExit, which keep
 * GameHandler's free and spreading bookkeeping current. The query methods classify the cell by its
 * objects' MainType. Hits are limited to once per cell until GameHandler raises its move-down
 * finish event.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace MatchThree
{
    public class Tile : MonoBehaviour
    {
        public TileData tileData;

        public SpriteRenderer TileImage;

        public int RecursiveSearchCounter;

        public bool IsCreationSpot;

        
        public List<PlayObject> ObjectsInTile = new List<PlayObject>();

        public List<Tile> Neighbors = new List<Tile>();

        public bool IsBottomSpot;

        /// <summary>
        /// Set to the delay of the last direct hit, and reset to 1000000 by ClearAfterChange.
        /// </summary>
        public float hittedDelay;

        /// <summary>
        /// TileAbove is the first existing cell up to 12 rows up the column, skipping gaps; that
        /// cell's TileUnder points back here.
        /// </summary>
        public Tile TileAbove;
        public Tile TileUnder;
        /// <summary>
        /// These guards let a cell take one direct hit and one neighbor hit; OnMoveDownFinish
        /// clears both.
        /// </summary>
        bool TileHittedDirect;
        bool TileHittedByNeighbor;

        public void Create(TileData data)
        {
            tileData = data;
        }

        public void Init()
        {
            SetGraphics();
            SetPosition();
            SetNeighbors();

            SetBoarders();

            if (IsExist())
            {
                // Every existing cell gets its main object. The front layer is added only when its
                // type isn't Empty, and BackPlayObject is not read here.
                CreatePlayObject(true, tileData.MainPlayObject);
            }

            if (IsExist() && tileData.FrontPlayObject != PlayObject.PlayObjectType.Empty)
            {
                CreatePlayObject(true, tileData.FrontPlayObject);
            }

            // Subscribing and then calling the handler once makes the hit flags and hittedDelay
            // start out cleared.
            GameHandler.instance.OnMoveDownFinishEvent += OnMoveDownFinish;
            OnMoveDownFinish();
        }

        public void CreatePlayObject(bool disableObjectiveCreation, PlayObject.PlayObjectType playObjectType)
        {
            PlayObject playObject = GameHandler.instance.GetPlayObjectToCreate(disableObjectiveCreation, playObjectType);
            // A z of -2 keeps the object apart from the tile itself, which SetPosition places at z
            // -1. TileChanged runs before the object is activated.
            playObject.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -2);
            playObject.TileChanged(this);

            playObject.gameObject.SetActive(true);
        }

        void SetPosition()
        {
            // Stretches the sprite to exactly tileSize on both axes and centers cell (X, Y) in a
            // grid whose origin is the parent's center. For example, with a parent 720 wide, a
            // tileSize of 80 and X = 0, x = -360 + 0 + 40 = -320.
            float tileSize = Board.instance.GetTileSize();
            transform.SetParent(Board.instance.BoardParent, false);

            float scaleX = tileSize / TileImage.sprite.bounds.size.x;
            float scaleY = tileSize / TileImage.sprite.bounds.size.y;
            transform.localScale = new Vector3(scaleX, scaleY, 0);

            float x = -Board.instance.BoardParent.sizeDelta.x /2 + tileSize * GetX() + tileSize * 0.5f;
            float y = -Board.instance.BoardParent.sizeDelta.y / 2 + tileSize * GetY() + tileSize * 0.5f;

            transform.localPosition = new Vector3(x, y, -1);
        }

        void SetGraphics()
        {
            TileImage.enabled = IsExist();

            // Gives a checkerboard: cells whose X and Y share parity, such as (0,0) and (1,1), get
            // TileColors[0], and the rest get TileColors[1].
            bool isFirstPallete = ((tileData.X % 2 == 0) && (tileData.Y % 2 == 0)) || ((tileData.X % 2 == 1) && (tileData.Y % 2 == 1));

            TileImage.color = isFirstPallete == false ? ReferanceHandler.instance.TileColors[1] : ReferanceHandler.instance.TileColors[0];
        }

        public void SetGraphicsSS()
        {
            // Recovers grid coordinates from position, assuming 80-unit cells and a 4-cell offset
            // from the center; localPosition.x of -320 gives -4 + 4 = 0. The same parity rule then
            // applies.
            int x = (int)(transform.localPosition.x / 80f) + 4;
            int y = (int)(transform.localPosition.y / 80f) + 4;

            bool isFirstPallete = ((x % 2 == 0) && (y % 2 == 0)) || ((x % 2 == 1) && (y % 2 == 1));

            TileImage.color = isFirstPallete == false ? ReferanceHandler.instance.TileColors[1] : ReferanceHandler.instance.TileColors[0];

        }

        void SetBoarders()
        {

            if (!IsExist()) return;

            // A side gets a strip when GetTile with true returns no cell there. A corner piece is
            // added only when both adjoining sides and the diagonal are open, so inner corners get
            // none.
            bool boarderLeft = Board.GetTile(GetX() - 1, GetY(), true) == null;
            bool boarderRight = Board.GetTile(GetX() + 1, GetY(), true) == null;
            bool boarderUp = Board.GetTile(GetX(), GetY() + 1, true) == null;
            bool boarderDown = Board.GetTile(GetX(), GetY() - 1, true) == null;

            bool boarderLeftTop = boarderLeft && boarderUp && Board.GetTile(GetX() - 1, GetY() + 1, true) == null;
            bool boarderRightTop = boarderRight && boarderUp && Board.GetTile(GetX() + 1, GetY() + 1, true) == null;
            bool boarderLeftDown = boarderDown && boarderLeft && Board.GetTile(GetX() - 1, GetY() - 1, true) == null;
            bool boarderRightDown = boarderDown && boarderRight && Board.GetTile(GetX() + 1, GetY() - 1, true) == null;

            // Strips are 7% of the sprite width and sit just outside the cell edge. For a 1-unit
            // sprite the width is 0.07 and the center offset is 0.5 + 0.035 = 0.535.
            float sizeX = TileImage.sprite.bounds.size.x;
            float boarderWidth = sizeX * 0.07f;
            float boarderPos = sizeX * 0.5f + boarderWidth * 0.5f;

            if (boarderLeft)
            {
                CreateBoarder(new Vector3(-boarderPos, 0, 0), new Vector2(boarderWidth, sizeX));
            }

            if (boarderRight)
            {
                CreateBoarder(new Vector3(boarderPos, 0, 0), new Vector2(boarderWidth, sizeX));
            }

            if (boarderUp)
            {
                CreateBoarder(new Vector3(0, boarderPos, 0), new Vector2(sizeX, boarderWidth));
            }

            if (boarderDown)
            {
                CreateBoarder(new Vector3(0, -boarderPos, 0), new Vector2(sizeX, boarderWidth));
            }

            if (boarderLeftTop)
            {
                CreateBoarder(new Vector3(-boarderPos, boarderPos, 0), new Vector2(boarderWidth, boarderWidth));
            }

            if (boarderRightTop)
            {
                CreateBoarder(new Vector3(boarderPos, boarderPos, 0), new Vector2(boarderWidth, boarderWidth));
            }

            if (boarderLeftDown)
            {
                CreateBoarder(new Vector3(-boarderPos, -boarderPos, 0), new Vector2(boarderWidth, boarderWidth));
            }

            if (boarderRightDown)
            {
                CreateBoarder(new Vector3(boarderPos, -boarderPos, 0), new Vector2(boarderWidth, boarderWidth));
            }

        }

        void CreateBoarder(Vector3 localPosition, Vector2 sizeDelta)
        {
            // The strip is parented without keeping its world position, so it inherits the tile's
            // scale. Dividing by the tile sprite's size turns sprite-unit sizes into that local
            // scale.
            Transform boarder = Instantiate(Board.instance.EmptyImage).transform;
            boarder.SetParent(transform, false);

            float scaleX = sizeDelta.x / TileImage.sprite.bounds.size.x;
            float scaleY = sizeDelta.y / TileImage.sprite.bounds.size.y;

            boarder.localScale = new Vector3(scaleX, scaleY, 1);
            boarder.localPosition = localPosition;

            boarder.GetComponent<SpriteRenderer>().color = ReferanceHandler.instance.BoarderColor;
        }

        void SetNeighbors()
        {
            // Neighbors gets any orthogonal cell that GetTile with false returns, including cells
            // whose Exist is false.
            if (Board.GetTile(GetX() + 1, GetY(), false) != null)
                Neighbors.Add(Board.GetTile(GetX() + 1, GetY(), false));

            if (Board.GetTile(GetX() - 1, GetY(), false) != null)
                Neighbors.Add(Board.GetTile(GetX() - 1, GetY(), false));

            if (Board.GetTile(GetX(), GetY() + 1, false) != null)
                Neighbors.Add(Board.GetTile(GetX(), GetY() + 1, false));

            if (Board.GetTile(GetX(), GetY() - 1, false) != null)
                Neighbors.Add(Board.GetTile(GetX(), GetY() - 1, false));

            int Y = GetY();
            int X = GetX();

            // Whenever the scan meets a missing or non-existing cell it sets IsCreationSpot, and
            // finding an existing cell clears it and links it. The flag therefore ends true only
            // when no existing cell lies within 12 rows above. A gap at Y+1 with a cell at Y+2
            // links to Y+2 and is not a creation spot.
            for (int i = 1; i < 13; i++)
            {
                Tile tile = Board.GetTile(X, Y + i, false);
                if (tile != null && tile.IsExist() && TileAbove == null)
                {
                    TileAbove = tile;
                    TileAbove.TileUnder = this;
                    IsCreationSpot = false;
                    break;
                }

                if (tile == null || !tile.IsExist())
                {
                    IsCreationSpot = true;
                }
            }

            // The downward scan works the same way: IsBottomSpot ends true only when no existing
            // cell lies within 12 rows below. It sets no link, because TileUnder is assigned by
            // the lower cell's own upward scan.
            for (int i = 1; i < 13; i++)
            {
                Tile tile = Board.GetTile(X, Y - i, false);
                if (tile != null && tile.IsExist())
                {
                    IsBottomSpot = false;
                    break;
                }

                if (tile == null || !tile.IsExist())
                {
                    IsBottomSpot = true;
                }
            }

        }

        public int GetX()
        {
            return tileData.X;
        }

        public int GetY()
        {
            return tileData.Y;
        }


        public bool IsExist()
        {
            return tileData.Exist;
        }

        /// <summary>
        /// Returns the last object in the list that CanFallDown, but returns null as soon as a
        /// StayBlock is met, so a StayBlock anywhere in the list makes the cell offer nothing.
        /// </summary>
        public PlayObject GetFallDownObject()
        {
            PlayObject returnValue = null;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].CanFallDown())
                {
                    returnValue = ObjectsInTile[i];
                }

                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock)
                {
                    return null;
                }
            }

            return returnValue;
        }

        public PlayObject GetFallDownObjectForSides()
        {
            // Offers an object for sideways falling only when it can't go straight down. That is
            // the case when the cell directly below is in the layout but doesn't exist, when there
            // is no TileUnder, or when TileUnder has a main object or an unfalling one.
            bool obstacleUnder = Board.GetTile(GetX(), GetY() - 1, false) != null && Board.GetTile(GetX(), GetY() - 1, false).IsExist() == false;
            bool freeSideUnder = TileUnder != null && (TileUnder.IsFree() && TileUnder.GetUnFallingObject() == null);

            return (freeSideUnder == false || obstacleUnder) ? GetFallDownObject() : null;
        }


        /// <summary>
        /// Returns the last UnmatchableDestroyStay or Spreading object. Tiles holding one are not
        /// reported free to GameHandler even when they have no main object.
        /// </summary>
        public PlayObject GetUnFallingObject()
        {
            PlayObject returnValue = null;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay || ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                {
                    returnValue = ObjectsInTile[i];
                }
            }

            return returnValue;
        }

        public PlayObject GetMainObject()
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].IsMain())
                    return ObjectsInTile[i];
            }

            return null;
        }

        public PlayObject GetSpreading()
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                    return ObjectsInTile[i];
            }

            return null;
        }

        public void OnMoveDownFinish()
        {
            TileHittedDirect = false;
            TileHittedByNeighbor = false;
            ClearAfterChange();
        }

        public void ClearAfterChange()
        {
            hittedDelay = 1000000;
        }

        public void OnPlayObjectEnter(PlayObject playObject)
        {
            // Adding an object that is already listed has no effect. OnTileFree(false) is sent
            // only when the tile has both a main object and an unfalling object.
            if (ObjectsInTile.Contains(playObject) == false)
                ObjectsInTile.Add(playObject);

            if(IsFree() == false && GetUnFallingObject() != null)
                GameHandler.instance.OnTileFree(this, false);

            if(playObject.MainType == PlayObject.PlayObjectType.Spreading && GameHandler.instance.SpreadingTiles.Contains(this) == false)
                GameHandler.instance.SpreadingTiles.Add(this);

            GameHandler.instance.OnTileChanged(this);
        }

        public void OnPlayObjectExit(PlayObject playObject)
        {
            if (ObjectsInTile.Contains(playObject))
                ObjectsInTile.Remove(playObject);

            // OnTileFree(true) is sent only when no main object and no unfalling object remain.
            // Losing a Spreading object also sets HitSpreading and unregisters the tile from
            // SpreadingTiles.
            if (IsFree() && GetUnFallingObject() == null)
                GameHandler.instance.OnTileFree(this, true);

            if (playObject.MainType == PlayObject.PlayObjectType.Spreading)
            {
                GameHandler.instance.HitSpreading = true;
                if (GameHandler.instance.SpreadingTiles.Contains(this))
                    GameHandler.instance.SpreadingTiles.Remove(this);
            }

            GameHandler.instance.OnTileChanged(this);
        }

        public bool IsFree()
        {
            return GetMainObject() == null;
        }

        /// <summary>
        /// Both the touch and swap checks reject missing or empty cells. Touching is stricter: an
        /// UnmatchableDestroyFall object blocks touching but still allows swapping.
        /// </summary>
        public bool canBeTouched()
        {
            if (!IsExist()) return false;

            if (ObjectsInTile.Count == 0) return false;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                    return false;
            }

            return true;
        }

        public bool canBeSwaped()
        {
            if (!IsExist()) return false;

            if (ObjectsInTile.Count == 0) return false;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                    return false;
            }

            return true;
        }

        public bool HaveFromSides()
        {
            if (!IsExist()) return false;

            Tile leftTile = Board.GetTile(GetX() - 1, GetY(), true);
            Tile rightTile = Board.GetTile(GetX() + 1, GetY(), true);

            // True if the left or right neighbor, looked up with true, has an object it could
            // drop.
            return ((leftTile != null && leftTile.GetFallDownObject() != null) || (rightTile != null && rightTile.GetFallDownObject() != null));
        }

        public bool AboveHaveFromSides()
        {
            if (!IsExist() || TileAbove == null) return false;

            return TileAbove.HaveFromSides();
        }

        public bool BlockedFromAbove()
        {
            if (!IsExist() || TileAbove == null) return false;

            // With no cell above this returns false. Otherwise it is true when the cell above
            // holds a main object or offers nothing that can fall.
            return (!TileAbove.IsFree() || TileAbove.GetFallDownObject() == null);
        }

        public bool IsBlocked()
        {
            if (!IsExist()) return false;

            if (ObjectsInTile.Count == 0) return false;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                    return true;
            }

            return false;
        }

        public bool CanTakeFromSides()
        {
            Tile currentTile = this;

            // Climbs the TileAbove links and stops with true at the first cell whose upper
            // neighbor is blocked and has no side supply. A creation spot returns false at once,
            // and so does reaching one. Each non-creation cell has a TileAbove, because the upward
            // scan sets both together.
            while (currentTile.IsCreationSpot == false)
            {
                currentTile = currentTile.TileAbove;
                bool blockedFromAbove = currentTile.BlockedFromAbove();
                bool aboveHaveFromSides = currentTile.AboveHaveFromSides();
                if (blockedFromAbove && !aboveHaveFromSides)
                {
                    return true;
                }
            }

            return false;
        }

        public void OnSelect()
        {
            if (GetMainObject() != null)
                GetMainObject().OnSelect();
        }

        public void OnUnSelect()
        {
            if (GetMainObject() != null)
                GetMainObject().OnUnselect();
        }

        /// <summary>
        /// Steps: record the delay, then give this cell its neighbor-type hit (reaching only
        /// objects that CanBeHitByNeighbor). Next, if allowed, spread neighbor hits at delay plus
        /// DistanceDelay (0.2 + 0.1 gives 0.3). Finally mark the direct hit and deliver it to every
        /// object. Objects already moved to the center always ignore the effect.
        /// </summary>
        public void OnDirectHit(CounterByReferance counter, float delay, bool ignoreEffect, List<Tile> effectTiles, bool canHitNeighbors)
        {
            if (TileHittedDirect) return;

            hittedDelay = delay;

            OnHitByNeighbor(counter, delay);

            if (canHitNeighbors && CanHitNeighbors())
            {
                HitNeighbors(counter, delay + GameHandler.instance.DistanceDelay);

            }

            TileHittedDirect = true;

            // Iterating backward keeps the indices valid if a hit object leaves the list during
            // ReciveHit.
            for (int i = ObjectsInTile.Count - 1; i >= 0; i--)
            {
                ObjectsInTile[i].ReciveHit(counter, delay, ignoreEffect || ObjectsInTile[i].IsMovedToCenter, effectTiles);
            }
        }

        public void OnHitByNeighbor(CounterByReferance counter, float delay)
        {
            if (TileHittedByNeighbor) return;

            TileHittedByNeighbor = true;

            for (int i = ObjectsInTile.Count - 1; i >= 0; i--)
            {
                if (ObjectsInTile[i].CanBeHitByNeighbor())
                {
                    ObjectsInTile[i].ReciveHit(counter, delay, false, new List<Tile>());
                }
            }
        }

        void HitNeighbors(CounterByReferance counter, float delay)
        {
            for (int i = 0; i < Neighbors.Count; i++)
            {
                Neighbors[i].OnHitByNeighbor(counter, delay);
            }
        }

        bool CanHitNeighbors()
        {

            // An empty cell can't pass hits on. Any one of the listed object types vetoes
            // spreading, whatever the other objects are.
            if (ObjectsInTile.Count == 0) return false;

            bool returnValue = true;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                    returnValue = false;
            }

            return returnValue;
        }

        public bool CanUseForSpreading()
        {
            if (!IsExist()) return false;

            // Unlike the other checks, an existing cell with no objects qualifies for spreading.
            if (ObjectsInTile.Count == 0) return true;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                    return false;
            }

            return true;
        }

        public bool CanUseForShuffle()
        {
            if (!IsExist()) return false;

            if (ObjectsInTile.Count == 0) return false;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                // One Normal or boost object is enough for the shuffle.
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Normal || ObjectsInTile[i].IsBoost())
                    return true;
            }

            return false;
        }



        public List<Tile> IsMatchThree()
        {
            if (!IsExist()) return null;


            List<Tile> candidates = new List<Tile>() { this };

            PlayObject mainObject = GetMainObject();

            // Only a Normal main object can start a match. Candidates are this tile plus the
            // orthogonal neighbors whose main object has the same SubType.
            if (mainObject == null || mainObject.MainType != PlayObject.PlayObjectType.Normal)
                return null;

            


            for (int i = 0; i < Neighbors.Count; i++)
            {
                PlayObject NeighborObject = Neighbors[i].GetMainObject();
                if (NeighborObject != null && NeighborObject.SubType == mainObject.SubType)
                {
                    candidates.Add(Neighbors[i]);
                }
            }

            // MatchLogic receives this tile as the start, and a non-null result is flattened into
            // its starter followed by its members.
            MatchResult result = MatchLogic.GetMatchThree(new List<Tile>() { this }, candidates);

            if (result == null) return null;

            List<Tile> returnValue = new List<Tile>() { result.starter };
            returnValue.AddRange(result.members);

            return returnValue;

        }


        public bool CanUseForHint()
        {
            if (!IsExist()) return false;

            if (ObjectsInTile.Count == 0) return false;

            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey ||
                    ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                    return false;
            }

            return true;
        }

        public Vector3 GetLocalPositionForPlayObject()
        {
            // Subtracting Vector3.forward lowers z by one, so a tile at z -1 yields -2, the same
            // depth CreatePlayObject uses.
            return transform.localPosition - Vector3.forward;
        }

        public bool IsUnderKey()
        {
            // Only the directly linked cell above is checked, not cells further up the column.
            if (TileAbove != null)
            {
                for (int i = 0; i < TileAbove.ObjectsInTile.Count; i++)
                {
                    if (TileAbove.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey)
                        return true;
                }
            }

            return false;

        }

        public bool IsContainJelly()
        {
            for (int i = 0; i < ObjectsInTile.Count; i++)
            {
                // A TileCollectable object anywhere in the cell counts.
                if (ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable)
                    return true;
            }

            return false;
        }

        public bool IsNextToBox()
        {
            // The box check looks for UnmatchableDestroyFall and the ice check for
            // UnmatchableDestroyStay. Both look only in the four orthogonal neighbors, including
            // non-existing ones.
            for (int i = 0; i < Neighbors.Count; i++)
            {
                for (int j = 0; j < Neighbors[i].ObjectsInTile.Count; j++)
                {
                    if (Neighbors[i].ObjectsInTile[j].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall)
                        return true;
                }
            }

            return false;
        }

        public bool IsNextToIce()
        {
            for (int i = 0; i < Neighbors.Count; i++)
            {
                for (int j = 0; j < Neighbors[i].ObjectsInTile.Count; j++)
                {
                    if (Neighbors[i].ObjectsInTile[j].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay)
                        return true;
                }
            }

            return false;
        }
    }
}
