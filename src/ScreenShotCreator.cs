/*
 * Shows one randomly picked text child and one randomly picked set child, and hides whichever of
 * each was shown before. The test flag drives it: Awake sets it, and the next Update clears it and
 * calls ShowText and ShowSet, so setting test to true again shows a new pair. One second after
 * Awake, Delay calls SetGraphicsSS on every Tile under SetsParent, including inactive ones. The
 * two ignore lists record indices already shown, so children do not repeat until every index has
 * been used.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using BlockBlast;

public class ScreenShotCreator : MonoBehaviour {
	public static ScreenShotCreator instance;

	public Color[] ColorSet1;
	public Color[] ColorSet2;
	public Color[] ColorSet3;
	public Color[] ColorSet4;
	public Color[] ColorSet5;
	public Color[] ColorSet6;

	public Transform TextsParent;
	public Transform SetsParent;

	public Transform mTextHolder;
	public Transform mSetHolder;

	public GameObject ShootingBall;
	public bool test;

	/// <summary>
	/// Indices already shown. Once the list covers every child, the retry loops stop, so repeats
	/// are allowed from then on.
	/// </summary>
	List<int> ignoreTextIndex = new List<int>();
	List<int> ignoreSSIndex = new List<int>();

	void Awake() {
		instance = this;
		test = true;
		Invoke("Delay", 1);
	}

	public void Delay() {
		foreach (Tile tile in SetsParent.GetComponentsInChildren<Tile>(true)) {
			tile.SetGraphicsSS();
		}
	}

	void Update() {
		if (test) {
			test = false;
            ShowText();
            ShowSet();
		}
	}

	void ShowText() {
		if (mTextHolder != null) {
			mTextHolder.gameObject.SetActive(false);
		}

		int rnd = Random.Range(0, TextsParent.childCount);
		// Rerolls only while an unused index still exists, so the loop cannot spin forever once
		// all are used.
		while (ignoreTextIndex.Contains(rnd) && TextsParent.childCount > ignoreTextIndex.Count) {
			rnd = Random.Range(0, TextsParent.childCount);
		}
		if (!ignoreTextIndex.Contains(rnd)) {
			ignoreTextIndex.Add(rnd);
		}
		mTextHolder = TextsParent.GetChild(rnd);

		int setA = 0;
		int setB = 0;
		// Random.Range with int arguments excludes the upper bound, so setA and setB are distinct
		// values from 1 to 6.
		while (setA == setB) {
			setA = Random.Range(1, 7);
			setB = Random.Range(1, 7);
		}


		Text text;
		// Each colour set needs at least three entries: 0 is the front text colour, 1 the front
		// outline, and 2 the back outline. The back text keeps its own colour.
		text = mTextHolder.FindChild("Afront").GetComponent<Text>();
		text.color = GetColorArray(setA)[0];
        text.GetComponent<Outline>().effectColor = GetColorArray(setA)[1];
        text = mTextHolder.FindChild("Aback").GetComponent<Text>();
        text.GetComponent<Outline>().effectColor = GetColorArray(setA)[2];

        text = mTextHolder.FindChild("Bfront").GetComponent<Text>();
        text.color = GetColorArray(setB)[0];
        text.GetComponent<Outline>().effectColor = GetColorArray(setB)[1];
        text = mTextHolder.FindChild("Bback").GetComponent<Text>();
        text.GetComponent<Outline>().effectColor = GetColorArray(setB)[2];

        mTextHolder.gameObject.SetActive(true);
	}

	Color[] GetColorArray(int i) {
		switch (i) {
			case 1:
			return ColorSet1;
			case 2:
			return ColorSet2;
			case 3:
			return ColorSet3;
			case 4:
			return ColorSet4;
			case 5:
			return ColorSet5;
			case 6:
			return ColorSet6;
		}
		// Any number outside 1–6 falls back to the first set.
		return ColorSet1;
	}

	void ShowSet() {
		if (mSetHolder != null) {
			mSetHolder.gameObject.SetActive(false);
		}
		int rnd = Random.Range(0, SetsParent.childCount);
		while (ignoreSSIndex.Contains(rnd) && SetsParent.childCount > ignoreSSIndex.Count) {
			rnd = Random.Range(0, SetsParent.childCount);
		}

		if (!ignoreSSIndex.Contains(rnd)) {
			ignoreSSIndex.Add(rnd);
		}
        mSetHolder = SetsParent.GetChild(rnd);
        mSetHolder.gameObject.SetActive(true);
    }
}
