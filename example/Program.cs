// The example host: starts the game and runs the commands read from standard input, one a line (see README).
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Parses with the invariant culture, so a decimal point is always '.' whatever the machine's
	/// locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Main()
	{
		GameScene.Start();
		string line;
		// Stops when the game calls Application.Quit during a command, or when standard input
		// ends.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped without being echoed.
			if (a.Length == 0 || a[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			try {
				switch (a[0]) {
					case "tap": GameScene.Tap(a[1], a[2]); break;
					case "drag": GameScene.Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
					case "wait": EngineHost.RunSeconds(F(a[1])); break;
					case "show": Console.WriteLine(string.Join(Environment.NewLine, GameScene.Show())); break;
					case "quit": return;
					default: Console.WriteLine("commands: tap <object> <method>, drag <x> <y> <dx> <dy>, wait <seconds>, show, quit"); break;
				}
			} catch (IndexOutOfRangeException) {
				// A command given too few words reads past the end of a; the loop reports it and
				// goes on to the next line.
				Console.WriteLine("missing argument: " + line);
			}
		}
		if (EngineHost.QuitRequested) Console.WriteLine("The game quit.");
	}
}
