/*
 * Shows the super-aim purchase panel during play and pays for the upgrade from the coin count
 * stored in PlayerPrefs under "cur". When coins are short, it hands over to the IAP panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
	public class BuyUpgradePanel : MenuPanel {

		const int SuperAimPrice = 4;

		public GameObject PlusIcon;

		public void ShowOnClick()
		{
			// Opens only while the game is not over, no other panel is open and super aim is not
			// already active.
			if (GameEvents.instance.IsGameOver || PanelController.instance.CurrentlyIn != null || PlayerHandler.instance.IsSuperAim)
			{
				return;
			}
			this.gameObject.SetActive(true);
			Show ();
			Audio.instance.playSound("Click");
		}

		public void BuyOnClick()
		{
			if (IsMoving || PlayerHandler.instance.IsSuperAim)
			{
				return;
			}
			Audio.instance.playSound("Click");
			int cur = PlayerPrefs.GetInt("cur");
			// The price is 4. With 3 coins, this panel is set as IAPPanel's ShowAfterClose,
			// hidden, and the IAP panel opens. With 10 coins, 6 are saved and super aim turns on.
			if (SuperAimPrice > cur)
			{
				if (IAPPanel.CanShow())
				{
					IAPPanel.instance.ShowAfterClose = this;
					Hide();
					IAPPanel.instance.Show();
				}
			} else {
				cur -= SuperAimPrice;
				PlayerPrefs.SetInt ("cur",cur);
				PlayerHandler.instance.IsSuperAim = true;
				PlusIcon.SetActive(false);
				if(PanelController.instance.GameCurrencyPanel!=null)
				{
					PanelController.instance.GameCurrencyPanel.UpdateAmount();
					PanelController.instance.GameCurrencyPanel.Hide ();
				}
				Hide();
			}
		}

		public void OnClickClose()
		{
			Audio.instance.playSound ("Click");
			if(PanelController.instance.GameCurrencyPanel!=null)
			{
				PanelController.instance.GameCurrencyPanel.Hide ();
			}
			OnClickClosePanel ();
		}

		public override void OnFinishEnter ()
		{
			if(PanelController.instance.GameCurrencyPanel!=null)
			{
				PanelController.instance.GameCurrencyPanel.Show ();
			}
		}
	}
}
