/*
 * Drives the game from text commands. The scene builders are registered and splash is loaded, then
 * lines are read one at a time until the input ends, Engine.quit turns true or a line reads quit.
 * Blank lines and lines starting with # are skipped. Other lines are echoed when reading from a
 * file or redirected input, and run turns each into an Engine call and a printed reply. An
 * exception from a command prints an error line and the loop goes on; PlayerPrefs are saved once
 * it stops.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

// Plays the Unity player's part: starts at "splash", then runs the commands read from stdin or the file named as the argument.
public static class Program
{
	public static void Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		bool echo = args.Length > 0 || Console.IsInputRedirected;
		Scenes.register();
		Engine.LoadScene("splash");
		string line;
		while (!Engine.quit && (line = input.ReadLine()) != null)
		{
			// Runs of spaces collapse, so "click a   b" looks up "a b".
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				continue;
			if (echo)
				Console.WriteLine("> " + line.Trim());
			if (w[0] == "quit")
				break;
			try
			{
				Console.WriteLine(run(w));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		PlayerPrefs.Save();
	}

	static string run(string[] w)
	{
		// Everything after the command word, rejoined with single spaces, is the object path for
		// click and show.
		string rest = w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1) : "";
		switch (w[0])
		{
			case "wait":
				Engine.Run(num(w[1]));
				return "t=" + Time.time.ToString("0.##", CultureInfo.InvariantCulture);
			case "click":
				GameObject g = find(rest);
				if (!g.activeInHierarchy)
					return "error: " + rest + " is inactive";
				Engine.Click(g);
				return "clicked " + rest;
			case "mouse":
				Engine.Mouse(num(w[1]), num(w[2]), w[3]);
				return "mouse " + w[3] + " at " + Input.mousePosition + " on screen";
			case "touch":
				// Numbers pair up as x and y, and an odd one left over is dropped, so "touch 1 2
				// 3" makes one finger at (1, 2).
				Vector3[] points = new Vector3[(w.Length - 1) / 2];
				for (int i = 0; i < points.Length; i++)
					points[i] = new Vector3(num(w[1 + 2 * i]), num(w[2 + 2 * i]), 0);
				Engine.Fingers(points);
				return points.Length + " fingers";
			case "key":
				KeyCode k;
				// A single digit names a number-row key, so "key 5" means Alpha5; the name match
				// ignores case.
				if (!Enum.TryParse(w[1].Length == 1 && char.IsDigit(w[1][0]) ? "Alpha" + w[1] : w[1], true, out k))
					return "error: no key " + w[1];
				Engine.Key(k);
				return "key " + k;
			case "show":
				return show(find(rest));
			case "menu":
				return menu(w);
			case "scene":
				List<string> roots = Engine.Roots().ConvertAll(r => r.name + (r.activeSelf ? "" : " (inactive)"));
				return "scene \"" + Application.loadedLevelName + "\": " + string.Join(", ", roots);
			default:
				return "error: unknown command " + w[0] + " (wait, click, mouse, touch, key, show, menu, scene, quit)";
		}
	}

	static float num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static GameObject find(string path)
	{
		GameObject g = Engine.Find(path);
		if (g == null)
			throw new ArgumentException("no object " + path);
		return g;
	}

	static string show(GameObject g)
	{
		// Tells apart an object that is off itself from one hidden only by an inactive parent.
		string s = g.name + (g.activeInHierarchy ? " active" : g.activeSelf ? " inactive (parent inactive)" : " inactive") + " at " + g.transform.position;
		foreach (Component c in g.GetComponents<Component>())
		{
			s += "\n  " + c.GetType().Name;
			foreach (string m in new[] { "text", "spriteName", "material", "volume", "isChecked", "color" })
			{
				Type t = c.GetType();
				// A public field wins over a property of the same name; only strings, material
				// names, a colour's alpha, floats and bools are printed.
				object v = t.GetField(m) != null ? t.GetField(m).GetValue(c) : t.GetProperty(m) != null ? t.GetProperty(m).GetValue(c) : null;
				if (v is string || v is Material)
					s += " " + m + "=\"" + (v is Material ? ((Material)v).name : v) + "\"";
				else if (v is Color)
					s += string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", ((Color)v).a);
				else if (v is float || v is bool)
					s += string.Format(CultureInfo.InvariantCulture, " {0}={1:0.##}", m, v);
			}
		}
		List<string> children = new List<string>();
		for (int i = 0; i < g.transform.childCount; i++)
		{
			GameObject ch = g.transform.GetChild(i).gameObject;
			children.Add(ch.name + (ch.activeSelf ? "" : " (inactive)"));
		}
		return s + "\n  children: " + string.Join(", ", children);
	}

	// As the inspector's context menu: the [ContextMenu(ITEM)] method of the object's components.
	static string menu(string[] w)
	{
		// Tries the longest object path first: for "menu a b Item" it looks up "a b" with item
		// "Item", then "a" with item "b Item". The first object found decides, even if its
		// components lack the item.
		for (int n = w.Length - 1; n > 1; n--)
		{
			GameObject g = Engine.Find(string.Join(" ", w, 1, n - 1));
			if (g == null)
				continue;
			string item = string.Join(" ", w, n, w.Length - n);
			foreach (Component c in g.GetComponents<Component>())
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					ContextMenu a = m.GetCustomAttribute<ContextMenu>();
					if (a != null && a.menuItem == item)
					{
						try
						{
							m.Invoke(c, null);
						}
						catch (TargetInvocationException e)
						{
							return "error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message;
						}
						return "ran " + c.GetType().Name + "." + m.Name;
					}
				}
			return "error: no [ContextMenu(\"" + item + "\")] on " + g.name;
		}
		return "error: no object in " + string.Join(" ", w, 1, w.Length - 1);
	}
}
