using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene of the host's build the way the player does, with a fresh save folder, and keeps the log.
public static class Play
{
	public static StringWriter Log;

	public static void Start(string scene)
	{
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Directory.CreateTempSubdirectory("game").FullName);
		Log = new StringWriter();
		Console.SetOut(Log);
		Scenes.Register();
		EngineHost.Reset();
		SceneManager.LoadScene(scene);
		EngineHost.Step();
	}

	// Runs frames until the game clock reaches t seconds.
	public static void Until(float t)
	{
		while (Time.time < t)
		{
			EngineHost.Step();
		}
	}
}
