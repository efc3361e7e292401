// Stands in for the Unity engine: the frame loop (EngineHost), Time, Input, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;
		public static bool RealTime;
		public static bool QuitRequested { get; internal set; }
		internal static int frame;
		internal static double time;
		internal sealed class Inv { public MonoBehaviour b; public string m; public double at; }
		internal static readonly List<Inv> invokes = new List<Inv>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object o, double at)> doomed = new List<(Object, double)>();

		// Destroys every object (OnDisable/OnDestroy run), clears time, input, invokes and coroutines,
		// and reloads PlayerPrefs from dataPath (null: env GAME_DATA_PATH or a default folder).
		public static void Reset(string dataPath = null)
		{
			foreach (var g in World.all.ToArray()) if (!g.dead && g.tr.par == null) World.DestroyNow(g);
			World.all.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear();
			frame = 0; time = 0; QuitRequested = false;
			Input.Clear();
			Application.SetDataPath(dataPath);
			PlayerPrefs.Load();
		}

		public static void Frame()
		{
			frame++;
			time += FrameTime;
			Input.NextFrame();
			// One fixed step per frame, before Update, and no FixedUpdate message is ever sent;
			// Unity runs FixedUpdate at its own rate, zero or more times per frame.
			Resume(3);
			var bs = new List<MonoBehaviour>();
			foreach (var c in World.Active(typeof(MonoBehaviour))) bs.Add((MonoBehaviour)c);
			foreach (var b in bs) if (b.on && !b.dead && !b.started) { b.started = true; World.Send(b, "Start"); }
			foreach (var b in bs) if (b.on && !b.dead && b.started) World.Send(b, "Update");
			foreach (var i in invokes.ToArray()) {
				if (time < i.at - 1e-6 || !invokes.Contains(i)) continue;
				if (Object.IsNull(i.b)) { invokes.Remove(i); continue; }
				invokes.Remove(i);
				if (!World.Send(i.b, i.m)) Debug.LogError("Trying to Invoke method: " + i.b.GetType().Name + "." + i.m + " couldn't be called.");
			}
			Resume(0);
			foreach (var b in bs) if (b.on && !b.dead && b.started) World.Send(b, "LateUpdate");
			Resume(2);
			foreach (var d in doomed.ToArray()) if (time >= d.at - 1e-6) { doomed.Remove(d); Object.DestroyImmediate(d.o); }
		}

		public static void Run(float seconds)
		{
			double end = time + seconds - 1e-6, start = time;
			var sw = Stopwatch.StartNew();
			while (time < end && !QuitRequested) {
				Frame();
				if (RealTime) {
					double ahead = (time - start) - sw.Elapsed.TotalSeconds;
					if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
				}
			}
		}

		public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);
		public static void PressButton(string name) => Input.pendingButtons.Add(name);

		// The event system's finger: pointer down, up and click go to the enabled handlers on the named
		// active object (the most recently activated one), or on its nearest parent that has some.
		public static bool Tap(string objectName)
		{
			GameObject g = null;
			foreach (var o in World.all)
				if (!o.dead && o.name == objectName && o.activeInHierarchy && (g == null || o.stamp > g.stamp)) g = o;
			if (g == null) return false;
			var data = new EventSystems.PointerEventData(null) { pointerPress = g };
			Send<EventSystems.IPointerDownHandler>(g, h => h.OnPointerDown(data));
			Send<EventSystems.IPointerUpHandler>(g, h => h.OnPointerUp(data));
			Send<EventSystems.IPointerClickHandler>(g, h => h.OnPointerClick(data));
			return true;
		}

		static void Send<T>(GameObject g, Action<T> call)
		{
			for (var t = g.tr; t != null; t = t.par) {
				bool any = false;
				foreach (var c in t.go.comps.ToArray())
					if (c is T h && !c.dead && (!(c is Behaviour b) || b.isActiveAndEnabled)) {
						any = true;
						try { call(h); } catch (Exception e) { Debug.LogException(e); }
					}
				if (any) return;
			}
		}

		// The app going to the background (true) or coming back (false): OnApplicationPause to every
		// active behaviour.
		public static void ApplicationPause(bool paused)
		{
			foreach (var c in new List<Component>(World.Active(typeof(MonoBehaviour)))) World.Send((MonoBehaviour)c, "OnApplicationPause", paused);
		}

		internal static void QueueDestroy(Object o, float t) => doomed.Add((o, time + t));

		internal static void AddInvoke(MonoBehaviour b, string m, float t) => invokes.Add(new Inv { b = b, m = m, at = time + t });

		internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e, string method)
		{
			if (e == null) return null;
			if (b.go == null || !b.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = b, method = method, root = e };
			c.stack.Push(e);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void EndCo(Coroutine c) { c.done = true; coroutines.Remove(c); }
		internal static void StopAll(MonoBehaviour b) { foreach (var c in coroutines.ToArray()) if (c.owner == (object)b) EndCo(c); }

		static void Step(Coroutine c)
		{
			while (!c.done) {
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); EndCo(c); return; }
				if (c.done) return;
				if (!more) {
					c.stack.Pop();
					if (c.stack.Count == 0) { EndCo(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				c.afterFrame = frame;
				c.kind = y is WaitForSeconds w ? 1 : y is WaitForEndOfFrame ? 2 : y is WaitForFixedUpdate ? 3 : y is Coroutine ? 4 : 0;
				if (y is WaitForSeconds s) c.at = time + s.seconds;
				c.on = y as Coroutine;
				return;
			}
		}

		// phase 3: fixed step, 0: after Update (null, seconds, awaited coroutines), 2: end of frame.
		static void Resume(int phase)
		{
			foreach (var c in coroutines.ToArray()) {
				if (c.done) continue;
				bool go = phase == 3 ? c.kind == 3 && frame > c.afterFrame
					: phase == 2 ? c.kind == 2
					: c.kind == 0 && frame > c.afterFrame || c.kind == 1 && time >= c.at - 1e-6 && frame > c.afterFrame || c.kind == 4 && c.on.done;
				if (go) Step(c);
			}
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal int kind, afterFrame;
		internal double at;
		internal Coroutine on;
		internal bool done;
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	// One fixed frame of EngineHost.FrameTime; the real clock is the same game clock (deterministic).
	public static class Time
	{
		public static float time => (float)EngineHost.time;
		public static float deltaTime => EngineHost.FrameTime;
		public static float smoothDeltaTime => EngineHost.FrameTime;
		public static float realtimeSinceStartup => (float)EngineHost.time;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static HashSet<string> pendingButtons = new HashSet<string>(), buttons = new HashSet<string>();
		internal static void NextFrame()
		{
			up = down; down = pendingKeys; pendingKeys = new HashSet<KeyCode>();
			buttons = pendingButtons; pendingButtons = new HashSet<string>();
		}
		internal static void Clear() { pendingKeys.Clear(); down.Clear(); up.Clear(); pendingButtons.Clear(); buttons.Clear(); }
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		/// <summary>
		/// A key pressed through PressKey is down for one frame and up the next, so every press
		/// acts as an instant tap; Unity reports up only when the key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		/// <summary>
		/// True only on the frame of the press, the same as GetKeyDown, unlike Unity, where GetKey
		/// stays true for every frame the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) => down.Contains(key);
		public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
	}

	public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }
}
