using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: its own PlayerPrefs folder, the start's scene loaded afresh, the console captured.
public abstract class Game : IDisposable
{
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "formgame-test-" + Guid.NewGuid().ToString("N"));
	readonly TextWriter stdout = Console.Out;
	readonly StringWriter log = new StringWriter();

	protected Game()
	{
		Console.SetOut(log);
		EngineHost.RealTime = false;
		Load();
	}

	readonly Dictionary<string, string> env = new Dictionary<string, string>();

	// An environment setting for this test only.
	protected void Env(string name, string value)
	{
		if(!env.ContainsKey(name)) {
			env[name] = Environment.GetEnvironmentVariable(name);
		}
		Environment.SetEnvironmentVariable(name, value);
	}

	public virtual void Dispose()
	{
		foreach(var e in env) {
			Environment.SetEnvironmentVariable(e.Key, e.Value);
		}
		EngineHost.Reset(dir);
		EngineHost.RealTime = false;
		Console.SetOut(stdout);
		try { Directory.Delete(dir, true); } catch(IOException) { }
	}

	protected static FormsManager fm => FormsManager.Instance;
	protected static MultiplayerNetworkingManager multi => MultiplayerNetworkingManager.Instance;
	protected static PanelType Panel => fm.currentPanelType;
	protected static int Coins => CoinsManager.Instance.coins;
	protected static int Pref(string key) => PlayerPrefs.GetInt(key, -1);
	protected static bool Shown(string name) => GameObject.Find(name) != null;

	protected void Load()
	{
		GameScene.Load(dir);
		Program.Start();
	}

	// Progress saved as the game saves it, then the scene loaded again from the same folder.
	protected void Saved(params (string key, int value)[] prefs)
	{
		foreach(var p in prefs) {
			PlayerPrefs.SetInt(p.key, p.value);
		}
		Load();
	}

	protected int Mark() => log.ToString().Length;
	protected string Since(int mark) => log.ToString().Substring(mark);
	protected string Log => log.ToString();

	// The tap notes the sound manager played since mark.
	protected int[] Notes(int mark) =>
		Regex.Matches(Since(mark), @"\[Audio\] play (\d+)\b").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

	// Start commands separated by ';' plus "fail" and "finish" (see below).
	protected void Do(string commands)
	{
		foreach(string c in commands.Split(';')) {
			if(c == "fail") {
				Fail();
			} else if(c == "finish") {
				Finish();
			} else {
				Assert.Null(Program.Execute(c));
			}
		}
	}

	protected void Click(string name) => Do("click " + name);

	protected static void Step()
	{
		if(EngineHost.RealTime) {
			EngineHost.Run(EngineHost.FrameTime);
		} else {
			EngineHost.Frame();
		}
	}

	protected static PartScript Part => fm.currentForm.parts[fm.currentForm.parts.Length - fm.NeedToClick];
	protected static float Off => Vector3.Angle(Part.trans.position, Part.GetFlatPos());

	// Frame by frame until the current part is lo..hi degrees from its mark (and turning).
	protected static void WaitOff(float lo, float hi, bool turning = false)
	{
		for(int i = 0; i < 6000; i++) {
			if(Off >= lo && Off <= hi && (!turning || fm.currentForm.isOrbitRotate)) {
				return;
			}
			Step();
		}
		Assert.Fail("the part never came " + lo + "-" + hi + "° near its mark");
	}

	// A tap while the part is on its mark.
	protected void Hit(string how = "click Action")
	{
		WaitOff(0, fm.circleCorrectAngle / 2);
		Do(how);
	}

	// A tap while the part is well off its mark (no hint: a level from 3 on) -> GAMEOVER.
	protected void Fail()
	{
		WaitOff(fm.circleCorrectAngle + 5, fm.circleCorrectAngle + 40, true);
		Click("Action");
		Assert.Equal(PanelType.GAMEOVER, Panel);
	}

	protected void Finish()
	{
		while(Panel == PanelType.GAMEPLAY && fm.NeedToClick > 0) {
			Hit();
		}
		Assert.Equal(PanelType.LEVEL_COMPLETED, Panel);
	}

	// Multiplayer: taps each part on its mark for that long.
	protected static void PlayFor(float seconds)
	{
		for(float t = 0; t < seconds && Panel != PanelType.MULTIPLAYER_RESULT; t += EngineHost.FrameTime) {
			if(Panel == PanelType.GAMEPLAY && fm.NeedToClick > 0 && !ButtonsManager.IsIgnore && !multi.waitForEndOfGame && Off <= fm.circleCorrectAngle / 2) {
				EngineHost.Tap("Action");
			}
			Step();
		}
	}

	protected static void RunUntil(Func<bool> done, float seconds)
	{
		for(float t = 0; t < seconds && !done(); t += EngineHost.FrameTime) {
			Step();
		}
		Assert.True(done(), "not reached in " + seconds + " s");
	}

	protected static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	protected static List<int> Counts()
	{
		var counts = new List<int>();
		fm.CounterEvent += (type, value) => {
			if(type == CounterType.StartCounter && value > 0) {
				counts.Add(value);
			}
		};
		return counts;
	}
}
