/*
 * Menu panel actions for showing an interstitial ad or quitting.
 */
using UnityEngine;

public class ExitGamePanel : MenuPanel
{
	public void MoreGames()
	{
		AdsManager.ShowInterstetial();
	}

	public void ExitGame()
	{
		Application.Quit();
	}
}
