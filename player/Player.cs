// The start: does the Unity player's part. It builds a scene, runs frames at 60 per second of game
// time, turns typed lines into input and prints what changed on the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Player
{
	Dictionary<string, string> _shown = new Dictionary<string, string>();
	string _console = "";

	// Points the engine at the shipped data and a save folder, and loads a scene.
	public Player(string scene, string saveDir, string dataPath = null)
	{
		string src = FindSource();
		EngineHost.Reset();
		EngineHost.ResourcesPath = Path.Combine(src, "Resources");
		EngineHost.SetPaths((dataPath ?? src).Replace('\\', '/'), saveDir);
		EngineHost.SetScreen(1920, 1080);
		Directory.CreateDirectory(saveDir);
		Scenes.Register();
		EngineHost.LoadScene(scene);
	}

	static string FindSource()
	{
		for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
			if (File.Exists(Path.Combine(dir, "src", "Assembly-CSharp.csproj")))
				return Path.Combine(dir, "src");
		throw new DirectoryNotFoundException("src/ not found above " + AppContext.BaseDirectory);
	}

	public static T Find<T>() where T : Component => (T)Find(typeof(T).Name);

	static Component Find(string typeName)
	{
		Component found = null;
		foreach (GameObject go in EngineHost.Objects)
			foreach (Component c in go.Components)
				if (c.GetType().Name == typeName && (found == null || (go.activeInHierarchy && !found.gameObject.activeInHierarchy)))
					found = c;
		return found ?? throw new ArgumentException("no component " + typeName);
	}

	// One typed line; returns false once the game has quit.
	public bool Do(string line)
	{
		string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return true;
		switch (w[0])
		{
			case "key": EngineHost.PressKey(Key(w[1])); break;
			case "hold": EngineHost.HoldKey(Key(w[1]), Num(w[2])); break;
			case "rclick": EngineHost.ReleaseMouse(1); break;
			case "wheel": EngineHost.Scroll(Num(w[1])); break;
			case "call": Call(w[1], w.Length > 2 ? w[2] : null); break;
			case "set": Set(w[1], w[2]); break;
			case "wait": EngineHost.Run(Num(w[1])); return !EngineHost.QuitRequested;
			case "quit": Application.Quit(); return false;
			default: tse_ui_Console console = Find<tse_ui_Console>(); Handler(() => console.onInputText(line.Trim())); break;
		}
		EngineHost.Run(1f);
		return !EngineHost.QuitRequested;
	}

	static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static object Arg(Type t, string s) => t == typeof(string) ? s : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

	// What a scene button does when clicked: the public handler on the scene's component.
	static void Call(string target, string arg)
	{
		string[] p = target.Split('.');
		object c = Find(p[0]);
		// Component.field.Method: a method of the object a field holds, as a button wired to
		// GameObject.SetActive does (`call LMGame._Guide.SetActive false`).
		if (p.Length == 3)
			c = c.GetType().GetField(p[1]).GetValue(c);
		MethodInfo m = c.GetType().GetMethods().First(x => x.Name == p[^1] && x.GetParameters().Length == (arg == null ? 0 : 1));
		object[] args = arg == null ? null : new[] { Arg(m.GetParameters()[0].ParameterType, arg) };
		Handler(() => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null));
	}

	// As Unity's event system does with a UI handler that throws: the exception is logged and the game goes on.
	static void Handler(Action handler)
	{
		try { handler(); }
		catch (Exception e) { EngineHost.Exceptions.Add(e); Console.Error.WriteLine(e); }
	}

	// What typing into a field or dragging a slider does: the value is set and the wired handler runs.
	static void Set(string target, string value)
	{
		string[] p = target.Split('.', '[', ']');
		Component c = Find(p[0]);
		object o = c.GetType().GetField(p[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c);
		if (p.Length > 2 && p[2] != "")
			o = ((IList)o)[int.Parse(p[2])];
		if (o is InputField input)
		{
			input.text = value;
			input.onEndEdit?.Invoke(value);
		}
		else if (o is Slider slider)
			slider.value = Num(value);
		else if (o is Scrollbar bar)
			bar.value = Num(value);
		else
			throw new ArgumentException(target + " is not an input field, slider or scrollbar");
	}

	static string PathOf(Transform t) => t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;

	// What is on the screen now: active texts, shown sprites, animator states.
	public Dictionary<string, string> Shown()
	{
		Dictionary<string, string> now = new Dictionary<string, string>();
		foreach (GameObject go in EngineHost.Objects)
		{
			if (!go.activeInHierarchy)
				continue;
			foreach (Component c in go.Components)
			{
				string v = c switch {
					Text t when !string.IsNullOrEmpty(t.text) => "\"" + t.text.Replace("\n", "\\n") + "\"",
					Image i when (i.overrideSprite ?? i.sprite) != null => "[" + (i.overrideSprite ?? i.sprite).name + "]",
					SpriteRenderer r when r.sprite != null => "[" + r.sprite.name + "]",
					Animator a when a.currentStateName != "" => "(" + a.currentStateName + ")",
					_ => null
				};
				if (v != null)
					now[PathOf(go.transform) + " " + c.GetType().Name] = v;
			}
		}
		return now;
	}

	// The changes since the last print, and the console lines added since then.
	public string Changes()
	{
		StringBuilder sb = new StringBuilder();
		Dictionary<string, string> now = Shown();
		foreach (KeyValuePair<string, string> kv in now)
			if (!_shown.TryGetValue(kv.Key, out string old) || old != kv.Value)
				sb.AppendLine("  " + kv.Key + " " + kv.Value);
		foreach (string gone in _shown.Keys.Where(k => !now.ContainsKey(k)))
			sb.AppendLine("  " + gone + " -");
		_shown = now;
		string console = tse_GameMgr.GetInstance.GetConsoleMgr()?.getConsoleText() ?? "";
		string added = console.StartsWith(_console) ? console.Substring(_console.Length) : console;
		foreach (string l in added.Split('\n', StringSplitOptions.RemoveEmptyEntries))
			sb.AppendLine("console" + l);
		_console = console;
		return sb.ToString();
	}

	static void Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		string scene = args.Length > 0 && !args[0].StartsWith("--") ? args[0] : "main";
		int s = Array.IndexOf(args, "--save");
		string save = s >= 0 ? args[s + 1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "convenience-store-novel");
		Player player = new Player(scene, save);
		EngineHost.Run(1f);
		Console.Write(player.Changes());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			bool running = player.Do(line);
			Console.Write(player.Changes());
			if (!running)
				return;
		}
		Application.Quit();
	}
}
