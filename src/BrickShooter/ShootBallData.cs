/*
 * Turns the recorded hit points of a ball's path into evenly spaced path points, 0.25 apart along
 * the polyline. AnalyzeData replaces PathPoints with the result.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrickShooter
{
	public class ShootBallData
	{
		public List<Vector3> HitPoints = new List<Vector3> ();
		public List<Vector3> PathPoints = new List<Vector3> ();

		public ShootBallData ()
		{
		}

		public void AnalyzeData ()
		{
			PathPoints = CreatePathPoints ();
		}

		List<Vector3> CreatePathPoints ()
		{
			List<Vector3> points = new List<Vector3> ();

			float distance = 0.25f;
			// passedDistance carries the length left over at the end of a segment, so spacing
			// continues across corners. Segments of 0.6 and 1.0 give points at 0.25 and 0.5, then
			// 0.15, 0.4 and 0.65 into the second segment, where the third point returns early
			// unless super aim is on. With fewer than two hit points the list is empty.
			float passedDistance = 0f;
			for (int i = 0; i < HitPoints.Count - 1; i++) {
				float currentDistance = Vector3.Distance (HitPoints [i], HitPoints [i + 1]);
				float currentPassedDistance = 0f;
				int count = 0;
				while (currentPassedDistance < currentDistance) {
					Vector3 pos = HitPoints [i] + (HitPoints [i + 1] - HitPoints [i]) * (currentPassedDistance / currentDistance);

					Vector3 point = pos + (HitPoints [i + 1] - HitPoints [i]) * ((distance - passedDistance) / currentDistance);

					if (currentDistance - currentPassedDistance >= distance - passedDistance) {
						currentPassedDistance += distance - passedDistance;
						passedDistance = 0f;
						points.Add (point);

						count++;
						if (!Shooter.instance.IsSuperAim && i >= 1 && count >= 3) {
							return points;
						}
					} else {
						passedDistance += currentDistance - currentPassedDistance;
						break;
					}
				}
			}

			return points;
		}
	}
}
