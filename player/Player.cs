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

	// One typed line; returns false once the game has quit. A line the player can't carry out
	// prints what is wrong with it and changes nothing.
	public bool Do(string line)
	{
		string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return true;
		try
		{
			switch (w[0])
			{
				case "key": EngineHost.PressKey(Key(Word(w, 1, "a key name"))); break;
				case "hold": EngineHost.HoldKey(Key(Word(w, 1, "a key name")), Num(Word(w, 2, "seconds"))); break;
				case "rclick": EngineHost.ReleaseMouse(1); break;
				case "wheel": EngineHost.Scroll(Num(Word(w, 1, "a number"))); break;
				case "call": Call(Word(w, 1, "Component.Method"), w.Length > 2 ? w[2] : null); break;
				case "set": Set(Word(w, 1, "Component.field"), w.Length > 2 ? w[2] : ""); break;
				case "wait": EngineHost.Run(Num(Word(w, 1, "seconds"))); return !EngineHost.QuitRequested;
				case "quit": Application.Quit(); return false;
				default: tse_ui_Console console = Find<tse_ui_Console>(); Handler(() => console.onInputText(line.Trim())); break;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException)
		{
			Console.WriteLine("? " + e.Message);
			return true;
		}
		EngineHost.Run(1f);
		return !EngineHost.QuitRequested;
	}

	static string Word(string[] w, int i, string what) => i < w.Length ? w[i] : throw new ArgumentException(w[0] + " needs " + what);

	static KeyCode Key(string name) => Enum.TryParse(name, true, out KeyCode key) ? key : throw new ArgumentException("no key " + name);

	static float Num(string s) => float.TryParse(s, CultureInfo.InvariantCulture, out float v) ? v : throw new ArgumentException("not a number: " + s);

	static object Arg(Type t, string s)
	{
		try { return t == typeof(string) ? s : Convert.ChangeType(s, t, CultureInfo.InvariantCulture); }
		catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { throw new ArgumentException("not a " + t.Name + ": " + s); }
	}

	static object Field(object c, string name) =>
		(c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new ArgumentException("no field " + c.GetType().Name + "." + name)).GetValue(c);

	// What a scene button does when clicked: the public handler on the scene's component. Where
	// the scene has buttons that make this call, it runs only while one of them is on the screen
	// and not greyed out, as only a click on it can make it.
	static void Call(string target, string arg)
	{
		string[] p = target.Split('.');
		object c = Find(p[0]);
		// Component.field.Method: a method of the object a field holds, as a button wired to
		// GameObject.SetActive does (`call LMGame._Guide.SetActive false`). No button makes such
		// a call on a button that the game shows, hides or greys.
		if (p.Length == 3)
		{
			c = Field(c, p[1]);
			if (Scenes.Clicks.Keys.Any(b => ReferenceEquals(b.gameObject, c) || ReferenceEquals(b, c)))
				throw new ArgumentException("no button for " + target);
		}
		MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == p[^1] && x.GetParameters().Length == (arg == null ? 0 : 1))
			?? throw new ArgumentException("no method " + target + (arg == null ? " without an argument" : " with an argument"));
		object[] args = arg == null ? null : new[] { Arg(m.GetParameters()[0].ParameterType, arg) };
		List<Button> buttons = Scenes.Clicks.Where(k => k.Value.Call == target && Equals(k.Value.Arg, args?[0]) && k.Value.OnPage).Select(k => k.Key).ToList();
		if (buttons.Count > 0 && !buttons.Any(b => b.gameObject.activeInHierarchy && b.interactable))
			throw new ArgumentException("no button for " + target + (arg == null ? "" : " " + arg) + " on the screen");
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
		object o = Field(Find(p[0]), Word(p, 1, "a field"));
		if (p.Length > 2 && p[2] != "")
			o = o is IList list ? list[int.Parse(p[2])] : throw new ArgumentException(target + " is not a list");
		if (o is InputField input)
		{
			input.text = value;
			Handler(() => input.onEndEdit?.Invoke(value));
		}
		else if (o is Slider slider)
		{
			float v = Num(value);
			Handler(() => slider.value = v);
		}
		else if (o is Scrollbar bar)
		{
			float v = Num(value);
			Handler(() => bar.value = v);
		}
		else
			throw new ArgumentException(target + " is not an input field, slider or scrollbar");
	}

	static string PathOf(Transform t) => t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;

	// What is on the screen now: active texts, shown sprites, animator states, and the buttons
	// that the game shows, hides or greys, with the call each makes.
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
					Button b when Scenes.Clicks.TryGetValue(b, out Scenes.Click click) && click.OnPage =>
						(b.interactable ? "" : "greyed ") + "call " + click.Call + (click.Arg == null ? "" : " " + click.Arg),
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
		// The console keeps its last 100 lines, so old lines drop off its front.
		string console = tse_GameMgr.GetInstance.GetConsoleMgr()?.getConsoleText() ?? "";
		string kept = _console;
		while (!console.StartsWith(kept))
			kept = kept.Contains('\n') ? kept.Substring(kept.IndexOf('\n') + 1) : "";
		string added = console.Substring(kept.Length);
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
