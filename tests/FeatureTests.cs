/*
 * Drives the game from its start scene through helpers inherited from Game: clicks, key presses
 * and commands such as "finish" or "fail", then assertions on the panel, saved prefs, coins and
 * the text captured between Mark and Since. Tests that need a later level or some coins call Saved
 * before their first command. Several checks depend on timings run through EngineHost.Run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each thing the game offers, through the start's scene and commands.
public class FeatureTests : Game
{
	[Fact]
	public void Start()
	{
		// Checked before any command: plugins ready, the init flag set, button input not ignored
		// and the MENU panel shown.
		Assert.True(PluginsBinding.PluginManagerIsReady && fm.init && !ButtonsManager.IsIgnore);
		Assert.Equal(PanelType.MENU, Panel);
		GameObject canvas = GameObject.Find("Canvas");
		// Passing true counts inactive objects too, so buttons and toggles on hidden panels must
		// also carry a ButtonHelperScript.
		var buttons = canvas.GetComponentsInChildren<Button>(true).Select(b => b.gameObject)
			.Concat(canvas.GetComponentsInChildren<Toggle>(true).Select(t => t.gameObject)).ToArray();
		Assert.True(buttons.Length > 100);
		Assert.All(buttons, b => Assert.NotNull(b.GetComponent<ButtonHelperScript>()));
		Click("Settings");
		Assert.Equal(PanelType.SETTINGS, Panel);
	}

	[Fact]
	public void PlayALevel()
	{
		Click("Play");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		int parts = fm.currentForm.parts.Length;
		// A level opens with the click counter at its part count; with 6 parts it reads 6, and one
		// "click Action" hit takes it to 5.
		Assert.Equal(parts, fm.NeedToClick);
		Assert.True(fm.markers[0].gameObject.activeInHierarchy);
		Hit("click Action");
		Assert.Equal(parts - 1, fm.NeedToClick);
		// Return then Space must finish the level, paying one coin per part: with 6 parts, Coins
		// and the "coins" pref both read 6.
		Hit("key Return");
		Hit("key Space");
		Assert.Equal(PanelType.LEVEL_COMPLETED, Panel);
		Assert.Equal(parts, Coins);
		Assert.Equal(parts, Pref("coins"));
		Assert.Equal(1, Pref("current_level"));
		Assert.Equal(1, Pref("max_levels"));
		Assert.Equal(2, Pref("bestScore"));
	}

	[Fact]
	public void PauseAndContinue()
	{
		Saved(("current_level", 3));
		Click("Play");
		WaitOff(40, 60);
		Click("Pause");
		Assert.Equal(PanelType.PAUSE, Panel);
		// Sampled at the pause, so the test can check that the part stays put both while paused
		// and early in the resume.
		Vector3 stood = Part.trans.position;
		int left = fm.NeedToClick;
		EngineHost.Run(2);
		Assert.Equal(stood, Part.trans.position);
		// Taken before resuming and asserted later, so it must collect the countdown values that
		// appear during the runs that follow.
		var counts = Counts();
		Do("key joystick button 15");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		// After 2.5 s the part still stands; after a further 1 s (3.5 s in all) the countdown 3,
		// 2, 1 is done and the part moves again, with the click counter unchanged.
		EngineHost.Run(2.5f);
		Assert.Equal(stood, Part.trans.position);
		EngineHost.Run(1);
		Assert.Equal(new[] { 3, 2, 1 }, counts);
		Assert.NotEqual(stood, Part.trans.position);
		Assert.Equal(left, fm.NeedToClick);
		Click("Pause");
		Click("Continue");
		// The Continue button must run a second full countdown, so the list grows to six values in
		// the same 3.5 s.
		EngineHost.Run(3.5f);
		Assert.Equal(new[] { 3, 2, 1, 3, 2, 1 }, counts);
	}

	[Fact]
	public void AfterALevel()
	{
		// After PlayNext the level must be 2 with forms[1], so levels count from 1 while the forms
		// array counts from 0.
		Do("click Play;finish;click PlayNext");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		Assert.Equal(2, fm.Level);
		Assert.Same(fm.forms[1], fm.currentForm);
		Hit();
		// A restart after one hit must reset the counter to the form's full part count and keep
		// level 2.
		Do("click Pause;click RestartGame");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		Assert.Equal(fm.currentForm.parts.Length, fm.NeedToClick);
		Assert.Equal(2, fm.Level);
		Do("click Pause;click Home");
		Assert.Equal(PanelType.MENU, Panel);
	}

	[Fact]
	public void Back()
	{
		Do("click Settings;click Language");
		Assert.Equal(PanelType.LANGUAGES, Panel);
		// Escape from Settings returns to the menu without a quit request; only Back on the menu
		// sets QuitRequested.
		Click("Back");
		Assert.Equal(PanelType.SETTINGS, Panel);
		Do("key Escape");
		Assert.Equal(PanelType.MENU, Panel);
		Assert.False(EngineHost.QuitRequested);
		Click("Back");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void LevelMap()
	{
		// With max_levels 2 saved, Level_1 can be opened and must start forms[1] as level 2, the
		// same offset as in AfterALevel.
		Saved(("max_levels", 2));
		Do("click Levels;click Level_1");
		Assert.Equal(PanelType.LEVEL_SELECTED, Panel);
		Assert.Equal("Robot", GameObject.Find("CharacterName").GetComponent<Text>().text);
		Assert.Equal("1", GameObject.Find("Character").GetComponent<Image>().sprite.name);
		Assert.True(Shown("PlaySongInLevelMode"));
		Click("StartLevel");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		Assert.Same(fm.forms[1], fm.currentForm);
		Assert.Equal(2, fm.Level);
	}

	[Fact]
	public void Songs()
	{
		Saved(("max_levels", 1));
		Do("click Levels;click Level_0");
		int mark = Mark();
		Click("PlaySongInLevelMode");
		EngineHost.Run(2.5f);
		string said = Since(mark);
		Assert.Equal(new[] { 37, 41, 44 }, Notes(mark));
		// IndexOf gives -1 when text is absent, so stop >= 0 shows the music stopped; the order
		// stop, note 44, music again shows it resumes only after the song.
		int stop = said.IndexOf("[Audio] stop Music"), last = said.IndexOf("[Audio] play 44"), back = said.IndexOf("[Audio] play Music");
		Assert.True(stop >= 0 && stop < last && last < back, said);
	}

	[Fact]
	public void EasyMode()
	{
		Saved(("current_level", 3));
		int mark = Mark();
		Click("EasyMode");
		Assert.Contains("BuyProduct(inapp_EasyMode", Since(mark));
		Assert.False(fm.isEasyModeEnabled);
		Click("Play");
		Assert.False(fm.isEasyModePerLevel);
		float speed = fm.GameSpeed, window = fm.circleCorrectAngle;
		Do("click Pause;click Home");
		// Once the product is unlocked, the same click turns easy mode on and the level runs at
		// 70% speed (2 becomes 1.4, compared to 4 decimals) with a wider correct-angle window.
		PluginsBinding.Instance.UnlockProductForTest(ProductName.inapp_EasyMode);
		Click("EasyMode");
		Assert.True(fm.isEasyModeEnabled);
		Assert.True(Shown("EasyModeTick"));
		Click("Play");
		Assert.True(fm.isEasyModePerLevel);
		Assert.Equal(speed * 0.7f, fm.GameSpeed, 4);
		Assert.True(fm.circleCorrectAngle > window);
	}

	[Fact]
	public void AfterGameOver()
	{
		// A failure at level 3 with 150 coins offers only the easy-mode coin continue; it costs 50
		// coins (150 to 100) and restarts the form at its full part count.
		Saved(("current_level", 3), ("coins", 150));
		Do("click Play;fail");
		Assert.True(Shown("ContinueEasyModeCoins") && !Shown("ContinueCoins"));
		Click("ContinueEasyModeCoins");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		Assert.True(fm.isEasyModePerLevel);
		Assert.Equal(100, Coins);
		int parts = fm.currentForm.parts.Length;
		Assert.Equal(parts, fm.NeedToClick);
		Hit();
		// With easy mode already on for the level, the second failure offers only the plain video
		// continue, which costs no coins and keeps progress: parts - 1, then parts - 2 after the
		// next hit.
		Do("fail");
		Assert.True(Shown("ContinueVideo") && !Shown("ContinueEasyModeVideo"));
		Click("ContinueVideo");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		Assert.Equal(parts - 1, fm.NeedToClick);
		Assert.Equal(100, Coins);
		Hit();
		Assert.Equal(parts - 2, fm.NeedToClick);
	}

	[Fact]
	public void CoinsEarnedSavedAndBought()
	{
		Do("click Play;finish");
		int earned = fm.forms[0].parts.Length;
		Assert.Equal(earned, Coins);
		Load();
		Assert.Equal(earned, Coins);
		Click("ShopCoins");
		Assert.Equal(PanelType.SHOP_COINS, Panel);
		for(int i = 1; i <= 4; i++) {
			int mark = Mark();
			// Each paid pack must only log an unpaid store purchase, so the balance stays at what
			// was earned.
			Click("CoinsPack" + i);
			Assert.Contains("BuyProduct(inapp_CoinPack" + i + ", True): store unpaid", Since(mark));
		}
		Assert.Equal(earned, Coins);
		// The free pack must add 25 at once, save it and show "+25" in a popup that closes on OK.
		Click("CoinsPackFREE");
		Assert.Equal(earned + 25, Coins);
		Assert.Equal(earned + 25, Pref("coins"));
		Assert.True(CoinsManager.Instance.coinsRecivePopup.isShowed);
		Assert.Equal("+25", CoinsManager.Instance.txtCoinsRecived.text);
		Click("CoinsRewardOK");
		Assert.False(CoinsManager.Instance.coinsRecivePopup.isShowed);
	}

	[Fact]
	public void Avatars()
	{
		Do("click ShowMultiplayer;click ShopAvatars");
		Assert.Equal(PanelType.SHOP_AVATARS, Panel);
		Click("SetAvatar5");
		Assert.Equal(PanelType.MULTIPLAYER_MODE, Panel);
		Assert.Equal(5, multi.currentAvatarID);
		Assert.Equal(5, Pref("PlayerAvatarID"));
	}

	[Fact]
	public void Settings()
	{
		Click("Settings");
		int mark = Mark();
		Click("Music");
		Assert.Contains("[Audio] stop Music", Since(mark));
		Do("click Sound;click SwitchQuality;click NotificationsOnOff");
		Assert.Equal(0, Pref("MusicOn"));
		Assert.Equal(0, Pref("SoundOn"));
		Assert.False(PluginsBinding.Instance.HighQuality);
		Assert.False(PluginsBinding.Instance.NotificationsOn);
		foreach(string b in new[] { "FacebookLogInLogOut", "GameCenterLogInLogOut", "TwitterFollow", "FacebookLike", "Restore" }) {
			mark = Mark();
			Click(b);
			Assert.Contains("[PluginsBinding] ", Since(mark));
		}
		Assert.Null(PluginsBinding.FacebookID);
		string en = Translator.GetString("ShareTitleInMenu");
		// Picking Polish must change a translated string, and the choice must still be "pl" after
		// Load.
		Do("click Language;click Language_pl");
		Assert.Equal(PanelType.SETTINGS, Panel);
		Assert.Equal("pl", Translator.CurrentLanguage);
		Assert.NotEqual(en, Translator.GetString("ShareTitleInMenu"));
		Click("Back");
		mark = Mark();
		Do("click MoreGames;click Leaderboards;click Achievements;click NoAds");
		string said = Since(mark);
		Assert.Contains("ShowMoreGames()", said);
		Assert.Contains("ShowLeaderboards()", said);
		Assert.Contains("ShowAchievements()", said);
		Assert.Contains("BuyProduct(inapp_Remove_Ads, False): store unpaid", said);
		Load();
		Assert.Equal("pl", Translator.CurrentLanguage);
	}

	[Fact]
	public void RateMe()
	{
		Saved(("current_level", 3));
		Click("ShowRateMePopUp");
		Assert.True(PluginsBinding.Instance.IsMyRateMePopUpShowed() && Shown("RateMePopUp"));
		Click("LaterRateMe");
		Assert.False(Shown("RateMePopUp"));
		// After LaterRateMe, the prompt must stay off on the second failure and come back on the
		// third.
		Do("click Play;fail;click RestartGame;fail");
		Assert.False(PluginsBinding.Instance.IsMyRateMePopUpShowed());
		Do("click RestartGame;fail");
		Assert.True(PluginsBinding.Instance.IsMyRateMePopUpShowed());
		int mark = Mark();
		Click("ShowRateMe");
		Assert.Contains("DisplayThisAppReviewPage()", Since(mark));
		Assert.False(PluginsBinding.Instance.IsMyRateMePopUpShowed());
		Do("click Home;click ShowRateMePopUp;click NeverRateMe");
		Assert.False(Shown("RateMePopUp"));
	}

	[Fact]
	public void Share()
	{
		int mark = Mark();
		Click("ShareFromMenu");
		Assert.Contains("Share(\"Build it piece by piece\"", Since(mark));
		Do("click Settings;click ReplayKitAutoRecord");
		Assert.Equal(1, Pref("ReplayKitAutoRecord"));
		Assert.True(Shown("AutoRecordTick"));
		Do("click Back;click Play;finish");
		foreach(string b in new[] { "ShareLevel", "ShareGIF" }) {
			mark = Mark();
			Click(b);
			Assert.Contains("Share(\"Form complete!\"", Since(mark));
		}
		mark = Mark();
		Click("ReplayKitDisplayShareWindow");
		Assert.Contains("DisplayShareWindow()", Since(mark));
	}

	[Fact]
	public void ContestPopups()
	{
		// Finishing level 4 must show the teaser and level 9 the participate popup; closing the
		// teaser must leave no contest popup open.
		Saved(("current_level", 4), ("max_levels", 4));
		Do("click Play;finish");
		Assert.True(ContestPopupController.Instance.teaserPopUp.isShowed);
		Click("TeaserClose");
		Assert.False(ContestPopupController.Instance.teaserPopUp.isShowed || ContestPopupController.Instance.isShowedSometingPopUp);
		Saved(("current_level", 9));
		Do("click Play;finish");
		Assert.True(ContestPopupController.Instance.participatePopUp.isShowed);
		int mark = Mark();
		Click("ParticipateTweet");
		Assert.Contains("Share(\"Join the contest\"", Since(mark));
		Assert.False(ContestPopupController.Instance.participatePopUp.isShowed);
		Do("click Home;click Levels;click Level_9;click StartLevel;finish");
		Click("ParticipateClose");
		Assert.False(ContestPopupController.Instance.participatePopUp.isShowed);
	}

	[Fact]
	public void Achievements()
	{
		Saved(("current_level", 1));
		int mark = Mark();
		Do("click Play;finish");
		AchievementsManager a = AchievementsManager.Instance;
		// Level 1 plays forms[1], so the tap count must equal that form's part count, and it is
		// saved under achi_taps.
		int parts = fm.forms[1].parts.Length;
		Assert.Contains("ReportAchievement(ACHI_complete_robot)", Since(mark));
		Assert.Equal(parts, a.Taps);
		Assert.Equal(1, a.LevelsCompleted);
		Assert.Equal(parts, Pref("achi_taps"));
		PluginsBinding.Instance.UnlockProductForTest(ProductName.inapp_EasyMode);
		Do("click Home;click EasyMode;click Play");
		Assert.Equal(1, a.LevelsWithEasyMode);
		Assert.Equal(1, Pref("achi_levels_easy_mode"));
	}

	[Fact]
	public void OtherScenes()
	{
		int mark = Mark();
		Do("click LoadGeometryLock3D;click LoadCarFactory");
		Assert.Contains("[Scene] load Scene0-Geometry3D", Since(mark));
		Assert.Contains("[Scene] load Scene0-CarFactory", Since(mark));
	}

	[Fact]
	public void FormAuthoring()
	{
		FormScript form = fm.forms[0];
		int children = form.parts.Length;
		// Reset must null the parts and the middle parent; Get must find the same number of parts
		// again.
		form.ResetElements_EDITOR();
		Assert.Null(form.parts);
		Assert.Null(form.middleParent);
		form.GetElements_EDITOR();
		Assert.Equal(children, form.parts.Length);
		form.MovePartsToOrbit_EDITOR(false);
		Assert.All(form.parts, p => Assert.True(Vector3.Angle(p.trans.position, p.GetFlatPos()) < 0.01f));
		form.middleParent.localRotation = Quaternion.Euler(30, 0, 0);
		form.SetPartRotation_EDITOR(1);
		Assert.Equal(30, form.parts[1].orbitRotationEuler.x, 3);
		form.ShowPartRotation_EDITOR(1);
		Assert.Equal(1, form.lastSelectedOption);
		Assert.True(form.parts[1].gameObject.activeSelf && !form.parts[2].gameObject.activeSelf);
		float[] before = form.parts.Select(p => p.angle).ToArray();
		form.CalculateSongAnglesAndShow_EDITOR();
		Assert.True(form.userAnglesIsSaved);
		// Neighbouring parts must sit 0.4 of GetSpeedInAngle apart; DeltaAngle handles the wrap
		// past 360, so 350 and 10 are 20 apart.
		float step = fm.GetSpeedInAngle(form.parts.Length) * 0.4f;
		Assert.Equal(step, Mathf.Abs(Mathf.DeltaAngle(form.parts[0].angle, form.parts[1].angle)), 1);
		form.LoadUserAngles_EDITOR();
		Assert.All(form.parts.Select((p, i) => p.angle - before[i]), d => Assert.True(Mathf.Abs(d) < 0.001f));
		form.DeleteUserAngles_EDITOR();
		Assert.False(form.userAnglesIsSaved);
		int mark = Mark();
		form.RecalculateDeleys_EDITOR();
		form.MakeMoreDeleys_EDITOR();
		// The capture must show delays 0.4 and 0.8, then a "2:" line with 0.4, 0.8 and three more
		// numbers, then lines for 3 and 4.
		Assert.Matches(@"0\.4 0\.8\s+2: 0\.4 0\.8 [\d.]+ [\d.]+ [\d.]+\s+3: .*\s+4: ", Since(mark));
		FormScript[] order = fm.forms;
		fm.GetAllForms_EDITOR();
		// Collecting the forms again must keep their order; after RefreshForms no form may have
		// more parts than the next, so 3, 5, 5 passes and 5, 3 fails.
		Assert.Equal(order, fm.forms);
		fm.RefreshForms();
		Assert.True(fm.forms.Zip(fm.forms.Skip(1), (a, b) => a.parts.Length <= b.parts.Length).All(x => x));
	}

	[Fact]
	public void CrossPromoCreative()
	{
		var app = new PMCrossPromoApplication();
		var data = new object();
		// The type is passed either as the int 1 or the enum value 1, with and without data; every
		// creative must report Type 1, chance 10 * (i + 1) and links "a" to "d".
		var made = new[] {
			new PMCrossPromoCreative(app, 10f, "a", 1),
			new PMCrossPromoCreative(app, 20f, "b", (PMCrossPromoCreativeType)1),
			new PMCrossPromoCreative(app, 30f, "c", 1, data),
			new PMCrossPromoCreative(app, 40f, "d", (PMCrossPromoCreativeType)1, data) };
		for(int i = 0; i < made.Length; i++) {
			Assert.Same(app, made[i].App);
			Assert.Equal(10f * (i + 1), made[i].PercentageChance);
			Assert.Equal(((char)('a' + i)).ToString(), made[i].Link);
			Assert.Equal((PMCrossPromoCreativeType)1, made[i].Type);
		}
		var other = new PMCrossPromoApplication();
		made[0].App = other;
		made[0].PercentageChance = 55f;
		made[0].Link = "z";
		made[0].Type = (PMCrossPromoCreativeType)0;
		Assert.Same(other, made[0].App);
		Assert.Equal(55f, made[0].PercentageChance);
		Assert.Equal("z", made[0].Link);
		Assert.Equal((PMCrossPromoCreativeType)0, made[0].Type);
	}
}
