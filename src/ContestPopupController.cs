/*
 * TryShowTeaserPopUp and TryShowParticipatePopUp each show their popup when the level they get is
 * in that popup's array. Showing a popup sets isShowedSometingPopUp, and each hide recomputes it
 * from both popups. TweetMessage shares the translated contest texts and then hides the
 * participate popup.
 */
using System;
using UnityEngine;

/// <summary>
/// Contest popups after the levels listed for them: a teaser, and a call to take part by a tweet.
/// </summary>
public class ContestPopupController : MonoBehaviour
{
	private static ContestPopupController instance = null;
	public static ContestPopupController Instance { get { if(instance == null) { instance = FindObjectOfType<ContestPopupController>();
		if(instance == null) Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: ContestPopupController"); } return instance; } }

	public PanelScript teaserPopUp;
	public PanelScript participatePopUp;
	public int[] teaserLevels;
	public int[] participateLevels;
	public bool isShowedSometingPopUp;

	void Awake() {
		instance = this;
	}

	// after every Awake (ButtonsManager's activates the Canvas' children)
	void Start() {
		teaserPopUp.Init();
		participatePopUp.Init();
	}

	public void TryShowTeaserPopUp(int level) {
		TryShow(teaserPopUp, teaserLevels, level);
	}

	public void TryShowParticipatePopUp(int level) {
		TryShow(participatePopUp, participateLevels, level);
	}

	void TryShow(PanelScript popUp, int[] levels, int level) {
		// A null array or a level that is not listed shows nothing; with teaserLevels {5}, only
		// level 5 shows the teaser.
		if(levels == null || Array.IndexOf(levels, level) < 0) return;
		popUp.ShowPanel(0f);
		isShowedSometingPopUp = true;
	}

	public void HideTeaserPopUp() {
		teaserPopUp.HidePanel();
		Refresh();
	}

	public void HideParticipatePopUp() {
		participatePopUp.HidePanel();
		Refresh();
	}

	void Refresh() {
		// The flag is recomputed from both popups, so hiding one leaves it true while the other is
		// still showing.
		isShowedSometingPopUp = teaserPopUp.isShowed || participatePopUp.isShowed;
	}

	public void TweetMessage(Vector3 position) {
		PluginsBinding.Instance.Share(Translator.GetString("ContestTweetTitle"), Translator.GetString("ContestTweetMessage"), ShareType.END_GAME, position);
		HideParticipatePopUp();
	}
}
