// The start of the game: builds the first scene, then reads commands from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the game as a text console. Main builds the scene named by the first argument and then
/// reads lines until end of input or a quit request. Each line is cut at '#', split by Split and
/// run by Run. An error prints as "! message" without ending the loop, and Status prints after
/// every command.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Start Menu";
		string dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.GetFullPath("persistent");
		// An unknown scene name ends the program with exit code 2, listing the registered names.
		if (!Scenes.Start(scene, dataPath)) { Console.Error.WriteLine("Unknown scene '" + scene + "'. Scenes: " + string.Join(", ", Runtime.Scenes.Keys)); return 2; }
		Console.WriteLine(Status());
		string line;
		while (!Runtime.QuitRequested && (line = Console.ReadLine()) != null)
		{
			int hash = line.IndexOf('#');
			List<string> words = Split(hash >= 0 ? line.Substring(0, hash) : line);
			if (words.Count == 0) continue;
			try { Run(words); }
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
			Console.WriteLine(Status());
		}
		if (Runtime.QuitRequested) Console.WriteLine("Application.Quit");
		return 0;
	}

	// Words split at spaces; "quoted words" stay whole.
	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		string[] parts = line.Split('"');
		for (int i = 0; i < parts.Length; i++)
		{
			// After splitting at quotes every odd part was quoted: send "Button:Play" OnClick
			// gives the words send, Button:Play, OnClick.
			if (i % 2 == 1) words.Add(parts[i]);
			else words.AddRange(parts[i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
		}
		return words;
	}

	public static void Run(List<string> words)
	{
		switch (words[0])
		{
			case "frames":
				Dictionary<string, float> held = new Dictionary<string, float>();
				foreach (string input in words.GetRange(2, words.Count - 2))
				{
					// The last '=' separates name from value, and eq > 0 needs a non-empty name:
					// Horizontal=-0.5 holds -0.5, a bare Jump holds 1.
					int eq = input.LastIndexOf('=');
					held[eq > 0 ? input.Substring(0, eq) : input] = eq > 0 ? float.Parse(input.Substring(eq + 1), CultureInfo.InvariantCulture) : 1f;
				}
				Input.Hold(held);
				int n = int.Parse(words[1]);
				// The inputs stay held for all N frames and are released afterwards; a quit stops
				// the count early.
				for (int i = 0; i < n && !Runtime.QuitRequested; i++)
				{
					Runtime.Frame();
					// The editor's scene view draws the harness's gizmos each frame.
					if (Application.loadedLevelName == "Navmesh") { Gizmos.Drawn.Clear(); Runtime.Broadcast("OnDrawGizmos"); }
				}
				Input.Hold(new Dictionary<string, float>());
				break;
			case "send":
				GameObject target = Scenes.Find(words[1]);
				object arg = null;
				if (words.Count > 3)
				{
					float number; bool flag;
					// The argument is typed in the order bool, float, string: true gives a bool,
					// 0.5 a float, anything else the word itself; without a fourth word null is
					// sent.
					if (bool.TryParse(words[3], out flag)) arg = flag;
					else if (float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out number)) arg = number;
					else arg = words[3];
				}
				// With RequireReceiver, a message that no component handles becomes an error,
				// which Main prints.
				target.SendMessage(words[2], arg, SendMessageOptions.RequireReceiver);
				break;
			case "slide":
				Scenes.Find(words[1]).GetComponent<UISlider>().sliderValue = float.Parse(words[2], CultureInfo.InvariantCulture);
				break;
			case "check":
				Scenes.Find(words[1]).GetComponent<UICheckbox>().isChecked = bool.Parse(words[2]);
				break;
			case "active":
				Scenes.Find(words[1]).SetActive(bool.Parse(words[2]));
				break;
			case "load":
				Application.LoadLevel(words[1]);
				Runtime.Frame();
				break;
			case "print":
				Print(Scenes.Find(words[1]));
				break;
			default:
				Console.WriteLine("! commands: frames N [inputs], send OBJECT MESSAGE [ARG], slide OBJECT VALUE, check OBJECT true|false, active OBJECT true|false, load SCENE, print OBJECT");
				break;
		}
	}

	static void Print(GameObject go)
	{
		List<string> components = new List<string>();
		foreach (Component c in go.GetComponents<Component>()) components.Add(c.GetType().Name);
		Console.WriteLine(string.Format("{0} at {1} {2} [{3}]", Scenes.PathOf(go.transform), DU.V3STR(go.transform.position, 2),
			go.activeInHierarchy ? "active" : "inactive", string.Join(", ", components)));
		// The text view stands in for the renderer: what the object's line renderer and gizmos draw.
		LineRenderer line = go.GetComponent<LineRenderer>();
		if (line != null) Console.WriteLine("  line " + string.Join(" -> ", line.mPositions));
		if (go.GetComponent<pathFindV01_DEV>() != null) foreach (string drawn in Gizmos.Drawn) Console.WriteLine("  " + drawn);
	}

	public static string Status()
	{
		GameObject player = GameObject.FindWithTag("Player");
		return string.Format(CultureInfo.InvariantCulture, "[frame {0} time {1:F2} level \"{2}\"{3}]", Time.frameCount, Time.time,
			Application.loadedLevelName, player == null ? "" : " player " + DU.V3STR(player.transform.position, 2));
	}
}
