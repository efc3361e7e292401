// Stand-in for the native plugin bridge (ads, in-app store, game services, sharing, rate-me popup,
// app parameters). Nothing here reaches a device or a service: the store stays unpaid, sign-in never
// succeeds, a rewarded video is reported watched, and every other call is written to the console.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ProductName { inapp_Remove_Ads, inapp_CoinPack1, inapp_CoinPack2, inapp_CoinPack3, inapp_CoinPack4, inapp_EasyMode }

public enum LeaderboardName { leaderboard_TotalScore }

public enum ShareType { MENU, END_GAME }

public enum InteractiveIconsState { MENU, SETTINGS, GAMEOVER, LEVEL_COMPLETED, LEVELS, LEVEL_SELECTED, PAUSE, LANGUAGES, DOWNLOAD_PROGRESS, GAMEPLAY, SHOP_COINS, SHOP_AVATARS, MULTIPLAYER_MODE, MULTIPLAYER_CONNECTING, MULTIPLAYER_RESULT, RESET_MULTIPLAYER_STATS }

public class PluginsBinding : MonoBehaviour
{
	public enum MyBannerVariant { Menu, Game, EndScreen }
	public enum MyVideoVariant { VideoInMenu, VideoSaveMe, VideoEasyMode }
	public enum MyGameState { MainMenu, Gameplay, Store }

	private static PluginsBinding instance = null;
	public static PluginsBinding Instance { get { if(instance == null) { instance = FindObjectOfType<PluginsBinding>();
		if(instance == null) Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: PluginsBinding"); } return instance; } }

	public static bool PluginManagerIsReady;
	public static string FacebookID { get; private set; }	// never signed in
	public bool waitForStartFromShortcutItem;
	public int rateMeEvery = 3;	// TryShowRateMePopup shows the popup on every Nth call
	public GameObject rateMePopUp;	// optional scene object standing for the popup, active while shown

	public event Action<MyVideoVariant> VideoWatchedEvent;

	private readonly HashSet<ProductName> unlocked = new HashSet<ProductName>();
	private Dictionary<string, string> parameters;
	private bool rateMeShowed, rateMeNever;
	private int rateMeCounter;

	public bool HighQuality { get; private set; } = true;
	public bool NotificationsOn { get; private set; } = true;

	void Awake() {
		instance = this;
		PluginManagerIsReady = true;
	}

	void Start() {
		SetRateMe(rateMeShowed);
	}

	void OnDestroy() {
		if(instance == this) PluginManagerIsReady = false;
	}

	static void Log(string what) { Debug.Log("[PluginsBinding] " + what); }

	// store: unpaid; only a test's own call unlocks a product
	public void UnlockProductForTest(ProductName product) { unlocked.Add(product); Log("UnlockProductForTest(" + product + ")"); }
	public bool ProductIsUnlocked(ProductName product) { return unlocked.Contains(product); }
	public void BuyProduct(ProductName product, bool consumable = false) { Log("BuyProduct(" + product + ", " + consumable + "): store unpaid, nothing bought"); }
	public void RestoreInapps() { Log("RestoreInapps(): store unpaid, nothing restored"); }

	// rewarded video: reported watched at once
	public void ShowVideo(MyVideoVariant variant) {
		Log("ShowVideo(" + variant + "): reported watched");
		if(VideoWatchedEvent != null) VideoWatchedEvent(variant);
	}

	// parameters: key=value lines of Resources/Parameters.txt
	public string GetParameter(string key) {
		if(parameters == null) {
			parameters = new Dictionary<string, string>();
			TextAsset file = Resources.Load<TextAsset>("Parameters");
			if(file == null) Debug.LogWarning("[PluginsBinding] Resources/Parameters.txt missing");
			else foreach(string line in file.text.Split('\n')) {
				int i = line.IndexOf('=');
				if(i > 0 && !line.StartsWith("#")) parameters[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
			}
		}
		string value;
		if(parameters.TryGetValue(key, out value)) return value;
		Debug.LogWarning("[PluginsBinding] GetParameter(" + key + "): no such parameter");
		return null;
	}

	public bool IsInternet() { return Environment.GetEnvironmentVariable("GAME_OFFLINE") != "1"; }

	public void PerformCloseGame() { Log("PerformCloseGame()"); Application.Quit(); }

	// rate-me popup: its own state, kept for this run only
	void SetRateMe(bool showed) {
		rateMeShowed = showed;
		if(rateMePopUp != null) rateMePopUp.SetActive(showed);
	}
	public void ShowMyRateMePopUp() {
		SetRateMe(true);
		Log("ShowMyRateMePopUp(): rate-me popup shown");
	}
	public void HideMyRateMePopUp(bool never = false) {
		SetRateMe(false);
		if(never) rateMeNever = true;
		Log("HideMyRateMePopUp(" + never + ")");
	}
	public bool IsMyRateMePopUpShowed() { return rateMeShowed; }
	public void TryShowRateMePopup() {
		if(rateMeNever || rateMeShowed) return;
		if(++rateMeCounter >= rateMeEvery) {
			rateMeCounter = 0;
			ShowMyRateMePopUp();
		}
	}
	public void DisplayThisAppReviewPage() {
		Log("DisplayThisAppReviewPage(): the store's review page needs a device");
		SetRateMe(false);
		rateMeNever = true;
	}

	// settings
	public void SwitchQuality() { HighQuality = !HighQuality; Log("SwitchQuality(): " + (HighQuality ? "high" : "low")); }
	public void NotificationOnOrOff() { NotificationsOn = !NotificationsOn; Log("NotificationOnOrOff(): " + (NotificationsOn ? "on" : "off")); }

	// sign-in never succeeds
	public void FacebookLogInOrLogOut() { Log("FacebookLogInOrLogOut(): sign-in unavailable, not signed in"); }
	public void GameCenterLogInOrLogOut() { Log("GameCenterLogInOrLogOut(): sign-in unavailable, not signed in"); }

	// the rest is reported
	public void ReportScore(long score, LeaderboardName board) { Log("ReportScore(" + score + ", " + board + ")"); }
	public void ReportAchievement(string id) { Log("ReportAchievement(" + id + ")"); }
	public void ShowLeaderboards() { Log("ShowLeaderboards()"); }
	public void ShowAchievements() { Log("ShowAchievements()"); }
	public void Share(string title, string message, ShareType type, Vector3 position) { Log("Share(\"" + title + "\", \"" + message + "\", " + type + ", " + position + ")"); }
	public void ShowMoreGames() { Log("ShowMoreGames()"); }
	public void ShowTwitterPage() { Log("ShowTwitterPage()"); }
	public void ShowFacebookPage() { Log("ShowFacebookPage()"); }
	public void ShowBanner(MyBannerVariant variant) { Log("ShowBanner(" + variant + ")"); }
	public void HideBanner() { Log("HideBanner()"); }
	public void ShowIconAds(InteractiveIconsState state) { Log("ShowIconAds(" + state + ")"); }
	public void HideAllIconAds(float delay) { Log("HideAllIconAds(" + delay + ")"); }
	public void ShowMainMenuAd(bool force) { Log("ShowMainMenuAd(" + force + ")"); }
	public void ShowGameEndAd(bool force) { Log("ShowGameEndAd(" + force + ")"); }
	public void SetGameState(MyGameState state) { Log("SetGameState(" + state + ")"); }
}
