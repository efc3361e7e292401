// Stands in for the Unity engine: Debug, Application, PlayerPrefs, Resources, SystemInfo, SceneManager, WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
		public static void LogError(object message) => Console.WriteLine("[Error] " + message);
		public static void LogException(Exception e) => Console.WriteLine("[Exception] " + e);
	}


	public static class Application
	{
		static string dataPath;
		internal static void SetDataPath(string path)
		{
			if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".formgame");
			Directory.CreateDirectory(path);
			dataPath = path;
		}
		/// <summary>
		/// Unity picks a folder per platform; this stub uses the path given to SetDataPath, else
		/// GAME_DATA_PATH, else .formgame in the user's home folder, and creates the folder.
		/// </summary>
		public static string persistentDataPath { get { if (dataPath == null) SetDataPath(null); return dataPath; } }
		public static bool runInBackground { get; set; } = true;
		public static void Quit() { Console.WriteLine("[Application] quit"); EngineHost.QuitRequested = true; }
	}

	public static class SystemInfo
	{
		public static string deviceName => Environment.MachineName;
		/// <summary>
		/// Gives the machine name in this stub, unlike Unity, which reports the device's hardware
		/// model here.
		/// </summary>
		public static string deviceModel => Environment.MachineName;
	}

	// Kept as "type<TAB>key<TAB>value" lines in persistentDataPath/playerprefs.txt, written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> map;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unesc(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		internal static void Load()
		{
			map = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath)) {
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Unesc(p[1]), v = Unesc(p[2]);
				var inv = CultureInfo.InvariantCulture;
				if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, inv, out int iv)) map[k] = iv;
				else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, inv, out float fv)) map[k] = fv;
				else if (p[0] == "s") map[k] = v;
			}
		}
		static Dictionary<string, object> Map { get { if (map == null) Load(); return map; } }
		public static void Save()
		{
			var b = new StringBuilder();
			foreach (var kv in Map) {
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(t).Append('\t').Append(Esc(kv.Key)).Append('\t').Append(Esc(v)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString());
		}
		static void Set(string key, object value) { Map[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Map.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Map.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Map.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Map.ContainsKey(key);
		public static void DeleteKey(string key) { if (Map.Remove(key)) Save(); }
		public static void DeleteAll() { Map.Clear(); Save(); }
	}

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text => content;
	}

	// Art is missing: a Sprite/Material/AudioClip/Texture2D path gives a blank placeholder named after the
	// path's last part (the same object on each load); a TextAsset is read from <output>/Resources/<path>.txt.
	public static class Resources
	{
		static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			if (loaded.TryGetValue((type, path), out var o) && !Object.IsNull(o)) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(TextAsset) || type == typeof(Object)) {
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				o = File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
			} else if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract) o = null;
			else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.one * 0.5f, 100);
			else o = (Object)Activator.CreateInstance(type, true);
			if (o == null) return null;
			o.name = name;
			return loaded[(type, path)] = o;
		}
	}

	// Fetches the url over HTTP in the background; isDone turns true when the answer (or the failure) is in.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] data;
		string err;
		Texture2D tex;
		public string url { get; }
		public WWW(string url)
		{
			this.url = url;
			task = Task.Run(async () => {
				try {
					using var r = await http.GetAsync(url);
					data = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				} catch (Exception e) { err = e.Message; data = new byte[0]; }
			});
		}
		public bool isDone => task.IsCompleted;
		public override bool keepWaiting => !isDone;
		public string error => isDone ? err : null;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => isDone ? Encoding.UTF8.GetString(data) : "";
		public Texture2D texture { get { if (!isDone) return new Texture2D(2, 2); if (tex == null) { tex = new Texture2D(2, 2); tex.LoadImage(data); } return tex; } }
		/// <summary>
		/// Does nothing in this stub, so a request still in flight keeps running, unlike Unity,
		/// whose Dispose aborts the pending request.
		/// </summary>
		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	// Scenes are not written: a load says which scene was asked for.
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Console.WriteLine("[Scene] load " + sceneName);
	}
}
