/*
 * Drives the title scene with Play.Do tap scripts and checks what reaches the server and the save
 * data. The tests cover a first start with team and name registration, the refusals for a missing
 * team, an empty name or a taken name, a later login showing saved values at home, the network
 * test panel, and the starting items. Users queries the server's UserData class for rows with a
 * given name, so each registration can be counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NCMB;
using UnityEngine;
using Xunit;

public class TitleTests
{
	/// <summary>
	/// The result is whatever the callback stored before FindAsync returned. If the callback has
	/// not run by then, this returns null.
	/// </summary>
	static List<NCMBObject> Users(string name)
	{
		List<NCMBObject> found = null;
		var q = new NCMBQuery<NCMBObject>("UserData");
		q.WhereEqualTo(NiftyNetwork.FIELD_USER_NAME, name);
		q.FindAsync((list, e) => found = list);
		return found;
	}

	[Fact]
	public void FirstStartRegistersTheTeamAndNameAndEntersTheTutorial()
	{
		Play.Start(Scenes.Title);
		Play.Do("wait 2");
		Assert.Contains("多種多様な種族の人々が", Play.Screen());
		// Team 1 brings up the blue team heading and info text.
		Play.Do("tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart", "tap Scene_Title.OnClickTeam 1");
		Assert.Contains(StringTable.TITLE_TEAM_BLUE_HEAD_NAME, Play.Screen());
		Assert.Contains(StringTable.TITLE_TEAM_BLUE_INFO, Play.Screen());
		Play.Do("tap UIInput.set_value シルフィ", "tap Scene_Title.OnClickRegister", "wait 3");
		var row = Assert.Single(Users("シルフィ"));
		// The stored team compares equal to the long 1, not the int 1.
		Assert.Equal(1L, row[NiftyNetwork.FIELD_TEAM]);
		Assert.Equal("シルフィ", SaveDataManager.UserName);
		// A first start hides the title and goes straight into the main game, whose log names the
		// tutorial dungeon.
		Assert.False(Scene_Title.Instance.gameObject.activeSelf);
		Assert.Equal(Scene_Home.Root.MainGame, Scene_Home.Instance.CurrentRoot);
		Assert.Contains("ダンジョン名:チュートリアル", Play.Log.ToString());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RegistrationRefusesNoTeamAnEmptyNameAndATakenName()
	{
		var store = Play.NewStore();
		Play.Start(Scenes.Title, store);
		// Play.Register does the whole registration in one step. The second start uses the same
		// store, so that name is already taken.
		Play.Register(0, "アーサー");
		Assert.Single(Users("アーサー"));

		Play.Start(Scenes.Title, store);
		// The refusals are checked in order: no team gives the emblem message, team 3 with no name
		// gives the name message, and the taken name gives the overlap message and adds no row. A
		// new name is then accepted and closes the title.
		Play.Do("tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart", "tap Scene_Title.OnClickRegister");
		Assert.Contains(StringTable.REGISTER_EMBLEM_NOT_SELECT, Play.Screen());
		Play.Do("tap DialogCommonMessage.OnClickClose", "tap Scene_Title.OnClickTeam 3", "tap Scene_Title.OnClickRegister");
		Assert.Contains(StringTable.REGISTER_NAME_NOT_INPUT, Play.Screen());
		Play.Do("tap DialogCommonMessage.OnClickClose", "tap UIInput.set_value アーサー", "tap Scene_Title.OnClickRegister", "wait 2");
		Assert.Contains(StringTable.REGISTER_NAME_OVERLAP, Play.Screen());
		Assert.Single(Users("アーサー"));
		Play.Do("tap DialogCommonMessage.OnClickClose", "tap UIInput.set_value モードレッド", "tap Scene_Title.OnClickRegister", "wait 2");
		Assert.Single(Users("モードレッド"));
		Assert.False(Scene_Title.Instance.gameObject.activeSelf);
	}

	[Fact]
	public void LaterStartLogsInAndTheHomeShowsTheSavedValues()
	{
		Play.Start(Scenes.Title);
		Play.Register(4, "ガウェイン");
		// Tutorial steps 0 and 1 are marked done and the values are saved before the restart, so
		// the later start reads them back.
		SaveDataManager.Instance.SetTutorialData(0, 1);
		SaveDataManager.Instance.SetTutorialData(1, 1);
		SaveDataManager.Gold = 4321;
		SaveDataManager.Fp = 65;
		SaveDataManager.Stamina = 9;
		SaveDataManager.Instance.Save();

		Play.Restart(Scenes.Title);
		Play.Do("tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart", "wait 3");
		var screen = Play.Screen();
		Assert.Contains("[Layout_Home]", screen);
		Assert.Contains("label_gold: 4321", screen);
		Assert.Contains("label_fp: 65", screen);
		// Only the current stamina before the slash is checked, not the maximum.
		Assert.Contains("label_stamina: 9/", screen);
		Assert.Contains("label_orb: " + SaveDataManager.Orb, screen);
		Assert.Equal(AudioManager.BGM.Home, AudioManager.Instance.CurrentBgm);
		Assert.Contains("DialogNavigator", screen);
	}

	[Fact]
	public void TheNetworkTestPanelSignsUpAndLogsEachReply()
	{
		Play.Start(Scenes.NetworkTest);
		Play.Do("tap NetworkTest.ClickSignUp", "wait 2", "tap NetworkTest.ClickPresentGetList", "wait 2");
		Assert.Single(Users("ななし"));
		var log = Play.Log.ToString();
		// Splitting on the success word and subtracting one counts its occurrences, one for each
		// of the two replies.
		Assert.Equal(2, log.Split("成功").Length - 1);
		// Removing carriage returns makes the check independent of line endings.
		Assert.Contains("Present:\n20000", log.Replace("\r", ""));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TheStartingItemsTakeEntryOrderOneAfterAnother()
	{
		Play.Start(Scenes.Title);
		Play.Do("tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart");
		var items = ItemManager.GetAllItemData();
		Assert.True(items.Count > 1);
		// entry_idx must run 0, 1, 2 and so on in list order, with no gaps or repeats.
		Assert.Equal(Enumerable.Range(0, items.Count), items.Select(d => d.entry_idx));
	}
}
