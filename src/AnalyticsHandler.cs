/*
 * Starts one data request when the object starts and reads the reply in a coroutine, posting this
 * install's id and the bundle id. OnDataStart fires before the request and OnDataFinish after it,
 * whether the request failed or not, so listeners can wait on the second. On success the reply
 * sets NewVersionAvailable and the rate flag, and it adds the listed apps to the cross-promotion
 * list.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Loads the promotion server's data for this app: the promoted apps (into
/// CrossPromotion.instance.CPdatas, between OnDataStart and OnDataFinish), the newest version and
/// whether rating is rewarded. Reports cross-promotion clicks.
/// </summary>
public class AnalyticsHandler : MonoBehaviour
{
    public const string Server = "https://promo-server.example/data/";
    public static AnalyticsHandler instance;
    public event Action OnDataStart;
    public event Action OnDataFinish;
    public bool NewVersionAvailable;
    /// <summary>
    /// Read only through ShowRewardRate and false until the data has arrived.
    /// </summary>
    bool rewardRate;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(LoadData());
    }

    IEnumerator LoadData()
    {
        // Fired before the request is sent, so listeners know the promoted apps are still loading.
        OnDataStart?.Invoke();
        WWWForm form = new WWWForm();
        form.AddField("AID", GetAndroidId());
        form.AddField("package", ProjectSelector.BundleId());
        WWW www = new WWW(Server + "get_data.php", form);
        yield return www;
        // On an error nothing is changed, and the code goes straight on to OnDataFinish.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error: analytics data " + www.error);
        }
        else
        {
            JSONNode data = JSON.Parse(www.text);
            // For example, a server version of 12 against a VersionCode of 11 sets this true; an
            // equal or lower one sets it false.
            NewVersionAvailable = int.Parse(data["version"]) > ProjectSelector.instance.VersionCode;
            // Only the exact text "1" switches the rate reward on.
            rewardRate = data["rewardrate"].Value == "1";
            JSONArray apps = data["apps"].AsArray;
            for (int i = 0; i < apps.Count; i++)
            {
                // Added to whatever the list already holds; nothing is cleared first.
                CrossPromotion.instance.CPdatas.Add(new CPdata
                {
                    package = apps[i]["package"],
                    installpriority = int.Parse(apps[i]["installpriority"]),
                    cppriority = int.Parse(apps[i]["cppriority"])
                });
            }
        }
        // Fired on failure too, so waiting listeners are always released.
        OnDataFinish?.Invoke();
    }

    /// <summary>
    /// This install's id, made once and kept in PlayerPrefs "aid".
    /// </summary>
    public string GetAndroidId()
    {
        if (PlayerPrefs.GetString("aid") == "")
            PlayerPrefs.SetString("aid", Guid.NewGuid().ToString("N"));
        return PlayerPrefs.GetString("aid");
    }

    public bool ShowRewardRate()
    {
        return rewardRate;
    }

    public void ClickedCP(string package)
    {
        WWWForm form = new WWWForm();
        form.AddField("AID", GetAndroidId());
        form.AddField("package", package);
        // The request is started and never awaited, and its reply is ignored.
        new WWW(Server + "clicked_cp.php", form);
        Debug.Log("[Analytics] clicked " + package);
    }
}
