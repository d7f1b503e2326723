using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlast
{
    /// <summary>
    /// One thing on a board tile: a coloured piece, a rocket, an obstacle, a jelly or a key. It
    /// keeps its tile's list up to date, takes hits and reports its end to the objectives.
    /// </summary>
    public class PlayObject : MonoBehaviour
    {
        /// <summary>
        /// The builder's cell types map onto these in GameHandler (1 Normal, 7 box, 8 ice block, 9
        /// jelly, 10 ice, 11 lock, 12 cloud, 13 key).
        /// </summary>
        public enum PlayObjectType
        {
            Empty,
            Normal,
            Horizontal,
            Vertical,
            FallBlock,
            StayBlock,
            Spreading,
            TileCollectable,
            MissionKey,
            UnmatchableDestroyFall,
            UnmatchableDestroyStay
        }

        /// <summary>
        /// Pieces use 1..MaxColor and keys 7..9, as LevelObjectives casts them from ints.
        /// </summary>
        public enum PlayObjectColor
        {
            Non,
            Red,
            Yellow,
            Green,
            Blue,
            Purple,
            Orange,
            KeyRed,
            KeyYellow,
            KeyGreen,
            ColorEmpty
        }

        public PlayObjectType MainType;
        public PlayObjectColor SubType;
        public bool IsMovedToCenter;
        public SpriteRenderer Renderer;
        public float FlyTime = 0.4f;

        Tile CurrentTile;
        bool Hitted;

        void OnEnable()
        {
            Hitted = false;
            IsMovedToCenter = false;
            SetSprite();
        }

        void SetSprite()
        {
            Renderer.sprite = GetSpriteByMainType(MainType, SubType);
            transform.localScale = Vector3.one * (Board.instance.GetTileSize() / Renderer.sprite.bounds.size.x);
        }

        public static Sprite GetSpriteByMainType(PlayObjectType type, PlayObjectColor color)
        {
            ReferanceHandler r = ReferanceHandler.instance;
            switch (type)
            {
                case PlayObjectType.Normal: return r.Items[(int)color - 1];
                case PlayObjectType.Horizontal: return r.RocketHorzFull;
                case PlayObjectType.Vertical: return r.RocketVertFull;
                case PlayObjectType.FallBlock: return r.Ice;
                case PlayObjectType.StayBlock: return r.Lock;
                case PlayObjectType.Spreading: return r.Cloud;
                case PlayObjectType.TileCollectable: return r.Jelly;
                case PlayObjectType.MissionKey: return r.MissionKey[(int)color - (int)PlayObjectColor.KeyRed];
                case PlayObjectType.UnmatchableDestroyFall: return r.Box;
                case PlayObjectType.UnmatchableDestroyStay: return r.IceBlock;
            }
            return null;
        }

        public void TileChanged(Tile tile)
        {
            if (CurrentTile != null)
            {
                CurrentTile.OnPlayObjectExit(this);
            }
            CurrentTile = tile;
            if (tile != null)
            {
                tile.OnPlayObjectEnter(this);
            }
        }

        public bool CanFallDown()
        {
            return IsMain() && MainType != PlayObjectType.UnmatchableDestroyStay && MainType != PlayObjectType.Spreading || MainType == PlayObjectType.FallBlock;
        }

        /// <summary>
        /// What fills a tile: pieces, rockets, keys and the obstacles that stand in a piece's
        /// place. Ice, locks and jelly lie over or under a piece.
        /// </summary>
        public bool IsMain()
        {
            return MainType == PlayObjectType.Normal || IsBoost() || MainType == PlayObjectType.MissionKey || MainType == PlayObjectType.Spreading
                || MainType == PlayObjectType.UnmatchableDestroyFall || MainType == PlayObjectType.UnmatchableDestroyStay;
        }

        public bool IsBoost()
        {
            return MainType == PlayObjectType.Horizontal || MainType == PlayObjectType.Vertical;
        }

        public bool CanBeHitByNeighbor()
        {
            return MainType == PlayObjectType.FallBlock || MainType == PlayObjectType.StayBlock || MainType == PlayObjectType.Spreading
                || MainType == PlayObjectType.UnmatchableDestroyFall || MainType == PlayObjectType.UnmatchableDestroyStay;
        }

        /// <summary>
        /// A piece of a group that makes a rocket shows the rocket and will fly into the tapped
        /// tile.
        /// </summary>
        public void OnSelect(PlayObjectType creationType)
        {
            SetSprite();
            IsMovedToCenter = creationType != PlayObjectType.Empty;
            if (IsMovedToCenter)
            {
                Renderer.sprite = creationType == PlayObjectType.Horizontal ? ReferanceHandler.instance.RocketHorz : ReferanceHandler.instance.RocketVert;
            }
            transform.localScale *= 1.1f;
        }

        public void OnUnselect()
        {
            IsMovedToCenter = false;
            SetSprite();
        }

        /// <summary>
        /// Empty keeps the type and ColorEmpty the colour. The counter holds the move until the
        /// change is made.
        /// </summary>
        public void ChangeType(PlayObjectType type, CounterByReferance counter, float delay, PlayObjectColor color)
        {
            counter.counter++;
            StartCoroutine(Change(type, counter, delay, color));
        }

        IEnumerator Change(PlayObjectType type, CounterByReferance counter, float delay, PlayObjectColor color)
        {
            yield return new WaitForSeconds(delay);
            MainType = type != PlayObjectType.Empty ? type : MainType;
            SubType = color != PlayObjectColor.ColorEmpty ? color : SubType;
            IsMovedToCenter = false;
            SetSprite();
            // The tile sees the new type (a cloud joins the spreading tiles).
            CurrentTile.OnPlayObjectEnter(this);
            counter.counter--;
        }

        /// <summary>
        /// One hit ends any object; a key only leaves from the bottom of the board. A rocket fires
        /// along its row or column first.
        /// </summary>
        public void ReciveHit(CounterByReferance counter, float delay, List<Tile> affected, bool ignoreEffect)
        {
            if (Hitted || MainType == PlayObjectType.MissionKey && !CurrentTile.IsBottomSpot)
            {
                return;
            }
            Hitted = true;
            counter.counter++;
            StartCoroutine(Hit(counter, delay, affected, ignoreEffect));
        }

        IEnumerator Hit(CounterByReferance counter, float delay, List<Tile> affected, bool ignoreEffect)
        {
            yield return new WaitForSeconds(delay);
            Tile tile = CurrentTile;
            if (IsBoost())
            {
                bool horizontal = MainType == PlayObjectType.Horizontal;
                List<Tile> line = horizontal ? Board.instance.GetRowY(tile.GetY(), 0) : Board.instance.GetRowX(tile.GetX(), 0);
                if (!ignoreEffect)
                {
                    GameObject effect = ReferanceHandler.Get(horizontal ? ReferanceHandler.instance.HorizontalRocketEffect : ReferanceHandler.instance.VerticalRocketEffect);
                    effect.transform.position = transform.position;
                    counter.counter++;
                    effect.GetComponent<RocketEffect>().Counter = counter;
                    effect.SetActive(true);
                }
                for (int i = 0; i < line.Count; i++)
                {
                    float distance = Mathf.Abs(line[i].GetX() - tile.GetX()) + Mathf.Abs(line[i].GetY() - tile.GetY());
                    if (line[i] != tile)
                    {
                        line[i].OnDirectHit(PlayObjectType.Empty, counter, distance * GameHandler.instance.DistanceDelay, line, PlayObjectColor.ColorEmpty, false);
                    }
                }
            }
            TileChanged(null);
            GameHandler.instance.ScoreMade += GameHandler.ScorePerObject;
            Vector3 target = LevelObjectives.instance.OnPlayobjectDestroyed(this);
            if (MainType == PlayObjectType.MissionKey)
            {
                LevelObjectives.instance.OnKeyStatusChange(SubType, true);
            }
            counter.counter--;
            // Flies to its objective on the top panel, or into the tapped tile when it joined a
            // rocket.
            if (IsMovedToCenter)
            {
                target = affected[0].transform.position;
            }
            Vector3 source = transform.position;
            for (float t = 0; t < 1 && target != Vector3.zero && GameHandler.instance.MoveDownSpeed != 0; t += Time.deltaTime / FlyTime)
            {
                transform.position = Vector3.Lerp(source, target, t);
                yield return null;
            }
            gameObject.SetActive(false);
        }
    }
}
