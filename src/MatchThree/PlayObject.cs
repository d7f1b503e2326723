using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThree
{
    /// <summary>
    /// One thing on a tile: a coloured piece, a special, a key, or an obstacle. The main one fills
    /// the tile; ice, locks and jelly lie on top of it. A hit takes effect on the board at once and
    /// shows after its delay, while the shared counter counts it as running.
    /// </summary>
    public class PlayObject : MonoBehaviour
    {
        public enum PlayObjectType
        {
            // The builder's cell numbers, which GameHandler maps to the play types below.
            None = 0,
            Static = 1,
            Box = 7,
            IceBlock = 8,
            DoubleLayer = 9,
            FrozenBubble = 10,
            Lock = 11,
            Cloud = 12,
            Money = 13,

            Empty,
            Normal,
            Horizontal,
            Vertical,
            Bomb,
            MissionKey,
            Spreading,
            StayBlock,
            FallBlock,
            TileCollectable,
            UnmatchableDestroyFall,
            UnmatchableDestroyStay
        }

        /// <summary>
        /// Piece colours 1 to 6 (ReferanceHandler.Items), then the key colours (MissionKey).
        /// </summary>
        public enum PlayObjectColor { None, Red, Yellow, Green, Blue, Purple, Orange, Key1, Key2, Key3 }

        public PlayObjectType MainType;
        public PlayObjectColor SubType;
        public bool IsMovedToCenter;
        public SpriteRenderer Renderer;

        Tile tile;

        void Update()
        {
            // Glides to its tile, or jumps there when MoveDownSpeed is 0.
            if (tile == null)
                return;
            Vector3 target = tile.GetLocalPositionForPlayObject();
            float speed = GameHandler.instance.MoveDownSpeed;
            transform.localPosition = speed > 0 ? Vector3.MoveTowards(transform.localPosition, target, speed * Time.deltaTime) : target;
        }

        public bool IsMain()
        {
            return MainType != PlayObjectType.StayBlock && MainType != PlayObjectType.FallBlock && MainType != PlayObjectType.TileCollectable && MainType != PlayObjectType.Empty;
        }

        public bool IsBoost()
        {
            return MainType == PlayObjectType.Horizontal || MainType == PlayObjectType.Vertical || MainType == PlayObjectType.Bomb;
        }

        public bool CanFallDown()
        {
            return MainType == PlayObjectType.Normal || IsBoost() || MainType == PlayObjectType.MissionKey ||
                   MainType == PlayObjectType.UnmatchableDestroyFall || MainType == PlayObjectType.FallBlock;
        }

        public bool CanBeHitByNeighbor()
        {
            return MainType == PlayObjectType.UnmatchableDestroyFall || MainType == PlayObjectType.UnmatchableDestroyStay ||
                   MainType == PlayObjectType.Spreading || MainType == PlayObjectType.StayBlock || MainType == PlayObjectType.FallBlock;
        }

        /// <summary>
        /// Every kind goes with one hit but a key, which only leaves at the bottom. A special fires
        /// on the tiles it covers first, unless told to ignore its effect.
        /// </summary>
        public void ReciveHit(CounterByReferance counter, float delay, bool ignoreEffect, List<Tile> effectTiles)
        {
            if (MainType == PlayObjectType.MissionKey)
                return;
            if (IsBoost() && !ignoreEffect)
                Fire(counter, delay, effectTiles);
            Remove(counter, delay);
        }

        /// <summary>
        /// Takes the object off the board and counts it for the objectives and the score; it
        /// disappears after the delay.
        /// </summary>
        public void Remove(CounterByReferance counter, float delay)
        {
            LevelObjectives.instance.OnPlayobjectDestroyed(this);
            GameHandler.instance.ScoreMade += 10;
            TileChanged(null);
            Later(counter, delay, () => gameObject.SetActive(false));
        }

        /// <summary>
        /// Color None keeps the colour it has, so a piece that becomes a special keeps its colour.
        /// </summary>
        public void ChangeType(PlayObjectType type, CounterByReferance counter, float delay, PlayObjectColor color)
        {
            MainType = type;
            if (color != PlayObjectColor.None)
                SubType = color;
            Later(counter, delay, SetSprite);
        }

        void Fire(CounterByReferance counter, float delay, List<Tile> effectTiles)
        {
            List<Tile> tiles;
            if (MainType == PlayObjectType.Bomb)
                tiles = Board.instance.GetAroundTiles(tile, 1);
            else
            {
                tiles = MainType == PlayObjectType.Horizontal ? Board.instance.GetRowY(tile.GetY(), 0) : Board.instance.GetRowX(tile.GetX(), 0);
                GameObject effect = ReferanceHandler.Get(MainType == PlayObjectType.Horizontal ? ReferanceHandler.instance.HorizontalRocketEffect : ReferanceHandler.instance.VerticalRocketEffect);
                effect.transform.position = transform.position;
                counter.counter++;
                effect.GetComponent<RocketEffect>().Counter = counter;
                effect.SetActive(true);
            }

            effectTiles.Add(tile);
            foreach (Tile target in tiles)
            {
                if (effectTiles.Contains(target))
                    continue;
                effectTiles.Add(target);
                // Farther tiles are hit later, one DistanceDelay for each tile of distance.
                int distance = Mathf.Abs(target.GetX() - tile.GetX()) + Mathf.Abs(target.GetY() - tile.GetY());
                target.OnDirectHit(counter, delay + distance * GameHandler.instance.DistanceDelay, false, effectTiles, false);
            }
        }

        public void OnSelect()
        {
            Renderer.color = Renderer.color * 0.7f;
        }

        public void OnUnselect()
        {
            SetSprite();
        }

        /// <summary>
        /// Leaves the tile it was on and enters the new one (none when it goes off the board).
        /// </summary>
        public void TileChanged(Tile newTile)
        {
            if (tile != null)
                tile.OnPlayObjectExit(this);
            tile = newTile;
            if (tile != null)
                tile.OnPlayObjectEnter(this);
        }

        public void SetSprite()
        {
            Renderer.sprite = GetSpriteByMainType(MainType, SubType);
            // A special shows the colour it matches with.
            Renderer.color = IsBoost() && SubType != PlayObjectColor.None ? ReferanceHandler.instance.TextColor[(int)SubType - 1] : Color.white;
        }

        public static Sprite GetSpriteByMainType(PlayObjectType type, PlayObjectColor color)
        {
            ReferanceHandler r = ReferanceHandler.instance;
            switch (type)
            {
                case PlayObjectType.Normal: return r.Items[(int)color - 1];
                case PlayObjectType.Horizontal: return r.RocketHorz;
                case PlayObjectType.Vertical: return r.RocketVert;
                case PlayObjectType.Bomb: return r.Bomb;
                case PlayObjectType.MissionKey: return r.MissionKey[color - PlayObjectColor.Key1];
                case PlayObjectType.Spreading: return r.Cloud;
                case PlayObjectType.StayBlock: return r.Ice;
                case PlayObjectType.FallBlock: return r.Lock;
                case PlayObjectType.TileCollectable: return r.Jelly;
                case PlayObjectType.UnmatchableDestroyFall: return r.Box;
                case PlayObjectType.UnmatchableDestroyStay: return r.IceBlock;
            }
            return r.WhiteSquare;
        }

        void Later(CounterByReferance counter, float delay, Action action)
        {
            counter.counter++;
            GameHandler.instance.StartCoroutine(After(counter, delay, action));
        }

        IEnumerator After(CounterByReferance counter, float delay, Action action)
        {
            if (delay > 0)
                yield return new WaitForSeconds(delay);
            action();
            counter.counter--;
        }
    }
}
