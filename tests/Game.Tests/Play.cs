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

	// A new player; players that name the same store file share the server.
	public static void Start(string scene, string store = null)
	{
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Directory.CreateTempSubdirectory("game").FullName);
		Environment.SetEnvironmentVariable("GAME_STORE", store);
		Restart(scene);
	}

	// The app is started again on the same save.
	public static void Restart(string scene)
	{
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

	// Typed commands, as the host takes them.
	public static void Do(params string[] lines)
	{
		foreach (var line in lines)
		{
			Shell.Execute(line);
		}
	}

	public static string Screen()
	{
		return Shell.Screen();
	}

	// First start: story, title, registration of a team and a name.
	public static void Register(int team, string name)
	{
		Do("tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart", "tap Scene_Title.OnClickTeam " + team,
			"tap UIInput.set_value " + name, "tap Scene_Title.OnClickRegister", "wait 3");
	}

	// A player who has registered and played the tutorials starts the app again and is at the home.
	public static void AtHome(string name, Action<NCMB.NCMBObject> server = null, string store = null, int team = 0)
	{
		Start(Scenes.Title, store);
		Register(team, name);
		for (int i = 0; i < 10; i++)
		{
			SaveDataManager.Instance.SetTutorialData(i, 1);
		}
		SaveDataManager.Instance.Save();
		if (server != null)
		{
			var q = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
			q.WhereEqualTo(NiftyNetwork.FIELD_USER_NAME, name);
			q.FindAsync((list, e) => { server(list[0]); list[0].SaveAsync(); });
		}
		Restart(Scenes.Title);
		Do("tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart", "wait 3");
	}

	// That player starts the app again and logs in.
	public static void Continue(string save_dir, string store)
	{
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", save_dir);
		Environment.SetEnvironmentVariable("GAME_STORE", store);
		Restart(Scenes.Title);
		Do("tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart", "wait 3");
	}

	public static string SaveDir
	{
		get { return Environment.GetEnvironmentVariable("GAME_SAVE_DIR"); }
	}

	public static string NewStore()
	{
		return Path.Combine(Directory.CreateTempSubdirectory("store").FullName, "ncmb.json");
	}
}
