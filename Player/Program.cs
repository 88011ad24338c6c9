// The start: does the engine's part for the game's scripts. It starts the game server stand-in,
// fills the scene and prefab tables, loads Welcome, then reads commands from standard input:
// wait S | click NAME [X Y] | type NAME TEXT | show | quit. NAME may be a path "PARENT/CHILD".
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		using (GameServer.Server server = GameServer.Server.Start())
		{
			GameScenes.Register(server.url);
			Application.LoadLevel("Welcome");
			Engine.Step();
			string line;
			while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
			{
				if (!Command(line.Trim())) break;
			}
		}
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0])
		{
			case "wait":
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "click":
				string[] args = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				Vector2 pos = args.Length >= 4 ? new Vector2(float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture)) : new Vector2(0, 0);
				if (!GameScenes.Click(args[1], pos)) Console.WriteLine("cannot click " + args[1]);
				break;
			case "type":
				GameObject input = GameScenes.Find(words[1]);
				if (input == null || input.GetComponent<UIInput>() == null) Console.WriteLine("no input " + words[1]);
				else input.GetComponent<UIInput>().value = words.Length > 2 ? words[2] : string.Empty;
				break;
			case "show":
				foreach (string text in GameScenes.Screen()) Console.WriteLine(text);
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}
}
