// The console host's entry: `dotnet run --project player [prefsFile]`, then one command a line on stdin.
using System;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string prefs = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("CANNON_PREFS") ?? "./player.prefs";
			EngineHost.Log = Console.WriteLine;
			var game = new Game(prefs);
			Console.WriteLine(Game.Help);
			Console.Write(game.Screen());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
					break;
				if (Console.IsInputRedirected)
					Console.WriteLine("> " + line.Trim());
				Console.Write(game.Run(line));
			}
		}
	}
}
