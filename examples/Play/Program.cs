using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: loads "Title", then turns typed commands, one a line, into what Unity and its input would
/// deliver, and saves PlayerPrefs when the input ends.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.Write(Run(line));
		PlayerPrefs.Save();
	}

	public static void Start()
	{
		Scenes.Register();
		SceneManager.LoadScene("Title");
		Engine.Frame();
	}

	/// <summary>Runs one command line and answers what it prints.</summary>
	public static string Run(string line)
	{
		var words = Words(line);
		if (words.Count == 0 || words[0].StartsWith("#"))
			return "";
		switch (words[0])
		{
			case "tap": return Tap(words[1], words[2], words.Count > 3 ? words[3] : null);
			case "swipe": Swipe(words[1] == "up"); return "";
			case "drag": Drag(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); return "";
			case "press": Press(words[1]); return "";
			case "wait": Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); return "";
			case "show": return Show();
			case "active": return words[1] + ": " + (Active(words[1]) ? "active" : "inactive") + "\n";
			default: return "unknown command: " + words[0] + "\n";
		}
	}

	static List<string> Words(string line)
	{
		var words = new List<string>();
		var word = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line.Trim() + " ")
		{
			if (c == '"')
				quoted = !quoted;
			else if (c == ' ' && !quoted)
			{
				if (any || word.Length > 0)
					words.Add(word.ToString());
				word.Clear();
				any = false;
				continue;
			}
			else
				word.Append(c);
			any = true;
		}
		return words;
	}

	/// <summary>What a tk2d UI button does: SendMessage to the active object, with another active object as the argument.</summary>
	public static string Tap(string objectName, string method, string argName = null)
	{
		GameObject target = GameObject.Find(objectName);
		GameObject arg = argName == null ? null : GameObject.Find(argName);
		if (target == null || (argName != null && arg == null))
			return "no active object " + (target == null ? objectName : argName) + "\n";
		// A tk2d toggle button flips itself before it sends its message.
		tk2dUIToggleButton toggle = arg == null ? null : arg.GetComponent<tk2dUIToggleButton>();
		Engine.Frame(() => {
			if (toggle != null)
				toggle.IsOn = !toggle.IsOn;
			target.SendMessage(method, arg);
		});
		return "";
	}

	/// <summary>One swipe across the middle of the screen.</summary>
	public static void Swipe(bool up)
	{
		Vector2 low = new Vector2(320, 320), high = new Vector2(320, 640);
		Engine.Frame(() => EasyTouch.Swipe(up ? low : high, up ? high : low));
	}

	/// <summary>Moves the craft to world x, as the finger drag does.</summary>
	public static void Drag(float x)
	{
		Engine.Frame(() => {
			Player player = UnityEngine.Object.FindObjectOfType<Player>();
			if (player != null)
				player.transform.position = new Vector3(x, player.transform.position.y, player.transform.position.z);
		});
	}

	public static void Press(string button)
	{
		Input.Press(button);
		Engine.Frame();
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60); i++)
			Engine.Frame();
	}

	/// <summary>Each active label as "object: text", a line each.</summary>
	public static string Show()
	{
		var lines = UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>().Select(l => l.gameObject.name + ": " + l.text)
			.Concat(UnityEngine.Object.FindObjectsOfType<UILabel>().Select(l => l.gameObject.name + ": " + l.text));
		return string.Concat(lines.Select(l => l + "\n"));
	}

	public static bool Active(string objectName)
	{
		GameObject go = Engine.Find(objectName);
		return go != null && go.activeInHierarchy;
	}
}
