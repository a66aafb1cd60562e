// Stand-in for the Unity engine (not Unity): prefs, input, application, screen, keyboard, ping, WWW,
// resources and assets, text measuring, animator/animation/audio, Android Java classes and scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Kept in a text file (FilePath), one "key TAB type:value" line each.</summary>
	public static class PlayerPrefs
	{
		/// <summary>
		/// The default file sits in the user's home folder and is shared by every program using
		/// this stub under that user, unlike Unity, which keeps prefs per company and product in
		/// the platform's own store, such as the registry on Windows or a plist on macOS.
		/// </summary>
		static string path = Path.Combine(Home(), ".playerprefs.txt");
		static Dictionary<string, string> prefs;

		static string Home()
		{
			string h = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			return string.IsNullOrEmpty(h) ? Directory.GetCurrentDirectory() : h;
		}

		public static string FilePath { get { return path; } set { path = value; prefs = null; } }

		static Dictionary<string, string> P
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int i = line.IndexOf('\t');
						if (i > 0) prefs[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
					}
				return prefs;
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, P.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
		}
		internal static void SaveIfLoaded() { if (prefs != null) Save(); }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c; }
				b.Append(c);
			}
			return b.ToString();
		}

		static string Get(string key, char type)
		{
			string v;
			return P.TryGetValue(key, out v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;
		}
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, 'i');
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetInt(string key, int value) { P[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static void SetString(string key, string value) { P[key] = "s:" + value; }
		public static bool HasKey(string key) { return P.ContainsKey(key); }
		public static void DeleteKey(string key) { P.Remove(key); }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		/// <summary>The key is down during the next frame.</summary>
		public static void PressKey(KeyCode key) { lock (queued) queued.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		internal static void NextFrame() { lock (queued) { down = new HashSet<KeyCode>(queued); queued.Clear(); } }
		internal static void Clear() { lock (queued) queued.Clear(); down.Clear(); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public static class Application
	{
		/// <summary>The machine's own platform.</summary>
		public static RuntimePlatform platform
		{
			get
			{
				// Only Player values come back here, never an Editor value or WebGLPlayer, and any
				// system other than Windows, macOS, Android or iOS reports LinuxPlayer; Unity
				// reports the platform the build or editor actually runs as.
				return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
					: OperatingSystem.IsAndroid() ? RuntimePlatform.Android : OperatingSystem.IsIOS() ? RuntimePlatform.IPhonePlayer : RuntimePlatform.LinuxPlayer;
			}
		}
		public static int targetFrameRate { get; set; } = -1;
		public static event Action quitting;
		/// <summary>Saves the prefs and raises quitting; the host ends the process.</summary>
		public static void Quit()
		{
			PlayerPrefs.SaveIfLoaded();
			if (quitting != null) quitting();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, unlike Unity, which reports the size of the actual screen or
		/// window, so layout that reads these sizes sees the same values on every machine.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public sealed class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
	}

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard last;
		/// <summary>The last opened keyboard that is not done (not Unity's own).</summary>
		public static TouchScreenKeyboard current { get { return last != null && !last.done ? last : null; } }
		public static TouchScreenKeyboard Open(string text) { return last = new TouchScreenKeyboard { text = text ?? "" }; }
		public string text { get; set; }
		public bool done { get; private set; }
		/// <summary>
		/// Nothing in this stub ever sets this to true, so a keyboard closed by Finish always reads
		/// as not canceled, unlike Unity, where a keyboard the user dismisses sets it.
		/// </summary>
		public bool wasCanceled { get; private set; }
		/// <summary>The user typed text and closed the keyboard (not Unity's own).</summary>
		public void Finish(string text) { this.text = text; done = true; }
	}

	/// <summary>A real ICMP round trip on a background task; time is -1 on failure.</summary>
	public sealed class Ping
	{
		volatile bool done;
		int ms = -1;
		public Ping(string address)
		{
			Task.Run(() =>
			{
				try
				{
					using (System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping())
					{
						PingReply r = p.Send(address, 3000);
						ms = r.Status == IPStatus.Success ? (int)r.RoundtripTime : -1;
					}
				}
				catch (Exception) { ms = -1; }
				done = true;
			});
		}
		public bool isDone { get { return done; } }
		public int time { get { return done ? ms : -1; } }
	}

	/// <summary>A real HTTP request on the thread pool: POST when postData is given, else GET.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		string err;
		byte[] data;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Task.Run(async () =>
			{
				try
				{
					using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
					{
						if (postData != null) req.Content = new ByteArrayContent(postData);
						if (headers != null)
							foreach (KeyValuePair<string, string> h in headers)
								if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
									req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						using (HttpResponseMessage res = await client.SendAsync(req, cancel.Token))
						{
							data = await res.Content.ReadAsByteArrayAsync();
							if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
						}
					}
				}
				catch (Exception e) { err = e.Message; }
				done = true;
			});
		}
		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>Sized from a PNG or JPEG header; other data gives an 8x8 texture, as Unity's "unknown image".</summary>
		public Texture2D texture
		{
			get
			{
				byte[] d = bytes;
				if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P') return new Texture2D(BE(d, 16, 4), BE(d, 20, 4));
				for (int i = 2; d.Length > 1 && d[0] == 0xFF && d[1] == 0xD8 && i + 9 < d.Length; i += 2 + BE(d, i + 2, 2))
					if (d[i] == 0xFF && d[i + 1] >= 0xC0 && d[i + 1] <= 0xC3) return new Texture2D(BE(d, i + 7, 2), BE(d, i + 5, 2));
				return new Texture2D(8, 8);
			}
		}
		static int BE(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | d[at + i]; return v; }
		public override bool keepWaiting { get { return !done; } }
		public void Dispose() { cancel.Cancel(); }
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public int width { get; private set; }
		public int height { get; private set; }
	}
	public class Sprite : Object
	{
		public Rect rect { get; set; } = new Rect(0f, 0f, 100f, 100f);
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}
	public class AudioClip : Object
	{
		/// <summary>Seconds; 0 for a placeholder.</summary>
		public float length { get; set; }
	}
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}
	public class Font : Object { }

	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>(), blanks = new Dictionary<string, Object>();
		public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Registers an asset for Load (not Unity's own). A GameObject becomes a template: out of the scene, no messages.</summary>
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
			GameObject g = asset as GameObject;
			if (g == null) return;
			Transform t = g.transform;
			if (t.par != null) { t.par.kids.Remove(t); t.par = null; }
			else if (g.scene) { EngineLoop.roots.Remove(g); g.scene = false; }
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(true))
			{
				b.live = false;
				b.Stop(c => true);
				b.CancelInvoke();
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		static Object Load(string path, Type type)
		{
			Object a;
			if (assets.TryGetValue(path, out a) && type.IsInstanceOfType(a)) return a;
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".txt", ".json", ".csv", "" })
				{
					string f = Path.Combine(Root, path + ext);
					if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
				}
			// Other types give null for an unknown path, as Unity does, but a Sprite or AudioClip
			// path with nothing registered gives a blank placeholder, cached per type and path so
			// repeated loads return the same object; Unity returns null for any missing asset, so
			// a null check on such a load never fires here.
			if (type != typeof(Sprite) && type != typeof(AudioClip)) return null;
			string key = type.Name + ":" + path;
			if (!blanks.TryGetValue(key, out a))
			{
				a = type == typeof(Sprite) ? new Sprite() : (Object)new AudioClip();
				a.name = path;
				blanks[key] = a;
			}
			return a;
		}
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIContent
	{
		public string text;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	/// <summary>Measures text by estimate: about 0.55 em per Latin character, 0.9 em for others.</summary>
	public class GUIStyle
	{
		public Font font;
		public FontStyle fontStyle;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;

		float Em { get { return fontSize > 0 ? fontSize : 14f; } }
		float Width(string line)
		{
			float w = 0f;
			foreach (char c in line) w += c < 0x0E00 ? 0.55f : 0.9f;
			return w * Em * (fontStyle == FontStyle.Bold || fontStyle == FontStyle.BoldAndItalic ? 1.1f : 1f);
		}
		static string[] Lines(GUIContent content) { return (content.text ?? "").Split('\n'); }

		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = Lines(content);
			return new Vector2(lines.Max(l => Width(l)), lines.Length * Em * 1.15f);
		}
		public float CalcHeight(GUIContent content, float width)
		{
			int n = 0;
			foreach (string l in Lines(content)) n += wordWrap && width > 0f ? Math.Max(1, (int)Math.Ceiling(Width(l) / width)) : 1;
			return n * Em * 1.15f;
		}
	}

	/// <summary>No state machine: AddEvent (not Unity's own) makes SetTrigger send a message after a delay.</summary>
	public class Animator : Behaviour
	{
		internal class Ev { public string trigger, method; public float time; }
		internal class Due { public Animator a; public string method; public double at; }
		internal static List<Due> pending = new List<Due>();
		List<Ev> events = new List<Ev>();

		/// <summary>time seconds after SetTrigger(trigger), SendMessage(method) on this object.</summary>
		public void AddEvent(string trigger, float time, string method) { events.Add(new Ev { trigger = trigger, time = time, method = method }); }
		public void SetTrigger(string name)
		{
			foreach (Ev e in events)
				if (e.trigger == name) pending.Add(new Due { a = this, method = e.method, at = Time.t + e.time });
		}
		internal static void FireDue()
		{
			foreach (Due d in pending.Where(x => x.at <= Time.t).OrderBy(x => x.at).ToList())
			{
				pending.Remove(d);
				if (!d.a.destroyed && d.a.go.activeInHierarchy) d.a.go.SendMessage(d.method);
			}
		}
	}

	/// <summary>A clip with no curves: playing from Play (or activation) through that frame, or for length seconds.</summary>
	public class Animation : MonoBehaviour
	{
		public bool playAutomatically = true;
		public float length;
		[NonSerialized] double start = -1;
		[NonSerialized] int frame = -1;

		public bool isPlaying { get { return isActiveAndEnabled && start >= 0 && (frame == Time.frameCount || Time.t < start + length); } }
		public bool Play()
		{
			if (!isActiveAndEnabled) return false;
			start = Time.t;
			frame = Time.frameCount;
			return true;
		}
		public void Rewind() { if (start >= 0) start = Time.t; }
		public void Stop() { start = -1; }
		void OnEnable() { if (playAutomatically) Play(); }
	}

	/// <summary>No sound is made: isPlaying follows Play/Stop, loop and the clip's length.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f, pitch = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] double end;
		[NonSerialized] int frame = -1;

		public bool isPlaying { get { return isActiveAndEnabled && (playing && loop || frame == Time.frameCount || Time.t < end); } }
		void Begin(AudioClip c)
		{
			end = Math.Max(end, Time.t + c.length / Math.Max(0.01f, Math.Abs(pitch)));
			frame = Time.frameCount;
		}
		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) return;
			playing = true;
			end = 0;
			Begin(clip);
		}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null && isActiveAndEnabled) Begin(clip); }
		public void Stop() { playing = false; end = 0; frame = -1; }
	}

	/// <summary>Reached only on Android: every member throws here.</summary>
	public class AndroidJavaObject : IDisposable
	{
		internal static Exception NotHere() { return new PlatformNotSupportedException("Android Java objects exist only on Android."); }
		public AndroidJavaObject(string className, params object[] args) { throw NotHere(); }
		public T Get<T>(string fieldName) { throw NotHere(); }
		public T GetStatic<T>(string fieldName) { throw NotHere(); }
		public void Call(string methodName, params object[] args) { throw NotHere(); }
		public T Call<T>(string methodName, params object[] args) { throw NotHere(); }
		public void Dispose() { throw NotHere(); }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string active = "";

		/// <summary>The host's builder for a scene (not Unity's own).</summary>
		public static void RegisterScene(string name, Action build) { builders[name] = build; }
		/// <summary>Takes effect at the start of the next frame.</summary>
		public static void LoadScene(string sceneName)
		{
			if (builders.ContainsKey(sceneName)) EngineLoop.pendingScene = sceneName;
			else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
		}
		public static Scene GetActiveScene() { return new Scene { name = active }; }
		internal static void Load(string name)
		{
			active = name;
			EngineLoop.LoadScene(builders[name]);
		}
	}
}
