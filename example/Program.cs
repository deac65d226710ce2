using System;
using UnityEngine;

/// <summary>
/// Starts the game on a save folder (a new folder is a first run), prints the screen, then plays
/// each typed line from standard input and prints the screen again, until the input ends or the
/// game quits.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		GameScene game = new GameScene(args.Length > 0 ? args[0] : "save");
		Console.Write(game.screen());
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			if (!game.run(line))
			{
				Console.WriteLine("not understood: " + line);
			}
			Console.Write(game.screen());
		}
	}
}
