/*
 * Sets a bubble's main type and overlay, keeps GameGrid's shared color tallies in step with the
 * balls present, and handles the ball being hit, force-destroyed or falling. SetTypes has to run
 * first, because it picks the sprite and registers the ball in ColorsCount. A Question ball
 * subscribes to GameHandler.OnMoveMade and changes color after every move. Each removal path
 * (OnHit, ForceDestroy, OnFall) drops the color tally once and unsubscribes a Question ball. OnHit
 * also passes the hit on to neighboring cells, where an Ice ball takes on the color of the ball
 * that was hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class Ball : MonoBehaviour
    {
       /// <summary>
       /// The cell this ball sits in. When it is null, neighbors are not notified and the explosion
       /// is placed at the ball's own position.
       /// </summary>
       public GridBallCell GridCell;
       /// <summary>
       /// Any value other than Non makes neighbors ignore this ball as a hitter in OnNeighborHit,
       /// and Bomb swaps in the bomb explosion effect.
       /// </summary>
       public BoostGui.BoostType boostType;

        public BallType type;
        public BallSubType subType;

        public bool IsCreatedOnStart;

        /// <summary>
        /// True while this ball is counted in ColorsCount, so retyping or removing the ball
        /// decrements its count at most once.
        /// </summary>
        private bool didAddToColorCount;
        // Sprite Renderers
        public SpriteRenderer BallSprite, FrontSprite;

        public enum BallType
        {
            Non = 0,
            Blue = 1,
            Green = 2,
            Yellow = 3,
            Purple = 4,
            Red = 5,
            Pink = 6,
            Block = 7,
            Ice = 8,
            Spike = 9,
        }
        public enum BallSubType
        {
            Non = 0,
            Question = 1,
            Cream = 2,
        }

        // Called when it's created
        public void SetTypes(int mainType , int subType , bool createdToShoot)
        {
            // The renderer is fetched from this GameObject when it isn't assigned, because
            // SetMainType writes to it straight away.
            if(BallSprite == null)
            {
                BallSprite = this.GetComponent<SpriteRenderer>();
            }
            SetMainType(mainType , createdToShoot);
            SetSubType(subType , createdToShoot);
        }

        /// <summary>
        /// Type values 0 to 6 are tallied unless the ball was created to shoot. The old tally is
        /// removed first, so retyping a Blue ball to Red moves one count from key 1 to key 5. This
        /// class only ever increases ColorsCountPermenent.
        /// </summary>
        private void SetMainType(int mainType , bool createdToShoot)
        {
            // ColorsCount Handling
            if(didAddToColorCount)
            {
                GameGrid.instance.ColorsCount[(int)type]--;
                didAddToColorCount = false;
            }
			this.type = (BallType)mainType;
            if((int)type <= 6 && !createdToShoot)
            {
                if(!GameGrid.instance.ColorsCount.ContainsKey((int)type))
                {
                    GameGrid.instance.ColorsCount.Add((int)type , 0);
                }
                GameGrid.instance.ColorsCount[(int)type]++;

                if(!GameGrid.instance.ColorsCountPermenent.ContainsKey((int)type))
                {
                    GameGrid.instance.ColorsCountPermenent.Add((int)type , 0);                    
                }
                GameGrid.instance.ColorsCountPermenent[(int)type]++;

                didAddToColorCount = true;
            }

            // Visual
            if(mainType <= 6)
            {
                // Color values index the Balls array directly, so 0 (Non) uses its first entry.
                BallSprite.sprite = ReferanceHandler.instance.Balls[mainType];
            }
            if(mainType == 7)
            {
                BallSprite.sprite = ReferanceHandler.instance.BallBlock;
            }
            if(mainType == 8)
            {
                BallSprite.sprite = ReferanceHandler.instance.BallIce;
            }
            if(mainType == 9)
            {
                BallSprite.sprite = ReferanceHandler.instance.BallSpike;
            }
        }

        private void SetSubType(int subType , bool createdToShoot)
        {
            this.subType = (BallSubType)subType;

            // The front overlay is shown only for a non-zero sub type.
            FrontSprite.gameObject.SetActive(subType != 0);
            // Visual
            if(subType == 1)
            {
                FrontSprite.sprite = ReferanceHandler.instance.BallQuestion;
                // The handler stays subscribed until the ball is hit, force-destroyed or falls,
                // and each of those removes it.
                GameHandler.instance.OnMoveMade += OnMoveMadeChangeMain;
            }
            if(subType == 2)
            {
                FrontSprite.sprite = ReferanceHandler.instance.BallCream;
            }
        }

        /// <summary>
        /// Moves the main type on to the next color that still has a positive count, in the order
        /// the dictionary enumerates its keys, and wraps around at the end. For actives [1, 3, 5],
        /// type 3 becomes 5 and type 5 becomes 1. A type missing from the list has index -1, so it
        /// takes the first entry.
        /// </summary>
        private void OnMoveMadeChangeMain()
        {
            List<int> actives = new List<int>();
            foreach(var i in GameGrid.instance.ColorsCount.Keys)
            {
                if(GameGrid.instance.ColorsCount[i] > 0)
                {
                    actives.Add(i);
                }
            }

            int index = actives.IndexOf((int)type);

            if(index == actives.Count - 1) // last
            {
                SetMainType(actives[0] , false);
            }
            else // we have next
            {
                SetMainType(actives[index + 1] , false);
            }
        }

        // If it's active , it's useable
        public bool IsUseable()
        {
            return this.gameObject.activeSelf;
        }

        public void ForceDestroy()
        {
            this.gameObject.SetActive(false);
            GameEvents.instance.OnBallDestroyed(this);
            if(didAddToColorCount)
            {
                GameGrid.instance.ColorsCount[(int)type]--;
                didAddToColorCount = false;
            }
            if(subType == BallSubType.Question)
            {
                GameHandler.instance.OnMoveMade -= OnMoveMadeChangeMain;
            }
            OnExplode();
        }

        // When the neighbor of this ball is hit , even thought it will not be destroyed but it could 
        // have some affect on this ball so we do that in here , such as Block , Ice behaviour
        public void OnNeighborHit(Ball neighbor , Ball hitter)
        {
            // has been hit by a bomb boost , so ignore everything and don't do anything
            if(hitter.boostType != BoostGui.BoostType.Non)
            {
                return;
            }
            if(type == BallType.Ice) // Ice
            {
                // The Ice ball takes the type of the ball that was hit, and because createdToShoot
                // is false it is counted in ColorsCount from then on.
                SetMainType((int)neighbor.type , false);
            }
        }

        // When this ball is hit , we should destroy it and do the graphic effect
        public void OnHit(Ball hitter , out bool destroyed)
        {
            // In this code every hit destroys the ball, so callers always get true.
            destroyed = true;
            this.gameObject.SetActive(false);
            
            GameEvents.instance.OnBallDestroyed(this);

            // ColorsCount Handling
            if(didAddToColorCount)
            {
                GameGrid.instance.ColorsCount[(int)type]--;
                didAddToColorCount = false;
            }
            // For Blocks
            if(GridCell != null)
            {
                // Every neighbor cell that holds a ball is told, with this ball as the neighbor
                // and the original hitter passed along.
                for(int i = 0 ; i < GridCell.Neighbors.Count ; ++i)
                {
                    if(GridCell.Neighbors[i] == null)
                        continue;
                    if(GridCell.Neighbors[i].ContainedBall == null)
                        continue;
                    GridCell.Neighbors[i].ContainedBall.OnNeighborHit(this , hitter);
                }
            }

            if(subType == BallSubType.Question)
            {
                GameHandler.instance.OnMoveMade -= OnMoveMadeChangeMain;
            }
            // For Question and stuff
            OnExplode();
        }

        public void OnExplode()
        {
            // With visuals turned off, neither the effect nor the sound plays.
            if(!GameHandler.ShowVisual())
                return;
            GameObject explode = ReferanceHandler.Get(ReferanceHandler.instance.BubbleExplode);
            if(boostType == BoostGui.BoostType.Bomb)
            {
                explode = ReferanceHandler.Get(ReferanceHandler.instance.BombExplode);
            }
            explode.transform.SetParent(GameGrid.instance.BallsParent);
            // Grid balls place the effect at their cell's position under BallsParent, and other
            // balls use their own local position.
            if(GridCell != null)
            {
                explode.transform.localPosition = GridCell.LocalPositionInParent;
            }
            else
            {
                explode.transform.localPosition = this.transform.localPosition;
            }
            explode.SetActive(true);

            Audio.instance.playSound("Pop");
        }

        public void OnFall()
        {
            // The body turns dynamic and gets a small upward push, and the collider is switched
            // off so the falling ball stops colliding. The coroutine deactivates it after two
            // seconds.
            this.GetComponent<Rigidbody2D>().isKinematic = false;
            this.GetComponent<Rigidbody2D>().AddForce(Vector3.up * 0.4f);
            this.GetComponent<CircleCollider2D>().enabled = false;
            GameEvents.instance.OnBallFallDown(this);
            StartCoroutine(DisableBall(2f));

            // ColorsCount Handling
            if(didAddToColorCount)
            {
                GameGrid.instance.ColorsCount[(int)type]--;
                didAddToColorCount = false;
            }

            // If the effects are turned off , because we won't call the OnHitEffect or OnExplode
            // That will disable ourself , in here we should do that
            if(!GameHandler.ShowVisual())
            {
                this.gameObject.SetActive(false);
            }

            if(subType == BallSubType.Question)
            {
                GameHandler.instance.OnMoveMade -= OnMoveMadeChangeMain;
            }
        }

        IEnumerator DisableBall(float time)
        {
            yield return new WaitForSeconds(time);
            this.gameObject.SetActive(false);
        }
    }
}
