using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads the scene, runs the engine's frame loop and hands typed commands to the game.
///   click NAME        tap the active on-screen object NAME
///   key NAME          press a key (Return, Space, Escape) or a named button for one frame
///   type NAME TEXT    enter TEXT in the input field NAME and end the edit
///   wait SECONDS      let that much game time pass
///   quit              end (so do the end of input and the game closing itself)
/// After each command one status line shows what a player would see.
/// </summary>
public static class Program
{
	static PartScript lastPart;
	static float lastPartAngle;

	public static int Main(string[] args)
	{
		EngineHost.RealTime = Environment.GetEnvironmentVariable("GAME_FAST") != "1";
		GameScene.Load();
		Start();
		Console.WriteLine(Status());
		string line;
		while(!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if(line == "quit") {
				break;
			}
			if(line.Length > 0 && !line.StartsWith("#")) {
				string error = Execute(line);
				Console.WriteLine(error ?? Status());
			}
		}
		EngineHost.Reset();
		return 0;
	}

	/// <summary>Runs frames until the menu is up and takes taps.</summary>
	public static void Start()
	{
		for(float t = 0; t < 10f && !(FormsManager.Instance.init && !ButtonsManager.IsIgnore); t += EngineHost.FrameTime) {
			EngineHost.Frame();
		}
	}

	/// <summary>Carries out one command; returns an error text, or null.</summary>
	public static string Execute(string line)
	{
		string[] words = line.Split(' ', 3);
		string name = words.Length > 1 ? words[1] : string.Empty;
		switch(words[0]) {
		case "click":
			Settle();
			if(!EngineHost.Tap(name)) {
				return "no active object " + name;
			}
			EngineHost.Frame();
			Settle();
			return null;
		case "key":
			Settle();
			KeyCode key;
			if(Enum.TryParse(name, out key)) {
				EngineHost.PressKey(key);
			} else {
				EngineHost.PressButton(line.Substring(4));
			}
			EngineHost.Frame();
			EngineHost.Frame();
			Settle();
			return null;
		case "type":
			GameObject go = GameObject.Find(name);
			InputField field = go != null ? go.GetComponent<InputField>() : null;
			if(field == null) {
				return "no active input field " + name;
			}
			field.text = words.Length > 2 ? words[2] : string.Empty;
			field.onEndEdit.Invoke(field.text);
			EngineHost.Frame();
			return null;
		case "wait":
			float seconds;
			if(!float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
				return "wait SECONDS";
			}
			EngineHost.Run(seconds);
			return null;
		}
		return "commands: click NAME, key NAME, type NAME TEXT, wait SECONDS, quit";
	}

	// Frames while a screen change blocks input (at most two seconds).
	static void Settle()
	{
		for(float t = 0; t < 2f && ButtonsManager.IsIgnore && !EngineHost.QuitRequested; t += EngineHost.FrameTime) {
			EngineHost.Frame();
		}
	}

	/// <summary>What a player would see: panel, pop-ups, counters, the part and its mark, the match.</summary>
	public static string Status()
	{
		if(EngineHost.QuitRequested) {
			return "[closed]";
		}
		FormsManager fm = FormsManager.Instance;
		StringBuilder s = new StringBuilder();
		s.Append('[').Append(fm.currentPanelType).Append(']');
		Popup(s, fm.allLevelsDonePopUp.isShowed, "AllLevelsDone");
		Popup(s, MultiplayerNetworkingManager.Instance.cantConnectMultiPopUp.isShowed, "CantConnect");
		Popup(s, CoinsManager.Instance.coinsRecivePopup.isShowed, "CoinsRecived");
		Popup(s, ContestPopupController.Instance.teaserPopUp.isShowed, "Teaser");
		Popup(s, ContestPopupController.Instance.participatePopUp.isShowed, "Participate");
		Popup(s, PluginsBinding.Instance.IsMyRateMePopUpShowed(), "RateMe");
		s.AppendFormat(CultureInfo.InvariantCulture, " level {0} score {1} best {2} coins {3} lang {4}", fm.currentLevel + 1, fm.Score, fm.BestScore,
			CoinsManager.Instance.coins, Translator.CurrentLanguage);
		if(fm.currentPanelType == PanelType.LEVEL_SELECTED) {
			GameObject name = GameObject.Find("CharacterName");
			s.Append(" | chosen ").Append(name.GetComponent<Text>().text);
		}
		if(fm.currentForm != null && (fm.currentPanelType == PanelType.GAMEPLAY || fm.currentPanelType == PanelType.PAUSE)) {
			s.Append(" | ").Append(fm.GetFormName()).Append(fm.isEasyModePerLevel ? " (easy)" : string.Empty);
			s.Append(" parts left ").Append(fm.NeedToClick);
			FormScript form = fm.currentForm;
			int id = form.parts.Length - fm.NeedToClick;
			if(fm.NeedToClick > 0 && id >= 0) {
				PartScript part = form.parts[id];
				Vector3 p = part.trans.position;
				float now = Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg;
				float turn = part == lastPart ? Mathf.DeltaAngle(lastPartAngle, now) : 0;
				lastPart = part;
				lastPartAngle = now;
				s.AppendFormat(CultureInfo.InvariantCulture, " | part {0}: {1:0.0}° from its mark (window {2:0.0}°), {3}", id,
					Vector3.Angle(p, part.GetFlatPos()), fm.circleCorrectAngle,
					Mathf.Abs(turn) < 0.01f ? "still" : turn > 0 ? "turning ccw" : "turning cw");
			}
		}
		MultiplayerNetworkingManager multi = MultiplayerNetworkingManager.Instance;
		if(multi.IsConnected() || fm.currentPanelType == PanelType.MULTIPLAYER_RESULT) {
			MultiplayerBarScript[] bars = multi.settingsPerPlatform[0].playersBars;
			for(int i = 0; i < bars.Length; i++) {
				s.Append(i == 0 ? " | " : " vs ").Append(multi.GetPlayerName(i)).Append(' ').Append(multi.GetPlayerScore(i)).Append(' ');
				foreach(MultiplayerBarSlotScript slot in bars[i].gameObject.activeInHierarchy ? bars[i].slots : new MultiplayerBarSlotScript[0]) {
					float fill = slot.characterToFill.enabled ? slot.characterToFill.fillAmount : 0;
					s.Append(fill >= 1 ? '#' : fill > 0 ? (char)('0' + (int)(fill * 10)) : '.');
				}
			}
			s.Append(" time ").Append(multi.settingsPerPlatform[0].timeText.text);
			if(fm.currentPanelType == PanelType.MULTIPLAYER_RESULT) {
				s.Append(" | result: ").Append(multi.resultScript.winnerText.text);
				s.AppendFormat(" wins {0} loses {1}", multi.GetPlayerWinGames(0), multi.GetPlayerLoseGames(0));
			}
		}
		return s.ToString();
	}

	static void Popup(StringBuilder s, bool showed, string name)
	{
		if(showed) {
			s.Append(" +").Append(name);
		}
	}
}
