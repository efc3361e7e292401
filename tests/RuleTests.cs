using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules the game rests on.
public class RuleTests : Game
{
	// FormScript.Action: the window is circleCorrectAngle either side of the mark; off it a tap
	// ends the level, except on the first three levels, where the hint comes instead.
	[Theory]
	[InlineData(3, -1.5f, "claimed")]
	[InlineData(3, 1.5f, "over")]
	[InlineData(0, 1.5f, "hint")]
	public void TapNearTheEdgeOfTheWindow(int level, float fromEdge, string outcome)
	{
		Saved(("current_level", level));
		Click("Play");
		int left = fm.NeedToClick;
		float edge = fm.circleCorrectAngle + fromEdge;
		WaitOff(edge - 1.25f, edge + 1.25f, true);
		Click("Action");
		Assert.Equal(outcome == "over" ? PanelType.GAMEOVER : PanelType.GAMEPLAY, Panel);
		Assert.Equal(outcome == "claimed" ? left - 1 : left, fm.NeedToClick);
	}

	// FormScript.Update: a part let past its mark ends the level, but not the first one; on the
	// first three levels the hint stops the part on its mark until the tap.
	[Theory]
	[InlineData(3, 0, PanelType.GAMEPLAY)]
	[InlineData(3, 1, PanelType.GAMEOVER)]
	[InlineData(0, 1, PanelType.GAMEPLAY)]
	public void LetThePartPass(int level, int hits, PanelType after)
	{
		Saved(("current_level", level));
		Click("Play");
		for(int i = 0; i < hits; i++) {
			Hit();
		}
		WaitOff(0, 2);
		EngineHost.Run(2.5f);
		Assert.Equal(after, Panel);
		if(level < 3) {
			Assert.True(Off <= 2 && !fm.currentForm.isOrbitRotate);
			Hit();
			Assert.Equal(fm.currentForm.parts.Length - hits - 1, fm.NeedToClick);
		}
	}

	// SetCurrentLevel: the level after the last wraps to 0, maxLevel never drops, the best score
	// is saved (and reported) only when it rises; the finished level is the one shown.
	[Theory]
	[InlineData(29, 29, 0)]
	[InlineData(1, 5, 10)]
	public void FinishingALevel(int level, int max, int best)
	{
		Saved(("current_level", level), ("max_levels", max), ("bestScore", best));
		int mark = Mark();
		Do("click Play;finish");
		int next = (level + 1) % fm.forms.Length;
		Assert.Equal(next, fm.currentLevel);
		Assert.Equal(next, Pref("current_level"));
		Assert.Equal(Math.Max(max, level + 1), fm.maxLevel);
		Assert.Equal(Math.Max(max, level + 1), Pref("max_levels"));
		Assert.Equal(Math.Max(best, level + 1), fm.BestScore);
		Assert.Equal(Math.Max(best, level + 1), Pref("bestScore"));
		Assert.Equal(level + 1 > best ? 1 : 0, Regex.Matches(Since(mark), @"ReportScore\(").Count);
		Assert.Equal(next == 0, fm.allLevelsDonePopUp.isShowed);
		Assert.Equal(fm.GetFormName(level), LevelButtonsManager.Instance.characterNames[0].text);
	}

	// GetLevelSpeed: from startGameSpeed at level 0 up to maxGameSpeed at the last, clamped.
	[Fact]
	public void SpeedByLevel()
	{
		Click("Play");
		Assert.Equal(fm.startGameSpeed, fm.GameSpeed);
		WaitOff(30, 80, true);
		Vector3 was = Part.trans.position;
		EngineHost.Frame();
		Assert.Equal(fm.GameSpeed, Vector3.Angle(was, Part.trans.position), 2);
		float last = fm.forms.Length - 1;
		Assert.Equal(fm.startGameSpeed + (fm.maxGameSpeed - fm.startGameSpeed) * 10 / last, fm.GetLevelSpeed(10), 4);
		Assert.Equal(fm.maxGameSpeed, fm.GetLevelSpeed((int)last), 4);
		Assert.Equal(fm.maxGameSpeed, fm.GetLevelSpeed(fm.forms.Length + 10));
		Assert.Equal(fm.startGameSpeed, fm.GetLevelSpeed(-3));
	}

	// ParseNotes: letters with octaves (C1 = 1, a semitone a step) from the form's own song, or
	// else from the pattern the part count picks (here "C2,E2,G2,C3,G2,E2" for four parts).
	[Theory]
	[InlineData(0, "C4, E4, G4", new[] { 37, 41, 44, 44 })]
	[InlineData(3, null, new[] { 13, 17, 20, 25, 25 })]
	public void TapNotes(int level, string song, int[] notes)
	{
		Saved(("current_level", level));
		fm.forms[level].songNotes = song;
		Click("Play");
		int mark = Mark();
		Finish();
		Assert.Equal(notes, Notes(mark));
	}

	// ButtonBack (Escape): pop-ups first; in play it pauses, paused it goes on; a result screen goes home.
	[Theory]
	[InlineData("click ShowRateMePopUp", PanelType.MENU)]
	[InlineData("click Play", PanelType.PAUSE)]
	[InlineData("click Play;click Pause", PanelType.GAMEPLAY)]
	[InlineData("click Play;fail", PanelType.MENU)]
	[InlineData("click ShowMultiplayer", PanelType.MENU)]
	public void Back(string before, PanelType after)
	{
		Saved(("current_level", 3));
		Do(before + ";key Escape");
		Assert.Equal(after, Panel);
		Assert.False(EngineHost.QuitRequested || PluginsBinding.Instance.IsMyRateMePopUpShowed());
	}

	// Level_N: the highest unlocked level plays at once; a locked one plays the fail sound and stays.
	[Theory]
	[InlineData("Level_2", PanelType.GAMEPLAY)]
	[InlineData("Level_3", PanelType.LEVELS)]
	public void LevelButtons(string button, PanelType after)
	{
		Saved(("max_levels", 2));
		Click("Levels");
		int mark = Mark();
		Click(button);
		Assert.Equal(after, Panel);
		Assert.Equal(after == PanelType.LEVELS, Since(mark).Contains("[Audio] play FailClick"));
		Assert.Equal(after == PanelType.GAMEPLAY ? fm.forms[2] : null, fm.currentForm);
	}

	// ButtonsManager's ignore flags: taps and keys are dropped while a screen changes.
	[Fact]
	public void InputWaitsForTheScreenChange()
	{
		Assert.True(EngineHost.Tap("Settings"));
		EngineHost.Frame();
		Assert.True(ButtonsManager.IsIgnore);
		Assert.True(EngineHost.Tap("Play"));
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(0.1f);
		Assert.Equal(PanelType.SETTINGS, Panel);
		EngineHost.Run(0.5f);
		Assert.False(ButtonsManager.IsIgnore);
		Do("key Escape");
		Assert.Equal(PanelType.MENU, Panel);
	}

	// The store stays unpaid; a test's own call unlocks that one product only.
	[Fact]
	public void PurchasesStayUnpaid()
	{
		Saved(("current_level", 3));
		Do("click Play;fail");
		int mark = Mark();
		Click("ContinueEasyMode");
		Assert.Contains("BuyProduct(inapp_EasyMode, False): store unpaid", Since(mark));
		Assert.Equal(PanelType.GAMEOVER, Panel);
		Assert.False(fm.isEasyModePerLevel || fm.isEasyModeEnabled);
		PluginsBinding.Instance.UnlockProductForTest(ProductName.inapp_EasyMode);
		Click("ContinueEasyMode");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		Assert.True(fm.isEasyModePerLevel && fm.isEasyModeEnabled);
		Assert.All(Enum.GetValues<ProductName>().Where(p => p != ProductName.inapp_EasyMode),
			p => Assert.False(PluginsBinding.Instance.ProductIsUnlocked(p)));
		Load();
		Assert.False(PluginsBinding.Instance.ProductIsUnlocked(ProductName.inapp_EasyMode));
	}

	// Play level 3 in easy mode (a free video) to a game over that offers the continue.
	void ToContinue(int coins)
	{
		Saved(("current_level", 3), ("coins", coins));
		Do("click Play;fail;click ContinueEasyModeVideo");
		Hit();
		Do("fail");
	}

	// SaveMeManager: a continue costs its coins (saved) and goes on from the failed part, once a level.
	[Fact]
	public void ContinueOnceALevel()
	{
		ToContinue(100);
		int left = fm.NeedToClick;
		Click("ContinueCoins");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		Assert.Equal(left, fm.NeedToClick);
		Assert.Equal(0, Pref("coins"));
		Do("fail;click ContinueVideo");
		Assert.Equal(PanelType.GAMEOVER, Panel);
		Assert.Contains("refused: the continue of this level is used", Log);
	}

	// Too few coins: the coin shop, and the level waits behind it.
	[Fact]
	public void TooFewCoinsOpenTheShop()
	{
		ToContinue(99);
		int left = fm.NeedToClick;
		Click("ContinueCoins");
		Assert.Equal(PanelType.SHOP_COINS, Panel);
		Assert.Equal(99, Coins);
		Click("Back");
		Assert.Equal(PanelType.GAMEOVER, Panel);
		Click("ContinueVideo");
		Assert.Equal(PanelType.GAMEPLAY, Panel);
		Assert.Equal(left, fm.NeedToClick);
	}

	// A level in easy mode earns no coins.
	[Fact]
	public void EasyLevelsEarnNoCoins()
	{
		PluginsBinding.Instance.UnlockProductForTest(ProductName.inapp_EasyMode);
		Do("click EasyMode;click Play;finish");
		Assert.Equal(0, Coins);
		Assert.False(Shown("Cash"));
	}
}
