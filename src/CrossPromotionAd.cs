/*
 * Shows a cross-promotion image for a package and opens that package's link on click. Setup runs
 * once from either Start or ManageStart: it registers the static instance, hides the panel and,
 * outside a game, calls AdsManager.CheckShowAdMap. Show reads the package's texture from
 * CrossPromotion.instance.CPTextures.
 */
using UnityEngine;

public delegate void CrossPromotWork();

public class CrossPromotionAd : MonoBehaviour, IManageStart {
	public static CrossPromotionAd instance = null;

	public UnityEngine.UI.Image img;
	public bool inGame = false;
	public string currentPackage;

	bool started = false;
	
	public override string ToString() {
		return this.gameObject.name;
	}
	public int Priority() { return 0; }
	public void ManageStart() { Startt(); }
	
	public void Start() {
		Startt();
	}

	public void Startt() {
		// Whichever entry point runs second returns here, so setup is not repeated.
		if(started)
			return;
		started = true;

		instance = this;
		
		gameObject.SetActive(false);
		
		if(!inGame)
			AdsManager.CheckShowAdMap();
	}

	public void Show(CPdata data ) {
		currentPackage = data.package;
		Texture2D tex = CrossPromotion.instance.CPTextures[data.package];
		Rect rect = new Rect(0, 0, tex.width, tex.height);
		Vector2 pivot = Vector2.zero;
		img.sprite = Sprite.Create(tex, rect, pivot);

		gameObject.SetActive(true);
		gameObject.SetActive(true);
	}

	
	public void OnClick() {
		AnalyticsHandler.instance.ClickedCP(currentPackage);
		Application.OpenURL(CrossPromotion.instance.GetLinkToOpen(currentPackage));
	}
	
	public void OnClickExit() {
		gameObject.SetActive(false);
	}
	
}
