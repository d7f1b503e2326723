using UnityEngine;

namespace BubbleShooter
{
	/// <summary>
	/// Opens when the moves run out: more moves for coins (the shop when they are short), or the
	/// level is lost.
	/// </summary>
	public class NoMovesPanel : MenuPanel {

		public const int MoreMovesPrice = 9;
		public const int MoreMovesAmount = 5;

		public static NoMovesPanel instnace;

		void Awake()
		{
			instnace = this;
		}

		public void MoreMovesOnClick()
		{
			if (IsMoving)
				return;
			Audio.instance.playSound("Click");
			if (!TakeCoins(MoreMovesPrice))
				return;
			Hide();
			GameEvents.instance.OnMoreMoves(MoreMovesAmount);
		}

		public void NoThanksOnClick()
		{
			if (IsMoving)
				return;
			Audio.instance.playSound("Click");
			Hide();
			GameEvents.instance.OnDidntGetMoreMoves();
		}
	}
}
