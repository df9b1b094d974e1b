using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does Unity's part for the game. Loads scene 0, then reads commands from standard
/// input, one a line, until its end.
/// </summary>
public static class Program
{
	public const float frameTime = 1f / 30f;

	public static void Main (string[] args)
	{
		Scenes.mobile = Array.IndexOf (args, "--mobile") >= 0;
		Scenes.demo = Array.IndexOf (args, "--demo") >= 0;
		Scenes.register ();
		start ();

		string line;
		while ((line = Console.ReadLine ()) != null) {
			command (line);
		}
	}

	// Loads scene 0 with the pointer at the centre of the screen.
	public static void start ()
	{
		Input.mousePosition = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		Application.LoadLevel (0);
		Engine.Frame (frameTime);
	}

	public static void wait (float seconds)
	{
		int frames = Mathf.RoundToInt (seconds / frameTime);
		for (int i = 0; i < frames; i++) {
			Engine.Frame (frameTime);
		}
	}

	// X and Y are pixels from the top left corner of the screen, as `screen` prints the rects.
	public static void move (float x, float y)
	{
		Input.mousePosition = new Vector3 (x, Screen.height - y, 0);
	}

	public static void click (float x, float y)
	{
		move (x, y);
		Input.SetMouseButton (0, true);
		Engine.Frame (frameTime);
		Input.SetMouseButton (0, false);
		Engine.Frame (frameTime);
	}

	public static void touch (float x, float y, TouchPhase phase)
	{
		Touch t = new Touch ();
		t.position = new Vector2 (x, Screen.height - y);
		t.phase = phase;
		// On a touch screen the pointer follows the touch.
		Input.mousePosition = new Vector3 (t.position.x, t.position.y, 0);
		Input.SetTouches (t);
		Engine.Frame (frameTime);
		Input.SetTouches ();
	}

	public static string screen ()
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder ();
		foreach (GUIItem item in Engine.Drawn) {
			text.AppendLine (string.Format (CultureInfo.InvariantCulture, "{0} \"{1}\" at {2:0},{3:0} size {4:0}x{5:0}", item.kind, item.text, item.rect.x, item.rect.y, item.rect.width, item.rect.height));
		}
		return text.ToString ();
	}

	public static void command (string line)
	{
		string[] words = line.Trim ().Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		try {
			switch (words [0]) {
			case "wait":
				wait (number (words [1]));
				break;
			case "move":
				move (number (words [1]), number (words [2]));
				break;
			case "click":
				click (number (words [1]), number (words [2]));
				break;
			case "key":
				Input.SetAxis (line.Substring (line.IndexOf (' ') + 1, line.LastIndexOf (' ') - line.IndexOf (' ') - 1).Trim (), number (words [words.Length - 1]));
				break;
			case "touch":
				touch (number (words [1]), number (words [2]), (TouchPhase)Enum.Parse (typeof(TouchPhase), words [3], true));
				break;
			case "screen":
				Console.Write (screen ());
				break;
			default:
				Console.WriteLine ("unknown command: " + words [0]);
				break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			Console.WriteLine ("bad command: " + line);
		}
	}

	private static float number (string word)
	{
		return float.Parse (word, CultureInfo.InvariantCulture);
	}
}
