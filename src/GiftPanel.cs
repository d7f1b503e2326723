/*
 * Gift panel that runs an optional close callback and then closes through its base panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPanel : MenuPanel {

	public Text ItemDescription;
	public Image ItemImage;

	public System.Action OnClose;

	public void CloseOnClick() {
		if (OnClose != null)
			OnClose ();
		OnClickClosePanel ();
	}

}
