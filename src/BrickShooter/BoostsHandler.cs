/*
 * Manages three boosts whose counts persist in PlayerPrefs, and drives their buttons and effects.
 * A click opens the buy panel when the count is zero; otherwise it selects the boost. SuperBall
 * and SuperAim act and clear the selection at once, while Bomb stays selected until BombBoost gets
 * a target position. Each effect spends one count, and SyncUi redraws each button's plus icon,
 * count and check mark.
 */
using UnityEngine;
using System.Collections;
using BrickShooter;
using UnityEngine.UI;
using BlockBlast;

namespace BrickShooter {

public class BoostsHandler : MonoBehaviour {

	public static BoostsHandler instance;

	public enum BoostType
	{
		non = 0,
		SuperBall = 1,
		Bomb = 2,
		SuperAim = 3,
		
	}

	public GameObject AimParent;
	public GameObject BombParent;
	public GameObject Ball3Parent;

	public BoostType SelectedBoost;

	// Use this for initialization
	void Awake () {
		instance = this;
	}

	/// <summary>
	/// The key is the enum name plus "bs"; an unset key reads as 0, which shows the buy option.
	/// </summary>
	public static string GetBoostKey(BoostType type)
	{
		return type.ToString () + "bs";
	}

	public static int GetBoostCount(BoostType type)
	{
		return PlayerPrefs.GetInt (GetBoostKey (type));
	}
	public static void SetBoostCount(BoostType type,int count)
	{
		PlayerPrefs.SetInt (GetBoostKey (type),count);
	}

	public void SyncUi()
	{

		SyncUiType (BoostType.SuperAim );
		SyncUiType (BoostType.SuperBall);
		SyncUiType (BoostType.Bomb);

	}

	GameObject GetBoostParent(BoostType type)
	{
		switch (type)
		{

		case BoostType.SuperAim:
			return AimParent;
		case BoostType.Bomb:
			return BombParent;
		case BoostType.SuperBall:
			return Ball3Parent;
		}
		return null;
	}

	/// <summary>
	/// SuperAim shows as selected while the shooter's super aim is on, even after SelectedBoost is
	/// cleared.
	/// </summary>
	void SyncUiType(BoostType type)
	{
		GameObject p = GetBoostParent (type);
		bool isSelected = SelectedBoost == type;

		if (Shooter.instance.IsSuperAim && type==BoostType.SuperAim)
		{
			isSelected = true;
		}

		p.transform.Find ("Image - Plus").gameObject.SetActive (GetBoostCount (type) == 0 && !isSelected);
		p.transform.Find ("Text - ObjectiveCount").gameObject.SetActive (GetBoostCount (type) > 0 && !isSelected);
		p.transform.Find ("Text - ObjectiveCount").GetComponent<Text> ().text = GetBoostCount (type) +"";
		p.transform.Find ("Image - V").gameObject.SetActive (isSelected);

	}

	/// <summary>
	/// index is cast straight to BoostType, so button indices follow the enum values 1 to 3.
	/// </summary>
	public void BoostOnClick(int index)
	{
		if (!Shooter.instance.CanShoot || PanelController.instance.CurrentlyIn != null)
		{
			return;
		}
		Audio.instance.playSound ("Click");


        BoostType type = (BoostType)index;
		int count = GetBoostCount (type);
		if (count <= 0)
		{
			// Adds 3 to the count captured at click time, which is 0 or less here.
			System.Action a = delegate() {
				int newCount = count;
				newCount += 3;
				SetBoostCount (type, newCount);
				SelectedBoost = BoostType.non;
				SyncUi ();
			};

			Sprite s = GetBoostParent (type).GetComponent<Image> ().sprite;
			BuyBoostPanel.instance.SetUp (s, type.ToString (), 9, a);
		}
		else
		{
			SelectedBoost = type;
			if (SelectedBoost == BoostType.SuperBall)
			{
				BallBoost ();
			}
			else if (SelectedBoost == BoostType.SuperAim)
			{
				AimBoost ();
			}

			SyncUi ();
		}
	}

	/// <summary>
	/// Spends nothing if super aim is already on.
	/// </summary>
	void AimBoost()
	{
		if (!Shooter.instance.IsSuperAim)
		{
			Shooter.instance.IsSuperAim = true;
			SetBoostCount (BoostType.SuperAim, GetBoostCount (BoostType.SuperAim)-1);
			SelectedBoost = BoostType.non;
		}
	}

    /// <summary>
    /// Launches an extra projectile one cell above the fire point and registers it with the shooter
    /// and GameHandler as in flight.
    /// </summary>
    void BallBoost()
	{
		SetBoostCount (BoostType.SuperBall, GetBoostCount(BoostType.SuperBall)-1);
		SelectedBoost = BoostType.non;

		Vector3 pos = Shooter.instance.FirePos.position+new Vector3(0,Board.instance.CellSize,0);
		Projectile p = Instantiate(Shooter.instance.ProjectilePrefab3).GetComponent<Projectile>();

		p.gameObject.SetActive(true);
		p.transform.position=pos;
		Shooter.instance.Projectiles.Add(p);
		GameHandler.instance.OnProjectileInAir(p);
		p.inAir=true;
		p.FallDown();
		p.SetColorPath();
        
		
	}

	public void BombBoost(Vector3 position)
	{
		SetBoostCount (BoostType.Bomb, GetBoostCount(BoostType.Bomb)-1);
		SelectedBoost = BoostType.non;
		SyncUi ();

		StartCoroutine (BombBoostC (position));
	}

	/// <summary>
	/// Grows the marker to unit scale over 0.3 s (Vector3.Lerp clamps val), then hits live blocks
	/// strictly within 1.5 cells (1.1 plus a 0.4 margin) on both axes. With CellSize 1 at (0,0),
	/// the box is -1.5..1.5: diagonal neighbours at (1,1) are hit, and cells 2 away are not.
	/// </summary>
	IEnumerator BombBoostC(Vector3 position)
	{
		Vector3 startPos = position;
		GameObject go = ReferanceHandler.Get (BrickShooterAssets.instance.BombBoost);
		go.transform.position = position;
		go.SetActive (true);

		Vector3 localScale = go.transform.localScale;
		float startTime = Time.time;
		float val = 0;
		while (val < 1) {
			val = (Time.time - startTime) / 0.3f;

			go.transform.localScale = Vector3.Lerp (localScale, Vector3.one, val);
			yield return null;
		}
		go.SetActive (false);
		go.transform.localScale = localScale;

		GameObject explosion = ReferanceHandler.Get (BrickShooterAssets.instance.BombExplosion);
		explosion.transform.position = position;
		explosion.SetActive (true);


		float hx=1.1f*Board.instance.CellSize;
        float hy = 1.1f * Board.instance.CellSize;
        float woll = Board.instance.CellSize * 0.4f;

        float x_left = startPos.x-hx-woll;
        float x_right = startPos.x+hx+woll;
        float y_up = startPos.y+hy+woll;
        float y_dwon = startPos.y-hy-woll;

		var blocks = Board.instance.GetAreaBlocks(new Vector2 (x_right, y_up), new Vector2 (x_left, y_dwon));

		if (blocks.Count > 0)
		{
			for (int i = 0; i < blocks.Count; i++)
			{
				if (blocks[i].transform != transform)
				{
					// This damage is far above the most lives CreateGrid assigns (54).
					blocks[i].OnHit(100000, null);
				}
			}
		}
		
	}
}

}
