// Starts the game as the Player does: a fresh engine, the server stand-in, the Player's scenes, Welcome.
using System;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	public readonly GameServer.Server Server;

	public GameRun(string account = SDK360Binding.SeededAccount)
	{
		Environment.SetEnvironmentVariable("SDK360_ACCOUNT", account);
		Engine.Reset();
		Server = GameServer.Server.Start();
		GameScenes.Register(Server.url);
		Application.LoadLevel("Welcome");
		Engine.Step();
	}

	public JsonData Account { get { return Server.Account(SDK360Binding.SeededAccount); } }

	/// <summary>Logs in the seeded account and enters the Game scene with its first monster.</summary>
	public static GameRun InGame()
	{
		GameRun run = new GameRun();
		Engine.Run(1);
		run.Click("m_LoginButtonGO");
		Engine.Run(1);
		return run;
	}

	public void Click(string path, float x = 0, float y = 0)
	{
		Assert.True(GameScenes.Click(path, new Vector2(x, y)), "cannot click " + path);
	}

	public static T Find<T>(string path) { return GameScenes.Find(path).GetComponent<T>(); }
	public static string Text(string path) { return Find<UILabel>(path).text; }

	public void Dispose()
	{
		Engine.Reset();
		Server.Dispose();
	}
}
