using System.Collections;
using System.Linq;
using UnityEngine;

namespace BubbleShooter
{
	/// <summary>
	/// Plays a level by itself when GameHandler.BotTest is set: each time a ball is ready it
	/// shoots at a ball of the same colour, or at any ball, through InputHandler.ShootBall.
	/// </summary>
	public class BotHandler : MonoBehaviour {

		public static BotHandler instance;
		public GameObject BackToEditorButton;
		public string EditorScene = "BubbleShooterBuilder";

		void Awake()
		{
			instance = this;
		}

		public void Create()
		{
			StartCoroutine(Play());
		}

		IEnumerator Play()
		{
			while (!GameEvents.instance.IsGameOver)
			{
				if (GridMovement.instance.BallsReady && !InputHandler.instance.BallShooted && PanelController.instance.CurrentlyIn == null && !PlayerHandler.instance.IsSwitchingBall && PlayerHandler.instance.ShootingBall != null)
				{
					InputHandler.instance.ShootBall(PickTarget());
				}
				yield return null;
			}
			Debug.Log("BOT level " + GameHandler.CurrentLevel + (GameEvents.instance.DidWin ? " won" : " lost") + " score " + GameEvents.instance.Score + " moves " + GameEvents.instance.MovesPlayed);
		}

		Vector3 PickTarget()
		{
			var balls = FindObjectsOfType<Ball>().Where(b => b.GridCell != null && b.GridCell.ContainedBall == b).ToList();
			var same = balls.Where(b => b.type == PlayerHandler.instance.ShootingBall.type).ToList();
			var from = same.Count > 0 ? same : balls;
			if (from.Count == 0)
				return PlayerHandler.instance.ShootingBallPos.position + Vector3.up * 10;
			return from[Random.Range(0, from.Count)].transform.position;
		}

		public void BackToEditorOnClick()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(EditorScene);
		}
	}
}
