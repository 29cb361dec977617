// Stand-in for Unity's scripting API: Application, scenes, PlayerPrefs, Resources, TextAsset, WWW/WWWForm, AssetBundle, Caching, Debug, Screen, Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's runtime services with local files, the console and System.Net.Http. A scene
	/// load is queued on EngineLoop. When it runs, it unloads the current scene, runs any builder
	/// registered under that name and sends OnLevelWasLoaded with the scene's index in registration
	/// order. PlayerPrefs is read lazily from a tab-separated file under persistentDataPath and
	/// rewritten whole on each Set. Resources answers registered assets first and then text files
	/// under dataPath. WWW starts its request in the constructor and keeps the task in a shared
	/// list that WaitPending waits on.
	/// </summary>
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Thai = 36, Turkish = 37 }
	public enum LogType { Error = 0, Exception = 4 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Progress is only ever 0 or 1, whereas Unity reports values in between while the
		/// operation runs.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0f; } }
	}

	public static class Application
	{
		static readonly string s_root = Path.Combine(Path.GetTempPath(), "UnityStandIn");
		static string s_dataPath = Directory.GetCurrentDirectory(), s_persistent = Path.Combine(s_root, "persistent"), s_cache = Path.Combine(s_root, "cache");
		static readonly List<string> s_sceneNames = new List<string>();
		static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();

		// Stand-in hooks: the folders are settable (persistent and cache folders are made when read).
		public static string dataPath { get { return s_dataPath; } set { s_dataPath = value; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(s_persistent); return s_persistent; } set { s_persistent = value; } }
		public static string temporaryCachePath { get { Directory.CreateDirectory(s_cache); return s_cache; } set { s_cache = value; } }
		public static string streamingAssetsPath { get { return Path.Combine(s_dataPath, "StreamingAssets"); } }
		// Stand-in hooks: platform and language the run pretends to be on.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Korean;
		/// <summary>
		/// This is fixed at a LAN connection, whereas Unity reports the device's actual connection
		/// state.
		/// </summary>
		public static NetworkReachability internetReachability { get; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; private set; } = "";

		// Stand-in hook: build(), run when LoadLevel/LoadLevelAsync loads sceneName, puts the scene's objects in place.
		public static void RegisterSceneBuilder(string sceneName, Action build)
		{
			if (!s_sceneNames.Contains(sceneName)) s_sceneNames.Add(sceneName);
			s_builders[sceneName] = build;
		}

		public static void LoadLevel(string name) { EngineLoop.AtEndOfFrame(() => DoLoad(name)); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineLoop.AtEndOfNextFrame(() => { DoLoad(name); op.m_done = true; });
			return op;
		}

		static void DoLoad(string name)
		{
			EngineLoop.UnloadScene();
			// A name that was never registered still loads and is given the next index, whereas
			// Unity refuses a scene missing from the build settings and logs an error.
			if (!s_sceneNames.Contains(name)) s_sceneNames.Add(name);
			loadedLevelName = name;
			Console.WriteLine("[scene] " + name);
			if (s_builders.TryGetValue(name, out Action build)) build();
			Lifecycle.CallAllWithArg("OnLevelWasLoaded", s_sceneNames.IndexOf(name));
		}

		internal static void ResetScene() { loadedLevelName = ""; s_builders.Clear(); }

		// Quit and OpenURL are printed instead of acting on a device.
		public static void Quit() { Console.WriteLine("[quit]"); }
		public static void OpenURL(string url) { Console.WriteLine("[openurl] " + url); }
	}

	// Kept in PlayerPrefs.txt under persistentDataPath, one "type<TAB>key<TAB>value" line per key (key and value escaped).
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string s_file;

		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (s_values != null && s_file == file) return s_values;
				s_file = file;
				s_values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						s_values[key] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return s_values;
			}
		}

		/// <summary>
		/// Every change writes the whole file at once, whereas Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
			}
			File.WriteAllText(s_file, sb.ToString());
		}
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
		public string text { get { return new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd(); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] s_textExtensions = { ".txt", ".xml" };

		// Stand-in hook: makes Load(path) answer this asset (prefabs, textures, clips the scene would ship).
		public static void Register(string path, Object asset) { s_registered[path] = asset; }
		internal static void Clear() { s_registered.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_registered.TryGetValue(path, out Object o) && o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
			// As the engine: a prefab asked for by one of its component types answers that component.
			if (o is GameObject prefab && typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string ext in s_textExtensions)
			{
				string file = Path.Combine(Application.dataPath, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
			}
			return null;
		}

		/// <summary>
		/// This finishes at once and frees nothing, whereas Unity's operation runs over frames and
		/// unloads assets nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_done = true }; }
	}

	public sealed class AssetBundle : Object
	{
		readonly string m_path;
		AssetBundle(string path) { m_path = path; name = Path.GetFileName(path); }

		// A bundle file is read as a zip archive of its assets; text entries load as TextAssets, other kinds come from Resources.Register.
		public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? new AssetBundle(path) : null; }
		public Object Load(string name, Type type)
		{
			if (m_destroyed) return null;
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				try
				{
					using (ZipArchive zip = ZipFile.OpenRead(m_path))
					{
						ZipArchiveEntry e = zip.Entries.FirstOrDefault(x => string.Equals(Path.ChangeExtension(x.FullName, null), name, StringComparison.OrdinalIgnoreCase) || string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase))
							?? zip.Entries.FirstOrDefault(x => string.Equals(Path.GetFileNameWithoutExtension(x.Name), Path.GetFileNameWithoutExtension(name), StringComparison.OrdinalIgnoreCase));
						if (e != null)
							using (Stream s = e.Open())
							using (MemoryStream m = new MemoryStream()) { s.CopyTo(m); return new TextAsset(Path.GetFileNameWithoutExtension(e.Name), m.ToArray()); }
					}
				}
				catch (InvalidDataException) { }
			}
			return Resources.Load(name, type == typeof(TextAsset) ? typeof(Object) : type) is Object o && !(o is TextAsset) ? o : null;
		}
		/// <summary>
		/// The argument is ignored, and loaded objects stay alive, whereas Unity destroys them when
		/// it is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache()
		{
			string dir = Path.Combine(Application.temporaryCachePath, "Bundles");
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
			return true;
		}
	}

	// Fields sent url-encoded.
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	// Real HTTP GET/POST (System.Net.Http) and file:// reads, run in the background; a coroutine yielding it resumes when done.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient();
		static readonly List<Task> s_pending = new List<Task>();
		readonly Task m_task;
		readonly System.Threading.CancellationTokenSource m_cancel = new System.Threading.CancellationTokenSource();
		byte[] m_bytes;
		string m_error;
		bool m_disposed;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_task = Fetch(url, postData, headers);
			lock (s_pending) s_pending.Add(m_task);
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(url.Substring(7));
					if (File.Exists(path)) m_bytes = await File.ReadAllBytesAsync(path, m_cancel.Token);
					else m_error = "Couldn't open file " + path;
					return;
				}
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				using (HttpResponseMessage res = await s_http.SendAsync(req, m_cancel.Token))
				{
					m_bytes = await res.Content.ReadAsByteArrayAsync();
					if (!res.IsSuccessStatusCode) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { m_error = e is OperationCanceledException ? "aborted" : e.GetBaseException().Message; }
		}

		// Used by EngineLoop.RunUntil: waits (up to timeout) for requests in flight.
		internal static void WaitPending(TimeSpan timeout)
		{
			Task[] pending;
			lock (s_pending) { s_pending.RemoveAll(t => t.IsCompleted); pending = s_pending.ToArray(); }
			if (pending.Length > 0) Task.WaitAll(pending, timeout);
		}

		void Check() { if (m_disposed) throw new NullReferenceException("WWW class has already been disposed."); }
		internal bool DoneOrDisposed { get { return m_disposed || m_task.IsCompleted; } }

		public bool isDone { get { Check(); return m_task.IsCompleted; } }
		public float progress { get { Check(); return m_task.IsCompleted ? 1f : 0f; } }
		public string error { get { Check(); return m_task.IsCompleted ? m_error : null; } }
		public byte[] bytes { get { Check(); return m_task.IsCompleted ? m_bytes ?? new byte[0] : new byte[0]; } }
		public string text { get { Check(); return m_task.IsCompleted && m_bytes != null ? new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd() : ""; } }
		/// <summary>
		/// This always gives a new blank texture, whereas Unity decodes the downloaded image bytes
		/// into it.
		/// </summary>
		public Texture2D texture { get { Check(); return new Texture2D(); } }
		public void Dispose() { if (m_disposed) return; m_disposed = true; m_cancel.Cancel(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// The context is ignored, whereas Unity uses it to point at the object in the editor.
		/// </summary>
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	// Screen size is a stand-in value (settable through SetResolution).
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>
		/// The full-screen flag is ignored, whereas Unity applies it to the display.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public struct Touch
	{
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
	}

	// No touch screen, keyboard or mouse: nothing is ever touched or pressed.
	public static class Input
	{
		public static Vector3 mousePosition { get; }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static bool GetMouseButton(int button) { return false; }
	}

	public enum KeyCode { Escape = 27, A = 97 }
}
