/*
 * Shows an update button only when analytics reports a newer version; clicking opens the app's
 * store page.
 */
using UnityEngine;

public class NewVersionButton : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		gameObject.SetActive(AnalyticsHandler.instance.NewVersionAvailable);
	}

    public void UpdateOnClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + ProjectSelector.BundleId());
    }


}
