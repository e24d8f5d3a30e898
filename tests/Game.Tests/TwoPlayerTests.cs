/*
 * Plays two or more accounts in turn against one shared server store. Home brings a named account
 * up through Play.AtHome and backs out three screens to the home root. Place opens the colosseum
 * setting, taps one piece per given kind and decides. Play.SaveDir is kept so that Play.Continue
 * can switch back to an earlier account and see what the other one did. The tests cover a
 * colosseum placement and a battle against it, a friend request from the candidate list followed
 * by approval and a greeting, and a friend request by name.
 */
using Xunit;

// Jobs between two players who share the server.
public class TwoPlayerTests
{
	static void Home(string name, string store, int team = 0)
	{
		Play.AtHome(name, store: store, team: team);
		Play.Do("back", "back", "back");
	}

	/// <summary>
	/// Kinds may repeat, and each one is a piece index tapped in order.
	/// </summary>
	static void Place(params int[] kinds)
	{
		Play.Do("tap Scene_Home.OnClickColosseum", "tap Layout_Colosseum.OnClickSetting", "wait 2");
		foreach (var k in kinds)
		{
			Play.Do("tap ColosseumSetting.OnClickChara " + k);
		}
		Play.Do("tap ColosseumSetting.OnClickDecide", "wait 3");
	}

	[Fact]
	public void APlacementIsSentAndABattleWithTheRivalEndsWithItsNavigatorAtHome()
	{
		var store = Play.NewStore();
		Home("ガラハッド", store);
		// Four pieces are refused with the five-pieces message. After the fifth piece, 4, is
		// added, the placement is stored colon-joined in tap order.
		Place(0, 1, 5, 3);
		Assert.Contains("ピースを５つ配置して下さい", Play.Screen());
		Play.Do("tap DialogCommonMessage.OnClickClose");
		Play.Do("tap ColosseumSetting.OnClickChara 4", "tap ColosseumSetting.OnClickDecide", "wait 3");
		Assert.Equal("0:1:5:3:4", SaveDataManager.ColosseumData);

		// The second account, on team 5, places its own five pieces and then fights the first
		// account's placement. The waits cover the loading ad and the battle playback.
		Home("モルガン", store, 5);
		Place(2, 2, 3, 3, 4);
		int stamina = SaveDataManager.ColosseumStamina;
		Play.Do("tap Layout_Colosseum.OnClickMenuBattle", "wait 2", "tap Opponent_List_Row.OnClickVersus", "wait 5",
			"tap Layout_LoadingAd.OnClickClose", "wait 18", "tap ColosseumBattle.OnClickNext", "wait 3");
		Assert.Equal(Scene_Home.Root.Home, Scene_Home.Instance.CurrentRoot);
		// One colosseum battle costs exactly one stamina, and this one must count as a win.
		Assert.Equal(stamina - 1, SaveDataManager.ColosseumStamina);
		Assert.Contains("[DialogNavigator]", Play.Screen());
		Assert.Equal(1, SaveDataManager.ColosseumWinCnt);
		Assert.Empty(UnityEngine.EngineHost.Errors);
	}

	[Fact]
	public void AFriendRequestIsApprovedAndTheGreetingPaysFp()
	{
		var store = Play.NewStore();
		Home("イゾルデ", store);
		var isolde = Play.SaveDir;
		Home("マーク", store);
		var mark = Play.SaveDir;
		// The second account sends the request from the candidate tab. The first account then sees
		// it under approval.
		Play.Do("tap Scene_Home.OnClickBar", "wait 2", "tap Layout_Bar.OnClickTabCandidate", "wait 2",
			"tap OtherPlayer_List_Row.OnClickApplying", "wait 2", "tap DialogCommonMessage.OnClickClose");

		Play.Continue(isolde, store);
		Play.Do("back", "back", "back", "tap Scene_Home.OnClickBar", "wait 2", "tap Layout_Bar.OnClickApproval", "wait 2");
		Assert.Contains("label_name: マーク", Play.Screen());
		Play.Do("tap OtherPlayer_List_Row.OnClickApproval", "wait 2", "tap DialogCommonMessage.OnClickClose", "tap Layout_Bar.OnClickTabFriend", "wait 2");
		Assert.Contains("label_name: マーク", Play.Screen());
		int fp = SaveDataManager.Fp;
		Play.Do("tap OtherPlayer_List_Row.OnClickGreeting", "wait 2");
		// Greeting a friend raises Fp. The greeted account sees the greeting result dialog when it
		// continues.
		Assert.True(SaveDataManager.Fp > fp);

		Play.Continue(mark, store);
		Assert.Contains("[DialogGreetingResult]", Play.Screen());
		Assert.Empty(UnityEngine.EngineHost.Errors);
	}

	[Fact]
	public void AFriendRequestByNameReachesThatPlayerAndAnUnknownNameIsTold()
	{
		var store = Play.NewStore();
		Home("トリスタン", store);
		var tristan = Play.SaveDir;
		Home("ラモラック", store);
		Play.Do("tap Scene_Home.OnClickBar", "wait 2", "tap UIInput.set_value ガウェイン", "tap Layout_Bar.OnClickRequestInput", "wait 2");
		// The screen shows line breaks as " / ", so the expected message is rewritten the same
		// way.
		Assert.Contains(StringTable.CHEER_ERROR_NOTFOUND.Replace("\n", " / "), Play.Screen());
		Play.Do("tap DialogCommonMessage.OnClickClose", "tap UIInput.set_value トリスタン", "tap Layout_Bar.OnClickRequestInput", "wait 2");
		// A name that exists gets a confirmation addressed to that name, and the request appears
		// under the applying tab.
		Assert.Contains("トリスタンに", Play.Screen());
		Play.Do("tap DialogCommonMessage.OnClickClose", "tap Layout_Bar.OnClickApplying", "wait 2");
		Assert.Contains("label_name: トリスタン", Play.Screen());

		Play.Continue(tristan, store);
		Play.Do("back", "back", "back", "tap Scene_Home.OnClickBar", "wait 2", "tap Layout_Bar.OnClickApproval", "wait 2");
		Assert.Contains("label_name: ラモラック", Play.Screen());
		Assert.Empty(UnityEngine.EngineHost.Errors);
	}
}
