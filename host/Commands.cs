// The touch screen's stand-in: one typed command a line (click, type, touch, key, wait, show, quit); the game plays between commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Commands
{
	const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	static readonly Assembly[] assemblies = { typeof(GameManager).Assembly, typeof(GameObject).Assembly, typeof(iTween).Assembly };

	public static void Run(TextReader input)
	{
		string line;
		while (!Application.QuitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try { if (!Do(line)) return; }
			catch (TargetInvocationException e)
			{
				Console.WriteLine("error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
				Console.Error.WriteLine(e.InnerException);
			}
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
	}

	static bool Do(string line)
	{
		var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "click": Click(w[1], w.Skip(2).ToArray()); break;
			case "type": Type(w[1], w.Length > 2 ? line.Substring(line.IndexOf(w[1]) + w[1].Length).Trim() : ""); break;
			case "touch":
				var p = new Vector2(Number(w[1]), Number(w[2]));
				Input.QueueTouch(p, TouchPhase.Began);
				Input.QueueTouch(p, TouchPhase.Ended);
				break;
			case "key":
				if (w[1] != "escape") throw new ArgumentException("only: key escape");
				Input.QueueKeyDown(KeyCode.Escape);
				break;
			case "wait": Play(Number(w[1])); return true;
			case "show": Show(); return true;
			case "quit": return false;
			default: throw new ArgumentException("commands: click, type, touch, key, wait, show, quit");
		}
		Play(0.2f);
		return true;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Plays that much game time, a tenth of a second at a time, until the game asks to quit.
	static void Play(float seconds)
	{
		for (float done = 0; done < seconds - 1e-4f && !Application.QuitRequested; done += 0.1f) EngineLoop.Run(Math.Min(0.1f, seconds - done));
	}

	// A button's call: the public method on the live instance (or the object in its fields), or a static one; a result is printed.
	static void Click(string path, string[] args)
	{
		var type = Parse(path, out int n, out var names);
		string name = names.Last();
		object target = null;
		string why = "";
		foreach (var field in names.Take(names.Count - 1)) { target = Member(target ?? Live(type, n), type, field); type = target.GetType(); }
		foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy))
		{
			var ps = m.GetParameters();
			if (m.Name != name || ps.Length != args.Length) continue;
			var values = new object[ps.Length];
			bool fits = true;
			for (int i = 0; i < ps.Length && fits; i++) fits = Arg(args[i], ps[i].ParameterType, out values[i], ref why);
			if (!fits) continue;
			var result = m.Invoke(m.IsStatic ? null : target ?? Live(type, n), values);
			if (m.ReturnType != typeof(void)) Console.WriteLine("= " + (result == null ? "null" : Convert.ToString(result, CultureInfo.InvariantCulture)));
			return;
		}
		throw new MissingMethodException(type.Name + "." + name + " taking " + args.Length + " argument(s) like those " + why);
	}

	static bool Arg(string s, System.Type p, out object value, ref string why)
	{
		value = null;
		try
		{
			if (p == typeof(string)) value = s;
			else if (p.IsEnum) value = Enum.Parse(p, s);
			else if (p.IsPrimitive) value = Convert.ChangeType(s, p, CultureInfo.InvariantCulture);
			else value = Fit(Value(s), p);
			return value == null || p.IsInstanceOfType(value);
		}
		catch (Exception e) when (!(e is TargetInvocationException)) { why = "(" + e.Message + ")"; return false; }
	}

	static object Fit(object o, System.Type p)
	{
		if (o is GameObject g && typeof(Component).IsAssignableFrom(p)) return g.GetComponent(p);
		if (o is Component c && p == typeof(GameObject)) return c.gameObject;
		return o;
	}

	// Typing into the Text or InputField held in that field ("keyboard" types into the on-screen keyboard opened last).
	static void Type(string path, string text)
	{
		if (path == "keyboard") { TouchScreenKeyboard.Submit(text); return; }
		var o = Value(path);
		if (o is GameObject g) o = (object)g.GetComponent<InputField>() ?? g.GetComponent<Text>();
		if (o is InputField f) f.text = text;
		else if (o is Text t) t.text = text;
		else throw new ArgumentException(path + " holds no Text or InputField");
	}

	// "Type", "Type#n" (the n-th live instance) or "Type.field.field...".
	static object Value(string path)
	{
		var type = Parse(path, out int n, out var names);
		object o = Live(type, n);
		foreach (var field in names) { o = Member(o, type, field); type = o?.GetType(); }
		return o;
	}

	// The longest leading part that names a type (nested types as Outer.Inner or Outer+Inner, optional #n), and the names after it.
	static System.Type Parse(string path, out int n, out List<string> names)
	{
		var parts = path.Split('.');
		for (int k = parts.Length; k > 0; k--)
		{
			string head = string.Join("+", parts, 0, k);
			int hash = head.IndexOf('#');
			n = 0;
			if (hash >= 0 && !int.TryParse(head.Substring(hash + 1), out n)) continue;
			if (hash >= 0) head = head.Substring(0, hash);
			foreach (var a in assemblies)
				foreach (var t in a.GetTypes())
					if (t.FullName == head || t.FullName == t.Namespace + "." + head) { names = parts.Skip(k).ToList(); return t; }
		}
		throw new ArgumentException("no type named in " + path);
	}

	// The live instance: a component on an active object, the most recent one unless #n picks the n-th.
	static object Live(System.Type type, int n)
	{
		var all = UnityEngine.Object.FindObjectsOfType(type);
		if (all.Length == 0) throw new InvalidOperationException("no live " + type.Name);
		return n > 0 ? all[n - 1] : all[all.Length - 1];
	}

	static object Member(object o, System.Type type, string name)
	{
		for (var t = type; t != null; t = t.BaseType)
		{
			var f = t.GetField(name, Declared);
			if (f != null) return f.GetValue(o);
			var p = t.GetProperty(name, Declared);
			if (p != null) return p.GetValue(o);
		}
		throw new MissingMemberException(type.Name, name);
	}

	static void Show()
	{
		Console.WriteLine("scene: " + string.Join(", ", SceneManager.LoadedScenes));
		var popups = new List<string>();
		foreach (var o in UnityEngine.Object.FindObjectsOfType(typeof(Component)))
			for (var t = o.GetType(); t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(BoxCtrl<>)) popups.Add(o.GetType().Name);
		foreach (GameObject g in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			if (g.name.EndsWith("Box") || g.name.EndsWith("Popup")) popups.Add(g.name);
		Console.WriteLine("popups: " + string.Join(", ", popups));
		foreach (Text t in UnityEngine.Object.FindObjectsOfType(typeof(Text)))
			if (t.enabled && !string.IsNullOrEmpty(t.text)) Console.WriteLine("Text: " + PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"));
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
