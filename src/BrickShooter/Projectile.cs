/*
 * Moves a ball along a chain of straight segments worked out by raycasts. Shoot resets the
 * per-shot state and calls Recalc, which finds the next surface, stores the segment in Points and
 * starts MoveC. When MoveC reaches a segment's end it calls Recalc again from the hit point, so
 * the ball keeps bouncing until it reaches a stopping surface or falls. movementIndex is a
 * generation counter shared by the movement routines: each new path, stop or fall bumps it, and a
 * running MoveC whose captured index no longer matches quits. Board changes re-run Recalc
 * mid-flight, and GameHandler is told when the ball launches, stops, falls and reaches the bottom.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickShooter
{
		public class Projectile : MonoBehaviour
		{
					public const float Z = -1f;
					public float StartSpeed;
					public int StartDamage;
					public Sprite[] balls;
					private SpriteRenderer sprite;
					private TrailRenderer trail;
					public Material TrailMaterial;
					private int damage;
					private float speed;
					/// <summary>
					/// Direction of the segment in flight, kept so a board change can re-aim the
					/// ball from where it is now.
					/// </summary>
					private Vector3 lastDirection;
					/// <summary>
					/// Reflected direction used for the next segment once the current one ends.
					/// </summary>
					private Vector3 nextDirection;
					private int movementIndex;
					public LayerMask mask;
					/// <summary>
					/// Collider the ball is leaving or heading into, skipped by the next raycast so
					/// the ball does not re-hit the surface it starts on; lastIgnoreCollider keeps
					/// the one before it.
					/// </summary>
					private Collider2D ignoreCollider;
					private Collider2D lastIgnoreCollider;
					private Block NextBlockToHit;
					public bool inAir;
					private bool stop;
					private bool falldown;
					public List<Vector3> Points = new List<Vector3>();
					/// <summary>
					/// Counts near-horizontal bounces; see Recalc.
					/// </summary>
					private int changeDirectionCount;

					private void Awake ()
					{
								this.sprite = base.GetComponent<SpriteRenderer> ();
								this.trail = base.GetComponent<TrailRenderer> ();
					}

					private void OnEnable ()
					{
								Board.instance.OnBoardChange += new System.Action (this.OnBlocksChange);
					}

					private void OnDisable ()
					{
								Board.instance.OnBoardChange -= new System.Action (this.OnBlocksChange);
					}

					/// <summary>
					/// Re-aims from the current position when the board changes in flight. Recalc
					/// has already set ignoreCollider to the target ahead, which may have moved or
					/// gone, so the previous one is restored first: the surface just left stays
					/// ignored and the old target can be found again.
					/// </summary>
					private void OnBlocksChange ()
					{
								if (this.stop || !this.inAir || this.falldown) {
										return;
								}
								this.ignoreCollider = this.lastIgnoreCollider;
								this.Recalc (base.transform.position, this.lastDirection);
					}

					public void SetColorPath ()
					{
								// Samples the texel at the centre of the sprite's rect and tints a
								// fresh copy of the trail material with it; GetPixel needs a
								// readable texture.
								int x = (int)this.sprite.sprite.rect.center.x;
								int y = (int)this.sprite.sprite.rect.center.y;
								Color pixel = this.sprite.sprite.texture.GetPixel (x, y);
								this.trail.material = new Material (this.TrailMaterial);
								this.trail.material.color = pixel;
								this.trail.sortingOrder = 2;
					}

					public void Shoot (Vector3 direction, int index)
					{
								this.changeDirectionCount = 0;
								GameHandler.instance.OnProjectileInAir (this);
								this.damage = this.StartDamage;
								this.speed = this.StartSpeed;
								this.stop = false;
								this.falldown = false;
								this.inAir = true;
								// With nothing ignored, the first raycast from the fire point may
								// hit any collider in the mask.
								this.ignoreCollider = null;
								this.Recalc (base.transform.position, direction);
					}

					public void SetSprite (int index)
					{
								// The index wraps, so index 7 with three sprites picks balls[1].
								this.sprite.sprite = this.balls [index % this.balls.Length];
								this.SetColorPath ();
					}

					public void Recalc (Vector3 source, Vector3 direction)
					{
								// Bumping the generation ends any MoveC still running the old
								// path.
								this.movementIndex++;
								this.Points.Clear ();
								this.NextBlockToHit = null;
								RaycastHit2D[] hits = Physics2D.RaycastAll (source, direction, 100f, this.mask);
								for (int i = 0; i < hits.Length; i++) {
										RaycastHit2D hit = hits [i];
										// Takes the first hit in the array that is not the ignored
										// collider and stops looking after it. With no such hit,
										// Points stays empty and the new MoveC ends at once,
										// leaving the ball where it is.
										if (!(hit.collider == this.ignoreCollider)) {
												this.lastIgnoreCollider = this.ignoreCollider;
												this.ignoreCollider = hit.collider;
												if (!(hit.collider == null)) {
														this.lastDirection = direction;
														this.nextDirection = Vector3.Reflect (direction, hit.normal);
														// A nearly flat bounce (|y| under 0.017) can leave
														// the ball sliding side to side. On the sixth such
														// bounce (count above 5), y is forced to -0.02 so
														// the ball drifts downward, and the count starts
														// again; steeper bounces in between do not reset it.
														if (Mathf.Abs (this.nextDirection.y) < 0.017f) {
																this.changeDirectionCount++;
																if (this.changeDirectionCount > 5) {
																		this.nextDirection.y = -0.02f;
																		this.changeDirectionCount = 0;
																}
														}
														// Points holds pairs, start then end, one pair per
														// segment.
														this.Points.Add (source);
														this.Points.Add (hit.point);
														// A layer 15 hit carries the Block to damage on
														// arrival; a layer 11 hit marks the segment as the
														// last one.
														if (hit.collider.gameObject.layer == 15) {
																this.NextBlockToHit = hit.collider.gameObject.GetComponent<Block> ();
														} else {
																if (hit.collider.gameObject.layer == 11) {
																		this.stop = true;
																}
														}
												}
												break;
										}
								}
								// Each Recalc starts its own MoveC tagged with the new generation.
								base.StartCoroutine (this.MoveC (this.movementIndex));
					}

					private IEnumerator<WaitForFixedUpdate> MoveC (int index)
					{
								// Consumes Points two at a time and lerps the ball over each
								// segment at the current speed.
								while (this.Points.Count > 1 && this.movementIndex == index) {
										Vector3 from = this.Points [0];
										Vector3 to = this.Points [1];
										from.z = Z;
										to.z = Z;
										this.Points.RemoveRange (0, 2);
										// 5 units at StartSpeed 10 take 0.5 s.
										float duration = Vector3.Distance (from, to) / this.speed;
										float t = 0f;
										if (Bot.IsActive ()) {
												t = 1f;
												yield return new WaitForFixedUpdate ();
										} else {
												float startTime = Time.time;
												while (t < 1f && this.movementIndex == index) {
														t = (Time.time - startTime) / duration;
														t = ((t <= 1f) ? t : 1f);
														// A zero-length segment cannot be timed, so the ball
														// drops instead.
														if (Vector3.Distance (from, to) < Mathf.Epsilon) {
																Debug.Log ("MoveC " + Vector3.Distance (from, to) + " " + duration);
																this.FallDown ();
																yield break;
														}
														base.transform.position = Vector3.Lerp (from, to, t);
														// The last frame, with t at 1, falls through to the
														// arrival step without waiting.
														if (t != 1f) {
																yield return null;
														}
												}
										}
										if (t >= 1f && this.movementIndex == index) {
												// The bot's ball jumps to the segment's end here, so a ball stopped on the
												// way stays where it was.
												base.transform.position = to;
												Audio.instance.playSound ("BrickShooter-BallHit");
												// Copied first because Recalc below clears and
												// replaces NextBlockToHit.
												Block nextBlockToHit = this.NextBlockToHit;
												if (this.stop) {
														if (this.inAir) {
																this.inAir = false;
																GameHandler.instance.OnProjectileHitBottom (this);
														}
												} else {
														// Starts the next segment's routine; this loop then
														// fails its index check and ends after the hit
														// below.
														this.Recalc (to, this.nextDirection);
												}
												// The block takes its damage only after the next
												// path has been set.
												if (nextBlockToHit != null) {
														nextBlockToHit.OnHit (this.damage, this);
												}
										}
								}
					}

					/// <summary>
					/// Bumping the index halts MoveC mid-segment without firing any arrival logic;
					/// stop keeps a board change from sending the held ball on until it falls.
					/// </summary>
					public void StopProjectile ()
					{
								this.movementIndex++;
								this.stop = true;
								GameHandler.instance.OnProjectileWaitToFall (this);
					}

					public void FallDown ()
					{
								// The falldown flag stops board changes from re-aiming the ball
								// while it drops.
								this.falldown = true;
								base.StartCoroutine (this.FallDownC ());
								GameHandler.instance.OnProjectileFall (this);
					}

					private IEnumerator<WaitForFixedUpdate> FallDownC ()
					{
								this.movementIndex++;
								// Drops straight down to the bottom spot's height at the ball's
								// current x.
								Vector3 position = base.transform.position;
								Vector3 end = Board.instance.BottomSpot.position;
								end.z = Z;
								end.x = position.x;
								this.Points.Clear ();
								this.speed = this.StartSpeed;
								float duration = Vector3.Distance (position, end) / this.speed;
								float startTime = Time.time;
								float t = 0f;
								if (Bot.IsActive ()) {
										t = 1f;
										base.transform.position = end;
										yield return new WaitForFixedUpdate ();
								}
								while (t < 1f) {
										t = (Time.time - startTime) / duration;
										// Squaring t makes the drop start slow and speed up, like
										// falling.
										t *= t;
										t = ((t <= 1f) ? t : 1f);
										// A zero-length drop ends here, before the bottom notice
										// below.
										if (Vector3.Distance (position, end) < Mathf.Epsilon) {
												Debug.Log ("FallDownC " + Vector3.Distance (position, end) + " " + duration);
												yield break;
										}
										base.transform.position = Vector3.Lerp (position, end, t);
										if (t != 1f) {
                        yield return null;
										}
								}
								// inAir lets the bottom be reported once per shot, whichever
								// routine gets there first.
								if (this.inAir) {
										this.inAir = false;
										GameHandler.instance.OnProjectileHitBottom (this);
								}
                yield break;
						}
		}
}
