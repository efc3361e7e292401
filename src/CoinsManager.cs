using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's coins: earned per level, spent on continues, saved; the coins-received popup after a
/// free-coins video.
/// </summary>
public class CoinsManager : MonoBehaviour
{
	private static CoinsManager instance = null;
	public static CoinsManager Instance { get { if(instance == null) { instance = FindObjectOfType<CoinsManager>();
		if(instance == null) Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: CoinsManager"); } return instance; } }

	public int coins;
	public int coinsForVideo = 25;
	public PanelScript coinsRecivePopup;
	public Text[] txtCoins;
	public Text txtCoinsRecived;

	private PluginsBinding plugins;

	void Awake() {
		instance = this;
		LoadCoins();
		AndroidStaff.AndroidSave.LoadCompleteHandler += LoadCoins;
		plugins = PluginsBinding.Instance;
		plugins.VideoWatchedEvent += VideoWatched;
	}

	// after every Awake (ButtonsManager's activates the Canvas' children)
	void Start() {
		coinsRecivePopup.Init();
	}

	void OnDestroy() {
		AndroidStaff.AndroidSave.LoadCompleteHandler -= LoadCoins;
		if(plugins != null) plugins.VideoWatchedEvent -= VideoWatched;
	}

	void LoadCoins() {
		coins = iCloudPrefsBinding.GetInt("coins", 0);
		RefreshTexts();
	}

	public void SaveCoins() {
		iCloudPrefsBinding.SetInt("coins", coins);
	}

	/// <summary>
	/// A negative n spends; the count never drops below zero.
	/// </summary>
	public void IncreaseCoins(int n) {
		coins = Mathf.Max(0, coins + n);
		SaveCoins();
		RefreshTexts();
	}

	void RefreshTexts() {
		if(txtCoins == null) return;
		for(int i = 0; i < txtCoins.Length; i++) {
			if(txtCoins[i] != null) txtCoins[i].text = coins.ToString("N0");
		}
	}

	void VideoWatched(PluginsBinding.MyVideoVariant variant) {
		if(variant != PluginsBinding.MyVideoVariant.VideoInMenu) return;
		IncreaseCoins(coinsForVideo);
		if(txtCoinsRecived != null) txtCoinsRecived.text = "+" + coinsForVideo.ToString("N0");
		coinsRecivePopup.ShowPanel(0f);
	}

	public void HideCoinsPopup() {
		coinsRecivePopup.HidePanel();
	}
}
