/*
 * Runs two-player matches end to end and checks the shared result screen and the saved win and
 * loss counters. Server games use a free loopback port passed through VALVITIX_SERVER_PORT; a bot
 * fills the empty seat there. LAN games instead start a second copy of the program as a child
 * process (Peer) and answer its console one line at a time. Every test inherits Game's fresh prefs
 * folder and scene, and its console capture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// Two players over the server and over the LAN, and the rules of the two-player game.
public class MultiplayerTests : Game
{
	/// <summary>
	/// Index 0 is the local player's bar and index 1 the opponent's, as the score and name checks
	/// below assume.
	/// </summary>
	static MultiplayerBarScript[] Bars => multi.settingsPerPlatform[0].playersBars;

	// The room is joined on a thread: frames (with a little wall-clock time) until it answers.
	static void InRoom()
	{
		// myPlayerID stays -1 until the joining thread answers; the 1 ms sleep per frame gives
		// that thread at least about five seconds of real time.
		for(int i = 0; i < 5000 && multi.myPlayerID == -1; i++) {
			Step();
			Thread.Sleep(1);
		}
		Assert.NotEqual(-1, multi.myPlayerID);
	}

	/// <summary>
	/// Nobody else joins this room, so the bot fills the second seat.
	/// </summary>
	void ConnectAlone()
	{
		Env("VALVITIX_SERVER_PORT", FreePort().ToString());
		Do("click ShowMultiplayer;type PlayerName Ola;click MultiTime1;click ConnectMulti");
		InRoom();
	}

	[Fact]
	public void TwoPlayersOverTheServer()
	{
		Click("ShowMultiplayer");
		// GAME_OFFLINE is set only for this one click, so the connect fails and the pop-up shows;
		// clearing it lets the later attempts reach the server.
		Env("GAME_OFFLINE", "1");
		Click("ConnectMulti");
		Env("GAME_OFFLINE", null);
		Assert.True(multi.cantConnectMultiPopUp.isShowed);
		Assert.Equal(PanelType.MULTIPLAYER_MODE, Panel);
		Click("CantConnectMultiOK");
		Assert.False(multi.cantConnectMultiPopUp.isShowed);
		// An empty name falls back to the device name, which is what gets saved.
		Do("type PlayerName ");
		Assert.Equal(SystemInfo.deviceName, PlayerPrefs.GetString("PlayerName", null));
		Env("VALVITIX_SERVER_PORT", FreePort().ToString());
		Do("type PlayerName Ola;click MultiTime1;click ConnectMulti");
		Assert.Equal(PanelType.MULTIPLAYER_CONNECTING, Panel);
		Assert.Matches(@"\[Audio\] play WaitingSong\d loop", Log);
		Click("CancelMulti");
		Assert.Equal(PanelType.MULTIPLAYER_MODE, Panel);
		Click("ConnectMultiLastSettings");
		Assert.Equal(PanelType.MULTIPLAYER_CONNECTING, Panel);
		InRoom();
		// Subscribed before the countdown begins, so it collects 3, 2, 1 in order.
		var counts = Counts();
		// The bot must arrive between 4.5 and 5.5 seconds after the room is joined.
		EngineHost.Run(4.5f);
		Assert.False(multi.isBotEnabled);
		EngineHost.Run(1);
		Assert.True(multi.isBotEnabled);
		Assert.Contains(multi.GetPlayerName(1), multi.botNames);
		RunUntil(() => Panel == PanelType.GAMEPLAY, 5);
		Assert.Equal(new[] { 3, 2, 1 }, counts);
		float start = Time.time;
		PlayFor(15);
		Assert.All(Bars, b => Assert.True(b.score > 0 && b.slots.Any(s => s.characterToFill.enabled && s.characterToFill.fillAmount > 0)));
		PlayFor(10);
		Assert.Equal(PanelType.MULTIPLAYER_RESULT, Panel);
		// With MultiTime1 the match lasts 20 to 21 seconds of game time, so the two PlayFor calls
		// (25 s) always reach the result.
		Assert.InRange(Time.time - start, 20f, 21f);
		// The winner text and counters are only checked once the connection is closed and input is
		// no longer ignored.
		RunUntil(() => !multi.IsConnected() && !ButtonsManager.IsIgnore, 5);
		EngineHost.Run(0.1f);
		int me = Bars[0].score, bot = Bars[1].score;
		Assert.All(Bars[0].slots, s => Assert.True(s.characterToFill.color.a == 1 && s.characterToFill.transform.localScale == Vector3.one));
		Assert.Equal(me > bot ? "Ola" : me < bot ? Bars[1].playerName : "DRAW", multi.resultScript.winnerText.text);
		Assert.Equal(me > bot ? 1 : 0, Pref("PlayerWinsGamesCounter"));
		Assert.Equal(me < bot ? 1 : 0, Pref("PlayerLosesGamesCounter"));
		Click("HomeOrResult");
		Assert.Equal(PanelType.MENU, Panel);
		Do("click ShowMultiplayer;click ResetScores");
		Assert.Equal(PanelType.RESET_MULTIPLAYER_STATS, Panel);
		Click("ResetScoresYES");
		Assert.Equal(PanelType.MULTIPLAYER_MODE, Panel);
		Assert.Equal(0, Pref("PlayerWinsGamesCounter") + Pref("PlayerLosesGamesCounter"));
	}

	// The other player: the start run as its own process at wall-clock pace, in a locale with a
	// decimal comma. Each status line it prints is answered with the next command: the script, then
	// single frames, and in play a key press whenever its part is on its mark until the time is up
	// (its game stands still between commands).
	sealed class Peer : IDisposable
	{
		readonly Process process;
		readonly Queue<string> script;
		readonly List<string> lines = new List<string>();
		/// <summary>
		/// Set by Dispose on the test thread and read by Drive on the reader thread.
		/// </summary>
		volatile bool quit;

		public Peer(string dataPath, string port, params string[] commands)
		{
			var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) {
				RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			start.Environment["GAME_DATA_PATH"] = dataPath;
			start.Environment["VALVITIX_PORT"] = port;
			// The child inherits this process's environment: GAME_FAST is dropped from it, and
			// LANG is set to a Polish locale, which uses a decimal comma.
			start.Environment.Remove("GAME_FAST");
			start.Environment["LANG"] = "pl_PL.UTF-8";
			script = new Queue<string>(commands);
			process = Process.Start(start);
			// A background thread, so a stuck reader cannot keep the test run alive.
			new Thread(Drive) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Drive adds lines from its own thread, so readers get a locked copy.
		/// </summary>
		public string[] Lines { get { lock(lines) return lines.ToArray(); } }

		void Drive()
		{
			string line;
			while((line = process.StandardOutput.ReadLine()) != null) {
				// Only status lines are kept and answered; every such line gets exactly one
				// command, so the child moves one step per line.
				if(!line.Contains(" lang ") && !line.StartsWith("no active")) {
					continue;
				}
				lock(lines) lines.Add(line);
				// The pattern accepts only digits and dots, so a line written with a decimal comma
				// would not match and the peer would only wait.
				Match m = Regex.Match(line, @"^\[GAMEPLAY\].* ([\d.]+)° from its mark \(window ([\d.]+)°\)");
				// Quit wins first, then the queued script. After that comes Space when the part is
				// within half the window of its mark, e.g. 3.1° against an 8° window (3.1 ≤ 4),
				// unless the clock reads zero. Otherwise the peer waits one frame.
				process.StandardInput.WriteLine(quit ? "quit" : script.Count > 0 ? script.Dequeue()
					: m.Success && Num(m.Groups[1]) <= Num(m.Groups[2]) / 2 && !line.Contains(" time 00:00:000") ? "key Space" : "wait 0.016");
			}
		}

		static float Num(Group g) => float.Parse(g.Value, CultureInfo.InvariantCulture);

		public void Dispose()
		{
			quit = true;
			// The peer gets ten seconds to react to quit before it is killed.
			if(!process.WaitForExit(10000)) {
				process.Kill();
			}
			process.Dispose();
		}
	}

	[Fact]
	public void TwoPlayersOverTheLan()
	{
		// The peer runs at real speed, so frames here must take real time too.
		EngineHost.RealTime = true;
		string port = FreePort().ToString();
		Env("VALVITIX_PORT", port);
		Do("click ShowMultiplayer;type PlayerName Host;click MultiTime1;click LAN");
		Assert.True(Shown("ConnectMultiAsServer") && Shown("ConnectMultiAsClient"));
		Click("ConnectMultiAsServer");
		Assert.Contains("hosting a room on port " + port, Log);
		// The peer's data lives under dir, so Dispose removes it as well.
		using(var peer = new Peer(Path.Combine(dir, "peer"), port, "click ShowMultiplayer", "type PlayerName Guest", "click LAN", "click ConnectMultiAsClient")) {
			RunUntil(() => Panel == PanelType.GAMEPLAY, 30);
			Assert.Equal("Guest", multi.GetPlayerName(1));
			string form = fm.GetFormName();
			PlayFor(25);
			Assert.Equal(PanelType.MULTIPLAYER_RESULT, Panel);
			Assert.True(Bars[0].score > 0 && Bars[1].score > 0, "progress of both sides on the server");
			// The negative lookahead skips result lines that still read "...", waiting for the
			// final text.
			RunUntil(() => !multi.IsConnected() && peer.Lines.Any(l => Regex.IsMatch(l, @"^\[MULTIPLAYER_RESULT\].* result: (?!\.\.\.)")), 35);
			EngineHost.Run(0.1f);
			string[] play = peer.Lines.Where(l => l.StartsWith("[GAMEPLAY]")).ToArray();
			Assert.Contains(" | " + form + " parts left", play[0]);
			// Every play line the guest printed shows a clock between 00:00 and 00:20.
			Assert.All(play, l => Assert.Matches(@" time 00:(1\d|0\d|20):", l));
			Assert.Contains(play, l => Regex.IsMatch(l, @"\| Guest [1-9]\d* .* vs Host [1-9]\d* "));
			string result = peer.Lines.Last(l => l.StartsWith("[MULTIPLAYER_RESULT]"));
			Assert.Equal(multi.resultScript.winnerText.text, Regex.Match(result, @" result: (.*) wins").Groups[1].Value);
		}
	}

	// The bot stands in only on the server: a LAN room waits for a real player.
	[Fact]
	public void NoBotOnTheLan()
	{
		Env("VALVITIX_PORT", FreePort().ToString());
		Do("click ShowMultiplayer;click LAN;click ConnectMultiAsServer");
		InRoom();
		// Eight seconds is well past the 5.5 s in which the bot joins on the server.
		EngineHost.Run(8);
		Assert.False(multi.isBotEnabled || multi.isGameStarted);
		Assert.Equal(PanelType.MULTIPLAYER_CONNECTING, Panel);
		Click("Back");
		Assert.Equal(PanelType.MULTIPLAYER_MODE, Panel);
		Assert.False(multi.IsConnected());
	}

	// A match lost to the bot: one more loss saved for the player, one more win under the bot's
	// name, counted once even when the result screen is left.
	[Fact]
	public void LostMatchIsCountedOnce()
	{
		Saved(("PlayerLosesGamesCounter", 2), ("PlayerWinsGamesCounter", 4));
		ConnectAlone();
		RunUntil(() => multi.isGameStarted, 10);
		string bot = multi.GetPlayerName(1);
		int botWins = multi.GetPlayerWinGames(1);
		RunUntil(() => Panel == PanelType.MULTIPLAYER_RESULT, 25);
		RunUntil(() => !multi.IsConnected() && !ButtonsManager.IsIgnore, 5);
		EngineHost.Run(0.1f);
		// Nothing taps in this test, so the bot must win.
		Assert.True(Bars[1].score > Bars[0].score);
		Assert.Equal(bot, multi.resultScript.winnerText.text);
		Assert.Equal(3, Pref("PlayerLosesGamesCounter"));
		Assert.Equal(4, Pref("PlayerWinsGamesCounter"));
		// The bot's wins are stored under a key ending in its own name.
		Assert.Equal(botWins + 1, Pref("PlayerWinsGamesCounter" + bot));
		Click("HomeOrResult");
		Assert.Equal(PanelType.MENU, Panel);
		// Leaving the result screen must not count the match a second time.
		Assert.Equal(3, Pref("PlayerLosesGamesCounter"));
		Assert.Equal(botWins + 1, Pref("PlayerWinsGamesCounter" + bot));
	}
}
