/*
 * Keeps a list of promoted app entries, downloads their icons and the list of packages installed
 * on the device, and picks an entry for a cross-promotion slot or a reward install. Awake sets the
 * singleton and starts with empty lists, and each AnalyticsHandler OnDataStart empties them again.
 * OnDataFinish starts icon downloads for entries with positive cppriority and no icon yet, plus
 * one installed-list request if any entries exist. Init does not clear CPTextures, so icons stay
 * across refreshes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class CrossPromotion : MonoBehaviour {

	public static CrossPromotion instance;

	public List<CPdata> CPdatas = new List<CPdata>();
	public Dictionary<string,Texture2D> CPTextures = new Dictionary<string, Texture2D>();
	public List<string> installedPackages = new List<string> ();

	void Awake()
	{
		instance = this;
		Init ();
	}
	void Start()
	{
		AnalyticsHandler.instance.OnDataStart += Init;
		AnalyticsHandler.instance.OnDataFinish += OnDataRecived;
	}
	void Init()
	{
		CPdatas = new List<CPdata> ();
		installedPackages = new List<string> ();
	}

	void OnDataRecived()
	{
		for (int i = 0; i < CPdatas.Count; i++) {
			if (CPdatas [i].cppriority > 0 && !ImageExist (CPdatas [i].package)) {
				StartCoroutine (GetGraphic (CPdatas [i].package));
			}
		}
		if (CPdatas.Count > 0) {
			StartCoroutine (GetInstalled ());
		}
	}

	public static bool ImageExist(string package)
	{
		// A key mapped to null, left by a failed download, counts as missing, so OnDataRecived
		// requests that icon again.
		return instance.CPTextures.ContainsKey (package) && instance.CPTextures [package] != null;
	}

	IEnumerator GetInstalled()
	{
		string file_name="get_installed.php";
		string url = "https://promo-server.example/data/"+file_name;
		WWWForm form = new WWWForm ();
		form.AddField ("AID", AnalyticsHandler.instance.GetAndroidId());
		WWW www = new WWW (url,form);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.Log ("Error: 1749");
		} else {
			try
			{
				JSONArray jArray = JSONNode.Parse(www.text).AsArray;
				for (int i = 0; i < jArray.Count; i++) {
					// Each element's JSON text loses its spaces, quotes and brackets, is split on
					// commas, and the third field is kept. Example: ["x", "y", "com.a.b"] adds
					// com.a.b. An element with fewer than three fields throws, and the empty catch
					// stops parsing there while keeping names already added.
					string val = jArray [i].ToString ().Replace (" ", string.Empty);
					val = val.Replace ("\"", string.Empty);
					val = val.Replace ("[", string.Empty);
					val = val.Replace ("]", string.Empty);
					string[] fields = val.Split (',');
					this.installedPackages.Add(fields [2].ToString ().Replace ("\"", string.Empty));
				}
			}
			catch
			{

			}

		}
	}

	IEnumerator GetGraphic(string package)
	{
		WWW www = new WWW ("https://promo-server.example/icon/" + package + ".png");
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			if (CPTextures.ContainsKey (package)) {
				CPTextures [package] = null;
			}
			Debug.Log ("Error: 1746");
		} else {
			try
			{
				ProssecImageData (www.texture, package);
			}
			catch
			{
				
			}
		}
	}

	void ProssecImageData(Texture2D texture,string package)
	{
		// A texture with either side equal to 8 is stored as null instead of kept, so ImageExist
		// reports no icon for that package.
		if (texture.height == 8 || texture.width == 8) {
			if (CPTextures.ContainsKey (package)) {
				CPTextures [package] = null;
			}
			Debug.LogError ("Error: 1747");
		} else {
			if (!CPTextures.ContainsKey (package)) {
				CPTextures.Add (package, null);
			}
			CPTextures [package] = texture;
		}
	}

	public string GetLinkToOpen(string package)
	{
		return "https://play.google.com/store/apps/details?id=" + package;
	}

	public CPdata GetInstallReward()
	{
		CPdata data = null;
		for (int i = 0; i < CPdatas.Count; i++) {
			if (CPdatas [i].CanUseForRewardInstall()) {
				data = data == null ? CPdatas [i] : data;
				// Keeps the highest installpriority, and on ties the earlier entry stays. Example:
				// usable entries at 3, 5 and 5 leave data at 5. Both 5s then become candidates,
				// each returned half the time.
				data = CPdatas [i].installpriority <= data.installpriority ? data : CPdatas [i];
			}
		}
		if (data == null) {
			return null;
		}
		List<CPdata> candidates = new List<CPdata> ();
		for (int i = 0; i < CPdatas.Count; i++) {
			if (data.installpriority == CPdatas [i].installpriority && CPdatas[i].CanUseForRewardInstall()) {
				candidates.Add (CPdatas [i]);
			}
		}
		if (candidates.Count == 0) {
			return null;
		}
		return candidates [UnityEngine.Random.Range (0, candidates.Count)];
	}

	public CPdata GetCP()
	{
		CPdata data = null;
		for (int i = 0; i < CPdatas.Count; i++) {
			if (CPdatas [i].CanUseForCP()) {
				data = data == null ? CPdatas [i] : data;
				// Same highest-then-random-tie selection, ranked by cppriority and filtered by
				// CanUseForCP, which also requires a loaded icon.
				data = CPdatas [i].cppriority <= data.cppriority ? data : CPdatas [i];
			}
		}
		if (data == null) {
			return null;
		}
		List<CPdata> candidates = new List<CPdata> ();
		for (int i = 0; i < CPdatas.Count; i++) {
			if (data.cppriority == CPdatas [i].cppriority && CPdatas[i].CanUseForCP()) {
				candidates.Add (CPdatas [i]);
			}
		}
		if (candidates.Count == 0) {
			return null;
		}
		return candidates [UnityEngine.Random.Range (0, candidates.Count)];
	}
}

[Serializable]
public class CPdata
{
	public string package;
	public int installpriority;
	public int cppriority;

	/// <summary>
	/// Excludes this app's own bundle, entries without a loaded icon, and installed packages. Any
	/// remaining entry also needs cppriority above zero.
	/// </summary>
	public bool CanUseForCP()
	{
		if (this.package.Equals(ProjectSelector.BundleId()))
		{
			return false;
		}
		if (!CrossPromotion.ImageExist(this.package))
		{
			return false;
		}
		for (int i = 0; i < CrossPromotion.instance.installedPackages.Count; i++)
		{
			if (this.package.Equals(CrossPromotion.instance.installedPackages[i]))
			{
				return false;
			}
		}
		return cppriority > 0;
	}

	public bool CanUseForRewardInstall()
	{
		if (this.package.Equals(ProjectSelector.BundleId()))
		{
			return false;
		}
		for (int i = 0; i < CrossPromotion.instance.installedPackages.Count; i++)
		{
			if (this.package.Equals(CrossPromotion.instance.installedPackages[i]))
			{
				return false;
			}
		}
		// Needs no icon, but once a click is recorded, the entry stays excluded on this device.
		return !DidClickRewardInstall () && installpriority > 0;
	}

	bool DidClickRewardInstall()
	{
		return UnityEngine.PlayerPrefs.GetInt ("rwrdinst" + this.package) == 1;
	}

	public void OnClickedRewardInstall()
	{
		// Sets the flag that DidClickRewardInstall reads, so GetInstallReward no longer returns
		// this package.
		UnityEngine.PlayerPrefs.SetInt ("rwrdinst" + this.package, 1);
		AnalyticsHandler.instance.ClickedCP (this.package);
	}
}
