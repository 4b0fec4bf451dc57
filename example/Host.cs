// The host's frame loop and commands: each line runs frames of 1/60 s with the input it gives, or prints
// what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Do splits each line into a command word and an argument. wait and look act at once; click, key,
/// touch, move and release first change the game's input and then run one Loop.Frame, so the game
/// sees the change within that frame. The pointer field keeps its position between commands, so
/// release lifts it where the last touch or move left it. FindButton and Look see only what Visible
/// and Collect let through.
/// </summary>
public static class Host
{
	static Vector2 pointer;

	public static void Run(float seconds)
	{
		// Rounds to whole frames, so wait 0.5 at 1/60 s a frame runs 30 frames; it stops early
		// once the game quits.
		int frames = (int)Math.Round(seconds / Time.FRAME);
		for (int i = 0; i < frames && !Loop.quit; i++) Loop.Frame();
	}

	// Runs one command line; false when it is not a command.
	public static bool Do(string line)
	{
		// At most two parts keeps the whole rest as the argument, so "touch 100 200" gives "touch"
		// and "100 200".
		string[] a = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # count as handled and run no frame.
		if (a.Length == 0 || a[0].StartsWith("#")) return true;
		string arg = a.Length > 1 ? a[1].Trim() : string.Empty;
		switch (a[0])
		{
			case "wait": Run(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
			case "look": Console.Write(Look()); return true;
			case "click":
				Button b = FindButton(arg);
				// A missing button is reported but still counts as a command, and no frame runs.
				if (b == null) { Console.WriteLine("no active button " + arg); return true; }
				b.onClick.Invoke();
				break;
			case "key":
				KeyCode k;
				if (!Enum.TryParse(arg, out k)) { Console.WriteLine("no key " + arg); return true; }
				Input.PressKey(k);
				break;
			case "touch":
			case "move":
				string[] xy = arg.Split(' ');
				pointer = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				Input.SetMouse(true, pointer);
				break;
			case "release": Input.SetMouse(false, pointer); break;
			default:
				Console.WriteLine("unknown command: " + line);
				return false;
		}
		Loop.Frame();
		return true;
	}

	// The newest active button of that name (a prefab's copy answers to its prefab's name too) that can
	// be pressed.
	static Button FindButton(string name)
	{
		Button found = null;
		foreach (Button b in Visible<Button>())
		{
			// found keeps being overwritten, so the last match in Loop.Objects' order wins;
			// "(Clone)" is the suffix Unity gives an instantiated copy.
			if (b.interactable && (b.name == name || b.name == name + "(Clone)")) found = b;
		}
		return found;
	}

	// The components of a type on active objects whose canvases are not faded out.
	static List<T> Visible<T>() where T : Component
	{
		List<T> list = new List<T>();
		foreach (GameObject go in Loop.Objects()) Collect(go, list);
		return list;
	}

	static void Collect<T>(GameObject go, List<T> list) where T : Component
	{
		T c = go.GetComponent<T>();
		if (c == null) return;
		// Walks from the object itself up to its root, and any CanvasGroup on the way with alpha 0
		// or less hides it.
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			CanvasGroup g = t.GetComponent<CanvasGroup>();
			if (g != null && g.alpha <= 0f) return;
		}
		list.Add(c);
	}

	static string Point(Vector3 world)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		return "(" + Math.Round(s.x) + " " + Math.Round(s.y) + ")";
	}

	// A stone that shows the mark of this end.
	public static bool Marked(GameObject stone)
	{
		return stone.transform.Find("CanSelect(Clone)") != null;
	}

	public static string Look()
	{
		StringBuilder sb = new StringBuilder();
		if (0f < MUI.fadeColor.a) sb.AppendLine("screen: covered " + MUI.fadeColor);
		if (MUI.IsDialog) sb.AppendLine("dialog: " + MUI.dialogKey);
		foreach (Text t in Visible<Text>())
		{
			if (t.text == string.Empty || t.color.a <= 0f) continue;
			// Texts whose parent is a button are skipped here, because that button's own line
			// below prints its label.
			Button b = t.transform.parent == null ? null : t.transform.parent.GetComponent<Button>();
			if (b != null) continue;
			sb.AppendLine((t.name.StartsWith("Telop") ? "telop: " : "text " + t.name + ": ") + t.text.Replace("\n", " "));
		}
		foreach (Button b in Visible<Button>())
		{
			if (!b.interactable) continue;
			Text label = b.GetComponentInChildren<Text>();
			// Dropping "(Clone)" prints the name that click accepts.
			sb.AppendLine("button " + b.name.Replace("(Clone)", string.Empty) + (label == null ? string.Empty : ": " + label.text));
		}
		foreach (Signboard s in Visible<Signboard>())
		{
			Renderer r = s.GetComponent<Renderer>();
			if (!r.enabled || r.material.color.a <= 0f) continue;
			Texture tex = r.material.mainTexture;
			sb.AppendLine("signboard: " + (tex == null ? s.name : tex.name) + " at " + Point(s.transform.position));
		}
		foreach (House h in Visible<House>())
		{
			sb.AppendLine("house " + h.name + (h.prior == 0 ? " (live)" : string.Empty) + " at " + Point(h.transform.position));
		}
		// Stones are found by tag rather than through Visible, so a faded canvas does not hide
		// them.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Stone"))
		{
			Stone s = go.GetComponent<Stone>();
			sb.AppendLine("stone " + s.side + " at " + Point(go.transform.position) + (Marked(go) ? " marked" : string.Empty));
		}
		for (int i = 0; Music.music != null && i < Music.music.Length; i++)
		{
			if (Music.music[i].isPlaying) sb.AppendLine("music: " + Music.music[i].clip.name);
		}
		return sb.ToString();
	}
}
