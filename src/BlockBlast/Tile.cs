/*
 * Represents one cell of the game board. It places and colours its sprite on a grid, draws border
 * strips along edges with no adjacent tile, and records its orthogonal neighbours and the nearest
 * existing tile above it. Create must store the TileData before Init, and Init reads other tiles
 * through Board.GetTile, so every tile needs its data before any tile runs Init. PlayObjects
 * report entering and leaving through OnPlayObjectEnter and OnPlayObjectExit, which keep
 * ObjectsInTile current and tell GameHandler when the tile becomes occupied or free. Hits arrive
 * through OnDirectHit, which spreads to neighbours via OnHitByNeighbor; two per-move flags,
 * cleared by OnMoveFinish, let each tile take at most one hit of each kind per move.
 */
namespace BlockBlast
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class Tile : MonoBehaviour
    {
        public TileData tileData;
        public SpriteRenderer TileImage;
        public bool IsCreationSpot;
        public bool IsBottomSpot;
        /// <summary>
        /// Nearest existing tile straight above within 12 rows, found across holes; it stays null
        /// when none exists, and in that case IsCreationSpot ends true.
        /// </summary>
        public Tile TileAbove;
        /// <summary>
        /// Objects currently in the cell, kept free of duplicates by OnPlayObjectEnter and
        /// OnPlayObjectExit; the lookups below depend on its order, some returning the first match
        /// and some the last.
        /// </summary>
        public List<PlayObject> ObjectsInTile = new List<PlayObject>();
        /// <summary>
        /// Orthogonal tiles that Board.GetTile returned for this cell; only null is filtered out,
        /// so tiles whose IsExist is false can be included.
        /// </summary>
        public List<Tile> Neighbors = new List<Tile>();
        /// <summary>
        /// Per-move guards set by OnDirectHit and OnHitByNeighbor and cleared by OnMoveFinish, so
        /// any further hits of the same kind within one move are ignored.
        /// </summary>
        private bool TileHittedDirect;
        private bool TileHittedByNeighbor;

        public Tile()
        {
        }

        /// <summary>
        /// Only stores the data; Init must follow, and only after every other tile has its data
        /// too.
        /// </summary>
        public void Create(TileData data)
        {
            this.tileData = data;
        }

        public void Init()
        {
            this.SetGraphics();
            this.SetPosition();
            // Needs the other tiles' data, since it calls IsExist on them.
            this.SetNeighbors();
            this.SetBoarders();
            if (this.IsExist())
            {
                // Every existing tile asks for a main object, even when MainPlayObject is Empty,
                // while the front object below is skipped when it is Empty. This runs after
                // SetPosition because CreatePlayObject copies this tile's local position.
                this.CreatePlayObject(true, this.tileData.MainPlayObject);
            }
            if (this.IsExist() && (this.tileData.FrontPlayObject != PlayObject.PlayObjectType.Empty))
            {
                this.CreatePlayObject(true, this.tileData.FrontPlayObject);
            }
            // Subscribing here lets OnMoveFinish re-arm the hit guards after each finished move.
            GameHandler.instance.OnMoveFinishEvent += new Action(this.OnMoveFinish);
        }

        public void CreatePlayObject(bool disableObjectiveCreation, PlayObject.PlayObjectType playObjectType)
        {
            PlayObject playObjectToCreate = GameHandler.instance.GetPlayObjectToCreate(disableObjectiveCreation, playObjectType);
            // The object takes this tile's x and y, with z set to -2 against the tile's -1.
            playObjectToCreate.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f);
            playObjectToCreate.TileChanged(this);
        }

        private void SetPosition()
        {
            float tileSize = Board.instance.GetTileSize();
            base.transform.SetParent(Board.instance.BoardParent, false);
            // Dividing by the sprite's own bounds makes the rendered cell exactly tileSize wide
            // and high, whatever size the sprite is.
            float scaleX = tileSize / this.TileImage.sprite.bounds.size.x;
            float scaleY = tileSize / this.TileImage.sprite.bounds.size.y;
            base.transform.localScale = new Vector3(scaleX, scaleY, 0f);
            // Positions are measured from the centre of BoardParent. For a board 640 wide with
            // tileSize 80, X = 0 gives -320 + 0 + 40 = -280, the centre of the leftmost cell, and
            // X = 7 gives -320 + 560 + 40 = 280.
            float x = -(Board.instance.BoardParent.sizeDelta.x / 2f) + (tileSize * this.GetX()) + (tileSize * 0.5f);
            float y = -(Board.instance.BoardParent.sizeDelta.y / 2f) + (tileSize * this.GetY()) + (tileSize * 0.5f);
            base.transform.localPosition = new Vector3(x, y, -1f);
        }

        private void SetGraphics()
        {
            // A non-existing cell keeps its GameObject but draws nothing.
            this.TileImage.enabled = this.IsExist();
            // Checkerboard colouring: TileColors[0] when X and Y are both even or both odd,
            // TileColors[1] otherwise. For example, (0,0) and (1,1) share a colour and (1,0) takes
            // the other.
            bool sameParity = ((this.tileData.X % 2) == 0) && ((this.tileData.Y % 2) == 0);
            if (((this.tileData.X % 2) == 1) && ((this.tileData.Y % 2) == 1))
            {
                sameParity = true;
            }
            this.TileImage.color = !sameParity ? ReferanceHandler.instance.TileColors[1] : ReferanceHandler.instance.TileColors[0];
        }

        public void SetGraphicsSS()
        {
            // Same checkerboard as SetGraphics, but the cell indices come from the current local
            // position divided by a fixed 80 instead of from tileData.
            Vector3 localPosition = base.transform.localPosition;
            // The +8 and -4 shift the index by +4, which is even and so leaves the parity, and the
            // colour, unchanged. Flooring gives the cells on either side of zero different
            // indices, where truncation toward zero would give both 0.
            int x = ((Mathf.FloorToInt(localPosition.x / 80f)) + 8) + -4;
            int y = ((Mathf.FloorToInt(localPosition.y / 80f)) + 8) + -4;
            // A position of -280 gives floor(-3.5) = -4 and so index 0, and 280 gives 3 and so
            // index 7. Positions from -320 up to just under 320 give indices 0 to 7, so % 2 yields
            // 0 or 1.
            bool sameParity = ((x % 2) == 0) && ((y % 2) == 0);
            if (((x % 2) == 1) && ((y % 2) == 1))
            {
                sameParity = true;
            }
            this.TileImage.color = !sameParity ? ReferanceHandler.instance.TileColors[1] : ReferanceHandler.instance.TileColors[0];
        }

        private void SetBoarders()
        {
            if (this.IsExist())
            {
                // Only existing tiles get borders. A side gets a strip when Board.GetTile with
                // true returns null for the cell on that side.
                bool boarderLeft = Board.GetTile(this.GetX() - 1, this.GetY(), true) == null;
                bool boarderRight = Board.GetTile(this.GetX() + 1, this.GetY(), true) == null;
                bool boarderUp = Board.GetTile(this.GetX(), this.GetY() + 1, true) == null;
                bool boarderDown = Board.GetTile(this.GetX(), this.GetY() - 1, true) == null;
                // A corner square is added only where both adjoining sides have strips and the
                // diagonal cell is also null, which fills the gap between the two strips at an
                // outer corner.
                bool boarderLeftTop = (boarderLeft && boarderUp) && (Board.GetTile(this.GetX() - 1, this.GetY() + 1, true) == null);
                bool boarderRightTop = (boarderRight && boarderUp) && (Board.GetTile(this.GetX() + 1, this.GetY() + 1, true) == null);
                bool boarderLeftDown = (boarderDown && boarderLeft) && (Board.GetTile(this.GetX() - 1, this.GetY() - 1, true) == null);
                bool boarderRightDown = (boarderDown && boarderRight) && (Board.GetTile(this.GetX() + 1, this.GetY() - 1, true) == null);
                // Sizes are in the tile's local units, since each strip is a child of the tile;
                // the sprite width also serves as the strip length on both axes.
                float sizeX = this.TileImage.sprite.bounds.size.x;
                float boarderWidth = sizeX * 0.07f;
                // The strip is 7% of the sprite width thick and is centred half its thickness
                // beyond the edge, so it sits just outside the tile. With width 1 the thickness is
                // 0.07 and the centre is 0.535, covering 0.5 to 0.57.
                float boarderPos = (sizeX * 0.5f) + (boarderWidth * 0.5f);
                if (boarderLeft)
                {
                    this.CreateBoarder(new Vector3(-boarderPos, 0f, 0f), new Vector2(boarderWidth, sizeX));
                }
                if (boarderRight)
                {
                    this.CreateBoarder(new Vector3(boarderPos, 0f, 0f), new Vector2(boarderWidth, sizeX));
                }
                if (boarderUp)
                {
                    this.CreateBoarder(new Vector3(0f, boarderPos, 0f), new Vector2(sizeX, boarderWidth));
                }
                if (boarderDown)
                {
                    this.CreateBoarder(new Vector3(0f, -boarderPos, 0f), new Vector2(sizeX, boarderWidth));
                }
                if (boarderLeftTop)
                {
                    this.CreateBoarder(new Vector3(-boarderPos, boarderPos, 0f), new Vector2(boarderWidth, boarderWidth));
                }
                if (boarderRightTop)
                {
                    this.CreateBoarder(new Vector3(boarderPos, boarderPos, 0f), new Vector2(boarderWidth, boarderWidth));
                }
                if (boarderLeftDown)
                {
                    this.CreateBoarder(new Vector3(-boarderPos, -boarderPos, 0f), new Vector2(boarderWidth, boarderWidth));
                }
                if (boarderRightDown)
                {
                    this.CreateBoarder(new Vector3(boarderPos, -boarderPos, 0f), new Vector2(boarderWidth, boarderWidth));
                }
            }
        }

        private void CreateBoarder(Vector3 localPosition, Vector2 sizeDelta)
        {
            // The copy of Board.instance.EmptyImage is parented with its local coordinates kept,
            // so localPosition is relative to this tile.
            Transform boarder = UnityEngine.Object.Instantiate<GameObject>(Board.instance.EmptyImage).transform;
            boarder.SetParent(base.transform, false);
            // Dividing by the tile sprite's bounds means sizeDelta is given in that sprite's
            // units.
            float scaleX = sizeDelta.x / this.TileImage.sprite.bounds.size.x;
            float scaleY = sizeDelta.y / this.TileImage.sprite.bounds.size.y;
            boarder.localScale = new Vector3(scaleX, scaleY, 1f);
            boarder.localPosition = localPosition;
            boarder.GetComponent<SpriteRenderer>().color = ReferanceHandler.instance.BoarderColor;
        }

        private void SetNeighbors()
        {
            // Adds the right, left, up and down tiles, in that order, whenever Board.GetTile with
            // false finds one.
            if (Board.GetTile(this.GetX() + 1, this.GetY(), false) != null)
            {
                this.Neighbors.Add(Board.GetTile(this.GetX() + 1, this.GetY(), false));
            }
            if (Board.GetTile(this.GetX() - 1, this.GetY(), false) != null)
            {
                this.Neighbors.Add(Board.GetTile(this.GetX() - 1, this.GetY(), false));
            }
            if (Board.GetTile(this.GetX(), this.GetY() + 1, false) != null)
            {
                this.Neighbors.Add(Board.GetTile(this.GetX(), this.GetY() + 1, false));
            }
            if (Board.GetTile(this.GetX(), this.GetY() - 1, false) != null)
            {
                this.Neighbors.Add(Board.GetTile(this.GetX(), this.GetY() - 1, false));
            }
            int y = this.GetY();
            int x = this.GetX();
            // Scans up to 12 cells above. The first existing tile becomes TileAbove and clears
            // IsCreationSpot, while each missing or non-existing cell passed sets it, so it stays
            // true only if none of the 12 exists. For example, at Y = 2 with row 3 a hole and row
            // 4 present, TileAbove is the row 4 tile and IsCreationSpot ends false.
            for (int i = 1; i < 13; i++)
            {
                Tile tile = Board.GetTile(x, y + i, false);
                if ((tile != null) && tile.IsExist())
                {
                    if (this.TileAbove == null)
                    {
                        this.TileAbove = tile;
                        this.IsCreationSpot = false;
                        break;
                    }
                }
                else if ((tile == null) || !tile.IsExist())
                {
                    this.IsCreationSpot = true;
                }
            }
            // Same scan downward: IsBottomSpot ends true only when none of the 12 cells below
            // holds an existing tile.
            for (int j = 1; j < 13; j++)
            {
                Tile tile = Board.GetTile(x, y - j, false);
                if ((tile != null) && tile.IsExist())
                {
                    this.IsBottomSpot = false;
                    break;
                }
                if ((tile == null) || !tile.IsExist())
                {
                    this.IsBottomSpot = true;
                }
            }
        }

        public int GetX()
        {
            return this.tileData.X;
        }

        public int GetY()
        {
            return this.tileData.Y;
        }

        public bool IsExist()
        {
            return this.tileData.Exist;
        }

        /// <summary>
        /// Returns the last object that CanFallDown, but a StayBlock anywhere in the list makes the
        /// result null, even one that comes after a fallable object. For example, [fallable,
        /// StayBlock] gives null.
        /// </summary>
        public PlayObject GetFallDownObject()
        {
            PlayObject returnValue = null;
            for (int i = 0; i < this.ObjectsInTile.Count; i++)
            {
                if (this.ObjectsInTile[i].CanFallDown())
                {
                    returnValue = this.ObjectsInTile[i];
                }
                if (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock)
                {
                    return null;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the last UnmatchableDestroyStay or Spreading object in the list, or null.
        /// </summary>
        public PlayObject GetUnFallingObject()
        {
            PlayObject returnValue = null;
            for (int i = 0; i < this.ObjectsInTile.Count; i++)
            {
                if ((this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay) || (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading))
                {
                    returnValue = this.ObjectsInTile[i];
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the first object whose IsMain is true; IsFree and the select methods rely on it.
        /// </summary>
        public PlayObject GetMainObject()
        {
            for (int i = 0; i < this.ObjectsInTile.Count; i++)
            {
                if (this.ObjectsInTile[i].IsMain())
                {
                    return this.ObjectsInTile[i];
                }
            }
            return null;
        }

        public PlayObject GetSpreading()
        {
            for (int i = 0; i < this.ObjectsInTile.Count; i++)
            {
                if (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                {
                    return this.ObjectsInTile[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Handler subscribed in Init; it re-arms both hit guards for the next move.
        /// </summary>
        public void OnMoveFinish()
        {
            this.TileHittedDirect = false;
            this.TileHittedByNeighbor = false;
        }

        public void OnPlayObjectEnter(PlayObject playObject)
        {
            // The Contains check keeps a repeated enter from adding the object twice.
            if (!this.ObjectsInTile.Contains(playObject))
            {
                this.ObjectsInTile.Add(playObject);
            }
            // Reports the tile as occupied when it holds a main object or an unfalling object, the
            // opposite of the exit's free test.
            if (!this.IsFree() || (this.GetUnFallingObject() != null))
            {
                GameHandler.instance.OnTileFree(this, false);
            }
            // Registers this tile in GameHandler.SpreadingTiles at most once.
            if ((playObject.MainType == PlayObject.PlayObjectType.Spreading) && !GameHandler.instance.SpreadingTiles.Contains(this))
            {
                GameHandler.instance.SpreadingTiles.Add(this);
            }
        }

        public void OnPlayObjectExit(PlayObject playObject)
        {
            if (this.ObjectsInTile.Contains(playObject))
            {
                this.ObjectsInTile.Remove(playObject);
            }
            // Reports the tile as free only when no main object and no unfalling object remain,
            // the exact negation of the enter test.
            if (this.IsFree() && (this.GetUnFallingObject() == null))
            {
                GameHandler.instance.OnTileFree(this, true);
            }
            // Any Spreading object leaving sets GameHandler.HitSpreading and removes this tile
            // from SpreadingTiles, even if another Spreading object is still in the tile.
            if (playObject.MainType == PlayObject.PlayObjectType.Spreading)
            {
                GameHandler.instance.HitSpreading = true;
                if (GameHandler.instance.SpreadingTiles.Contains(this))
                {
                    GameHandler.instance.SpreadingTiles.Remove(this);
                }
            }
        }

        public bool IsFree()
        {
            return (this.GetMainObject() == null);
        }

        /// <summary>
        /// Blocked when any object is a StayBlock or FallBlock.
        /// </summary>
        public bool IsBlocked()
        {
            for (int i = 0; i < this.ObjectsInTile.Count; i++)
            {
                if ((this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock) || (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method and OnUnSelect forward to the main object and need one to exist: with none,
        /// GetMainObject returns null and the call throws a NullReferenceException.
        /// </summary>
        public void OnSelect(PlayObject.PlayObjectType creationType)
        {
            this.GetMainObject().OnSelect(creationType);
        }

        public void OnUnSelect()
        {
            this.GetMainObject().OnUnselect();
        }

        public void OnDirectHit(PlayObject.PlayObjectType creationType, CounterByReferance counter, float delay, List<Tile> affectedTiles, PlayObject.PlayObjectColor changeToColor, bool ignoreEffect)
        {
            // Ignored after the first direct hit in a move.
            if (!this.TileHittedDirect)
            {
                // First hits this tile's neighbour-hittable objects, through the same
                // once-per-move guard that neighbours use.
                this.OnHitByNeighbor(counter, delay);
                // CanHitNeighbors is judged on the objects present before this tile's own hit
                // runs; neighbours are hit with the delay increased by GameHandler.DistanceDelay.
                if (this.CanHitNeighbors())
                {
                    this.HitNeighbors(counter, delay + GameHandler.instance.DistanceDelay);
                }
                this.TileHittedDirect = true;
                // Walks from the end so that, if a hit removes an object from ObjectsInTile, the
                // indices still to be visited stay valid.
                for (int i = this.ObjectsInTile.Count - 1; i >= 0; i--)
                {
                    // A Normal object changes type when a creation type or a colour is given.
                    // Every other case, including a Normal object with neither, takes a regular
                    // hit, whose effect is ignored when ignoreEffect is set or the object
                    // IsMovedToCenter.
                    if (((creationType != PlayObject.PlayObjectType.Empty) && (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Normal)) || ((this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Normal) && (changeToColor != PlayObject.PlayObjectColor.ColorEmpty)))
                    {
                        this.ObjectsInTile[i].ChangeType(creationType, counter, delay, changeToColor);
                    }
                    else
                    {
                        this.ObjectsInTile[i].ReciveHit(counter, delay, affectedTiles, ignoreEffect || this.ObjectsInTile[i].IsMovedToCenter);
                    }
                }
            }
        }

        public void OnHitByNeighbor(CounterByReferance counter, float delay)
        {
            if (!this.TileHittedByNeighbor)
            {
                // The flag is set before the loop so the tile takes only one neighbour hit per
                // move.
                this.TileHittedByNeighbor = true;
                for (int i = this.ObjectsInTile.Count - 1; i >= 0; i--)
                {
                    if (this.ObjectsInTile[i].CanBeHitByNeighbor())
                    {
                        // Each hit reports only this tile as affected.
                        this.ObjectsInTile[i].ReciveHit(counter, delay, new List<Tile> { this }, false);
                    }
                }
            }
        }

        private void HitNeighbors(CounterByReferance counter, float delay)
        {
            for (int i = 0; i < this.Neighbors.Count; i++)
            {
                this.Neighbors[i].OnHitByNeighbor(counter, delay);
            }
        }

        /// <summary>
        /// False for an empty tile, and false when any object is UnmatchableDestroyFall,
        /// UnmatchableDestroyStay, TileCollectable, MissionKey or Spreading; otherwise true.
        /// </summary>
        private bool CanHitNeighbors()
        {
            if (this.ObjectsInTile.Count == 0)
            {
                return false;
            }
            bool returnValue = true;
            for (int i = 0; i < this.ObjectsInTile.Count; i++)
            {
                if ((((this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall) || (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay)) || ((this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable) || (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey))) || (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading))
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// True for an existing tile that is empty or holds none of the types checked below; false
        /// for a non-existing tile.
        /// </summary>
        public bool CanUseForSpreading()
        {
            if (!this.IsExist())
            {
                return false;
            }
            if (this.ObjectsInTile.Count == 0)
            {
                return true;
            }
            for (int i = 0; i < this.ObjectsInTile.Count; i++)
            {
                if ((this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall) || (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay))
                {
                    return false;
                }
                if (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable)
                {
                    return false;
                }
                if (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.FallBlock)
                {
                    return false;
                }
                if (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.StayBlock)
                {
                    return false;
                }
                if (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey)
                {
                    return false;
                }
                if (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Spreading)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only for an existing tile with at least one Normal or boost object.
        /// </summary>
        public bool CanUseForShuffle()
        {
            if (!this.IsExist())
            {
                return false;
            }
            if (this.ObjectsInTile.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < this.ObjectsInTile.Count; i++)
            {
                if (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.Normal)
                {
                    return true;
                }
                if (this.ObjectsInTile[i].IsBoost())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for a MissionKey in TileAbove, which can lie across holes; false when there is no
        /// TileAbove.
        /// </summary>
        public bool IsUnderKey()
        {
            if (this.TileAbove != null)
            {
                for (int i = 0; i < this.TileAbove.ObjectsInTile.Count; i++)
                {
                    if (this.TileAbove.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.MissionKey)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when any object is a TileCollectable.
        /// </summary>
        public bool IsContainJelly()
        {
            for (int i = 0; i < this.ObjectsInTile.Count; i++)
            {
                if (this.ObjectsInTile[i].MainType == PlayObject.PlayObjectType.TileCollectable)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks every neighbour, including non-existing ones, for an UnmatchableDestroyFall
        /// object.
        /// </summary>
        public bool IsNextToBox()
        {
            for (int i = 0; i < this.Neighbors.Count; i++)
            {
                for (int j = 0; j < this.Neighbors[i].ObjectsInTile.Count; j++)
                {
                    if (this.Neighbors[i].ObjectsInTile[j].MainType == PlayObject.PlayObjectType.UnmatchableDestroyFall)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same neighbour check, for UnmatchableDestroyStay.
        /// </summary>
        public bool IsNextToIce()
        {
            for (int i = 0; i < this.Neighbors.Count; i++)
            {
                for (int j = 0; j < this.Neighbors[i].ObjectsInTile.Count; j++)
                {
                    if (this.Neighbors[i].ObjectsInTile[j].MainType == PlayObject.PlayObjectType.UnmatchableDestroyStay)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
