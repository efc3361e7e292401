using UnityEngine;

/// <summary>
/// After a game over: a continue (once a level) or an easy-mode retry, paid in coins or by a
/// rewarded video. Both end in FormsManager.AfterShowVideo; too few coins open the coin shop.
/// </summary>
public class SaveMeManager : MonoBehaviour
{
	private static SaveMeManager instance = null;
	public static SaveMeManager Instance { get { if(instance == null) { instance = FindObjectOfType<SaveMeManager>();
		if(instance == null) Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: SaveMeManager"); } return instance; } }

	public int saveMeCost = 100;
	public int easyModeCost = 50;

	private PluginsBinding plugins;
	private bool waitForVideo;
	private PluginsBinding.MyVideoVariant waitedVideo;

	void Awake() {
		instance = this;
		plugins = PluginsBinding.Instance;
		plugins.VideoWatchedEvent += VideoWatched;
	}

	void OnDestroy() {
		if(plugins != null) plugins.VideoWatchedEvent -= VideoWatched;
	}

	public void TrySaveMeForCoins() {
		if(CanContinue()) PayCoins(saveMeCost, true);
	}

	public void TrySaveMeForVideo() {
		if(CanContinue()) ShowVideo(PluginsBinding.MyVideoVariant.VideoSaveMe);
	}

	public void TryEasyModeForCoins() {
		if(CanEasyMode()) PayCoins(easyModeCost, false);
	}

	public void TryEasyModeForVideo() {
		if(CanEasyMode()) ShowVideo(PluginsBinding.MyVideoVariant.VideoEasyMode);
	}

	bool CanContinue() {
		if(!FormsManager.Instance.isContinueUsed) return true;
		Refuse("the continue of this level is used");
		return false;
	}

	// A level already in easy mode gets a continue instead (the game-over panel offers that).
	bool CanEasyMode() {
		if(!FormsManager.Instance.isEasyModePerLevel) return true;
		Refuse("this level is already in easy mode");
		return false;
	}

	void Refuse(string why) {
		Debug.Log("[SaveMeManager] refused: " + why);
		SoundManager.Instance.PlaySound(SoundType.FailClick);
	}

	void PayCoins(int cost, bool isContinue) {
		if(CoinsManager.Instance.coins < cost) {
			Debug.Log("[SaveMeManager] " + cost + " coins needed, " + CoinsManager.Instance.coins + " owned: coin shop");
			FormsManager.Instance.ShowPanel(PanelType.SHOP_COINS);
			return;
		}
		CoinsManager.Instance.IncreaseCoins(-cost);
		Reward(isContinue);
	}

	void ShowVideo(PluginsBinding.MyVideoVariant variant) {
		waitForVideo = true;
		waitedVideo = variant;
		plugins.ShowVideo(variant);
	}

	void VideoWatched(PluginsBinding.MyVideoVariant variant) {
		if(!waitForVideo || variant != waitedVideo) return;
		waitForVideo = false;
		// the level is alive only while its game-over panel is up
		if(FormsManager.Instance.currentPanelType != PanelType.GAMEOVER) return;
		Reward(variant == PluginsBinding.MyVideoVariant.VideoSaveMe);
	}

	void Reward(bool isContinue) {
		if(isContinue) FormsManager.Instance.isContinueUsed = true;
		FormsManager.Instance.AfterShowVideo();
	}
}
