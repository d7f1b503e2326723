/*
 * Launcher that holds the player's balls, fires them one after another and gathers them back
 * between turns. SetUp scales the launcher to a board cell and creates the first three balls.
 * ShootProjectile orders the balls by StartDamage, highest first, and ShootProjectileC fires them
 * from FirePos with ShootDelay between launches while counting down the ball label. CanShoot is
 * false from a shot until PositionC has drawn every ball back to the launcher; balls gained in
 * that time wait in PendingProjectiles until AllProjectilesReady merges them and repositions.
 * FinishShoot keeps the count and bottom panel hidden until the last launch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrickShooter
{
		public class Shooter : MonoBehaviour
		{
					public static Shooter instance;
					public float ShootDelay;
					public List<BallPathScript> BallPathObjects = new List<BallPathScript>();
					public SpriteRenderer SizeRef;
					public Transform FirePos;
					public Transform BallPathParent;
					public GameObject BallPathPrefab;
					public GameObject ProjectilePrefab;
					public GameObject ProjectilePrefab2;
					public GameObject ProjectilePrefab3;
					public List<Projectile> Projectiles = new List<Projectile> ();
			public List<Projectile> PendingProjectiles = new List<Projectile> ();
					/// <summary>
					/// Balls of the current volley not yet reached by ShootProjectileC.
					/// </summary>
					public List<Projectile> ProjectilesToShootBot = new List<Projectile> ();
					public bool CanShoot;
					public bool FinishShoot;
					public BallsCount ballsCount;
					public MagnetButton magnet;
					public BottomPanel bottomPanel;
					public bool IsSuperAim;

					private void Awake ()
					{
								instance = this;
								this.IsSuperAim = false;
					}

					public void SetUp ()
					{
								// Scales so the SizeRef sprite spans one board cell on each axis;
								// with CellSize 1 and a bounds width of 0.5, the x scale is 2.
								base.transform.localScale = new Vector3 (Board.instance.CellSize / this.SizeRef.bounds.size.x, Board.instance.CellSize / this.SizeRef.bounds.size.y, 0f);
								base.gameObject.SetActive (true);
								this.Position ();
								this.CanShoot = true;
								this.FinishShoot = true;
								for (int i = 0; i < 3; i++) {
										Projectile projectile = UnityEngine.Object.Instantiate<GameObject> (this.ProjectilePrefab).GetComponent<Projectile> ();
										projectile.gameObject.SetActive (true);
										projectile.transform.position = this.FirePos.position;
										this.Projectiles.Add (projectile);
										projectile.SetColorPath ();
								}
					}

			/// <summary>
			/// While CanShoot is false, from a shot until the balls are gathered again, new balls
			/// wait in PendingProjectiles instead of joining the list being fired.
			/// </summary>
			public void OnNewProjectile (Projectile proj) {
				if (CanShoot) {
					Projectiles.Add (proj);
				} else {
					PendingProjectiles.Add (proj);
				}
			}

					private void ShowCount ()
					{
						// Skipped while a volley is still being fired.
						if (!this.FinishShoot) {
								return;
						}
						this.ballsCount.gameObject.SetActive (true);
						// The label sits a quarter cell up and right of the launcher.
						this.ballsCount.transform.position = base.transform.position + new Vector3 (Board.instance.CellSize * 0.25f, Board.instance.CellSize * 0.25f, 0f);
						this.ballsCount.SetText (this.Projectiles.Count.ToString ());
						this.ballsCount.Show ();
						this.magnet.Hide ();
						this.bottomPanel.Show ();
					}

					private void Position ()
					{
								// Centres the launcher on the mean x of the balls' current
								// positions; with no balls, x is 0.
								float meanX = 0f;
								if (this.Projectiles.Count > 0) {
										for (int i = 0; i < this.Projectiles.Count; i++) {
												meanX += this.Projectiles [i].transform.position.x;
										}
										meanX /= (float)this.Projectiles.Count;
								}
								Vector3 bottom = Board.instance.GetBottom ();
								bottom.x = meanX;
								// Places the launcher half a cell above the board's bottom, then
								// PositionC gathers the balls there.
								base.transform.position = bottom + new Vector3 (0f, Board.instance.CellSize * 0.5f, 0f);
								base.StartCoroutine (this.PositionC (base.transform.position));
					}

            public void ShootProjectile(Vector3 direction)
            {
				GameHandler.instance.OnMoveStart();
                this.CanShoot = false;
                // Bubble sort by StartDamage, highest first; passes run from the end and repeat
                // until one makes no swap. Only a strictly greater value swaps, so equal damages
                // keep their order. Example: damages [1,3,2] become [3,1,2], then [3,2,1], and a
                // third pass with no swap ends the loop.
                bool swapped;
                do
                {
                    swapped = false;
                    if (Projectiles.Count > 1)
                    {
                        for (int i = Projectiles.Count - 1; i >= 1; i--)
                        {
                            Projectile projectile = Projectiles[i];
                            Projectile previous = Projectiles[i - 1];
                            if (projectile.StartDamage > previous.StartDamage)
                            {
                                Projectiles[i] = previous;
                                Projectiles[i - 1] = projectile;
                                swapped = true;
                            }
                        }
                    }
                }
                while (swapped);
                base.StartCoroutine(this.ShootProjectileC(direction));
            }

					private IEnumerator<WaitForSeconds> ShootProjectileC (Vector3 direction)
					{
								this.bottomPanel.Hide ();
								this.FinishShoot = false;
						if (this.Projectiles.Count < 3) {
								this.ballsCount.Hide ();
						}
						// Every ball is queued here and each is removed as the loop reaches it, so
						// the list holds those still waiting.
						for (int j = 0; j < this.Projectiles.Count; j++) {
								this.ProjectilesToShootBot.Add (this.Projectiles [j]);
						}
						for (int i = 0; i < this.Projectiles.Count; i++) {
										this.ProjectilesToShootBot.Remove (this.Projectiles [i]);
										// A ball still flying from an earlier shot is skipped.
										if (this.Projectiles [i].inAir) {
												UnityEngine.Debug.Log ("In AIR");
										} else {
												this.Projectiles [i].transform.position = this.FirePos.position;
												this.Projectiles [i].Shoot (direction, i);
												// Shows how many remain after this launch: with five
												// balls, the first launch shows 4.
												this.ballsCount.SetText ((this.Projectiles.Count - (i+1)).ToString ());
												// Hides the label once two balls remain (index Count
												// - 3 launched); with fewer than three balls it was
												// already hidden before the loop.
												if (this.Projectiles.Count >= 2 && i == this.Projectiles.Count - 3) {
														this.ballsCount.Hide ();
												}
												// With the bot active there is no delay, so every
												// ball launches in the same frame.
												if (!Bot.IsActive ()) {
														yield return new WaitForSeconds (this.ShootDelay);
												}
										}
								}
								this.FinishShoot = true;
								this.magnet.Show ();
								yield break;
					}

                    public void AllProjectilesReady()
                    {
						if (PendingProjectiles.Count > 0) {
							for (int i = 0; i < PendingProjectiles.Count; i++) {
								// Contains keeps a ball from being added twice.
								if (!Projectiles.Contains(PendingProjectiles[i])) {
									Projectiles.Add(PendingProjectiles[i]);
								}
							}
							PendingProjectiles.Clear();
						}
						Position();
            		}

					private IEnumerator<WaitForSeconds> PositionC (Vector3 position)
					{
								float startTime = Time.time;
								float t = 0f;
								// The bot skips the animation and places every ball at once.
								if (Bot.IsActive ()) {
										for (int j = 0; j < this.Projectiles.Count; j++) {
												this.Projectiles [j].transform.position = position;
										}
								} else {
										while (t < 1f) {
												// Each frame lerps from the ball's current position
												// rather than a fixed start, with t eased as t
												// squared over 0.3 seconds, so balls close in
												// quickly and arrive exactly when t reaches 1.
												t = (Time.time - startTime) / 0.3f;
												t *= t;
												t = ((t <= 1f) ? t : 1f);
												for (int i = 0; i < this.Projectiles.Count; i++) {
														this.Projectiles [i].transform.position = Vector3.Lerp (this.Projectiles [i].transform.position, position, t);
												}
												yield return null;
										}
								}
								// Shooting is re-enabled only once the balls are gathered.
								this.CanShoot = true;
								this.ShowCount ();
								yield break;
					}

					public void ShowBallPath (ShootBallData data)
					{
								// Each call hides the previous dots and forgets them, then takes a
								// fresh dot from ReferanceHandler for every path point; null data
								// only clears the path.
								for (int i = 0; i < this.BallPathObjects.Count; i++) {
										this.BallPathObjects [i].gameObject.SetActive (false);
								}
								this.BallPathObjects.Clear ();
								if (data == null) {
										return;
								}
								for (int j = 0; j < data.PathPoints.Count; j++) {
										if (this.BallPathObjects.Count <= j) {
												GameObject dot = ReferanceHandler.Get (this.BallPathPrefab);
												dot.SetActive (true);
												dot.transform.SetParent (this.BallPathParent);
												this.BallPathObjects.Add (dot.GetComponent<BallPathScript> ());
										}
										this.BallPathObjects [j].transform.position = data.PathPoints [j];
										this.BallPathObjects [j].SetIndex (j);
								}
					}
		}
}
