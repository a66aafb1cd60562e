// Stand-in for the Unity player (not Unity): starts the Logo scene, runs frames in real time, takes
// typed commands from standard input and prints what the screen shows.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Host
{
	public static bool quit;

	public static void Main(string[] args)
	{
		string web = "http://127.0.0.1:8080/", prefs = ".";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--web") web = args[i + 1];
			else if (args[i] == "--prefs") prefs = args[i + 1];
		}
		Setup(web, prefs);
		SceneManager.LoadScene("Logo");

		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		var clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while (!quit)
		{
			double now = clock.Elapsed.TotalSeconds;
			EngineLoop.RunFrame((float)Math.Min(now - last, 0.1));
			last = now;
			// One command a frame, as a user acts: a key or click takes effect before the next.
			if (now >= waitUntil && !quit && lines.TryTake(out string line))
			{
				string output = Execute(line, out float wait);
				if (output.Length > 0) Console.WriteLine(output);
				waitUntil = now + wait;
			}
			if (lines.IsCompleted && now >= waitUntil) quit = true;
			Thread.Sleep(Math.Max(1, 33 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
		}
	}

	/// <summary>
	/// Points the game at the given web server (and its host for the room server and the ping),
	/// keeps PlayerPrefs in the given folder and registers the scenes and prefabs.
	/// </summary>
	public static void Setup(string web, string prefsDir)
	{
		string host = new Uri(web).Host;
		WebProtocolManager.WEB_URL = web;
		CommOptions.ServerDefine.AddressDefault = host;
		CommOptions.ServerDefine.setAddressToDefault();
		CommOptions.ServerDefine.DBAddress = web.TrimEnd('/');
		CommOptions.ServerDefine.DBip = host;
		PlayerPrefs.FilePath = Path.Combine(prefsDir, "PlayerPrefs.txt");
		Application.quitting += () => quit = true;
		Scenes.Register();
	}

	/// <summary>
	/// Runs one typed command; gives what it prints, and in wait the seconds to wait before the next.
	/// </summary>
	public static string Execute(string line, out float wait)
	{
		wait = 0;
		string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		string rest = w.Length > 1 ? line.Trim().Substring(line.Trim().IndexOf(' ') + 1) : "";
		try
		{
			switch (w[0])
			{
				case "show": return Show(w.Length > 1 ? Find(w[1]) : null);
				case "scene": return SceneManager.GetActiveScene().name;
				case "quit": quit = true; return "";
				case "wait": wait = float.Parse(rest, CultureInfo.InvariantCulture); return "";
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); return "";
				case "pause": EngineLoop.SendApplicationPause(true); return "";
				case "keyboard":
					if (TouchScreenKeyboard.current == null) return "no keyboard is open";
					TouchScreenKeyboard.current.Finish(rest);
					return "";
				case "click": return Click(Find(w[1]));
				case "toggle":
					Toggle t = Need<Toggle>(w[1]);
					t.isOn = !t.isOn;
					return "";
				case "slide": Need<Slider>(w[1]).value = float.Parse(w[2], CultureInfo.InvariantCulture); return "";
				case "type":
					InputField input = Need<InputField>(w[1]);
					input.text = w.Length > 2 ? w[2] : "";
					input.onEndEdit.Invoke(input.text);
					return "";
			}
			return "unknown command: " + w[0];
		}
		catch (Exception e)
		{
			return e.Message;
		}
	}

	/// <summary>The control at path, which must be shown: a user can't reach a hidden one.</summary>
	static T Need<T>(string path) where T : Component
	{
		if (!Find(path).activeInHierarchy) throw new Exception(path + " is not shown");
		T c = Find(path).GetComponent<T>();
		if (c == null) throw new Exception(path + " has no " + typeof(T).Name);
		return c;
	}

	/// <summary>
	/// A path of object names joined by '/', from a root object of the scene or of the kept objects.
	/// Where names repeat, the last shown one counts: it is drawn on top, as a popup over another.
	/// </summary>
	public static GameObject Find(string path)
	{
		Transform found = null;
		foreach (string name in path.Split('/'))
		{
			Transform next = null;
			int count = found == null ? EngineLoop.Roots.Count : found.childCount;
			for (int i = count - 1; i >= 0 && (next == null || !next.gameObject.activeSelf); i--)
			{
				Transform t = found == null ? EngineLoop.Roots[i].transform : found.GetChild(i);
				if (t.name == name && (next == null || t.gameObject.activeSelf)) next = t;
			}
			if (next == null) throw new Exception("no object " + path);
			found = next;
		}
		return found.gameObject;
	}

	static string Click(GameObject go)
	{
		if (!go.activeInHierarchy) return go.name + " is not shown";
		Button b = go.GetComponent<Button>();
		if (b != null)
		{
			if (!b.interactable) return go.name + " is not interactable";
			b.onClick.Invoke();
			return "";
		}
		Toggle t = go.GetComponent<Toggle>();
		if (t == null) return go.name + " is not a button";
		t.isOn = !t.isOn;
		return "";
	}

	public static string Show(GameObject from)
	{
		var sb = new StringBuilder();
		if (from != null) Show(from.transform, 0, sb);
		else foreach (GameObject root in EngineLoop.Roots) Show(root.transform, 0, sb);
		return sb.ToString().TrimEnd();
	}

	static bool Show(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return false;
		int at = sb.Length;
		sb.Append(' ', depth * 2).Append(t.name);
		string what = Describe(t.gameObject);
		sb.Append(what).Append('\n');
		bool any = what.Length > 0;
		for (int i = 0; i < t.childCount; i++) any |= Show(t.GetChild(i), depth + 1, sb);
		if (!any) sb.Length = at;
		return any;
	}

	static string Describe(GameObject go)
	{
		var sb = new StringBuilder();
		InputField input = go.GetComponent<InputField>();
		Text text = go.GetComponent<Text>();
		if (input != null) sb.Append(" input \"").Append(input.text).Append('"');
		else if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
		Button button = go.GetComponent<Button>();
		if (button != null) sb.Append(button.interactable ? " [button]" : " [button, off]");
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle != null) sb.Append(toggle.isOn ? " [x]" : " [ ]");
		Slider slider = go.GetComponent<Slider>();
		if (slider != null) sb.AppendFormat(CultureInfo.InvariantCulture, " <{0} of {1}..{2}>", slider.value, slider.minValue, slider.maxValue);
		Image image = go.GetComponent<Image>();
		if (image != null && image.sprite != null) sb.Append(" (").Append(image.sprite.name).Append(')');
		if (image != null && image.fillAmount < 1f) sb.AppendFormat(CultureInfo.InvariantCulture, " fill {0:0.00}", image.fillAmount);
		return sb.ToString();
	}
}
