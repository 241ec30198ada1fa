using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game at InitializeScene and plays the script named on the command line (or given on
/// standard input), one command a line. Saved values live in the file PLAYERPREFS_PATH names
/// (playerprefs.txt by default), so a later run continues the saved game.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Host.Start(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt");
		TextReader script = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = script.ReadLine()) != null && Host.Execute(line)) {
		}
		if (!Engine.quitRequested) PlayerPrefs.Save();
	}
}
