/*
 * Checks the home scene's layout switching, the result dialogs shown at login, and how the
 * navigator behaves under quick taps and back presses. CloseNavigator presses back until no dialog
 * is shown, which lets a test return to a dialog-free home between steps. The offline-results test
 * fills in the player's server row before arriving, so the home raises its result dialogs in a
 * fixed order that the test then taps through.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests
{
	static void CloseNavigator()
	{
		// At most ten backs are pressed; the assert fails the test if a dialog is still shown
		// after that.
		for (int i = 0; i < 10 && DialogManager.Instance.IsShowDialog(); i++)
		{
			Play.Do("back");
		}
		Assert.False(DialogManager.Instance.IsShowDialog());
	}

	[Fact]
	public void EachLayoutOpensAloneWithItsFrameLitAndBackReturnsHome()
	{
		Play.AtHome("ランスロット");
		CloseNavigator();
		var home = Scene_Home.Instance;
		// Every Layout value needs a matching OnClick handler on Scene_Home and an index into both
		// arrays; exactly one layout may be active, and only its frame uses the enabled colour.
		foreach (Scene_Home.Layout layout in System.Enum.GetValues(typeof(Scene_Home.Layout)))
		{
			Play.Do("tap Scene_Home.OnClick" + layout);
			var shown = home.array_obj_layout.Where(l => l.gameObject.activeSelf).ToList();
			Assert.Equal(home.array_obj_layout[(int)layout], Assert.Single(shown));
			for (int i = 0; i < home.array_sp_frame.Length; i++)
			{
				Assert.Equal(i == (int)layout ? ColorTable.SortFrameEnable : Color.white, home.array_sp_frame[i].color);
			}
			CloseNavigator();
			// Closes whatever the layout opened, backs out to the home, then closes whatever
			// opened on the way back.
			Play.Do("back");
			CloseNavigator();
			Assert.True(home.array_obj_layout[(int)Scene_Home.Layout.Home].gameObject.activeSelf);
		}
		Play.Do("back");
		Assert.True(home.array_obj_layout[(int)Scene_Home.Layout.Home].gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void OfflineResultsPayAndShowTheirDialogsThenTheLoginNavigator()
	{
		Play.AtHome("トリスタン", row =>
		{
			row[NiftyNetwork.FIELD_COLOSSEUM_WIN] = 3;
			row[NiftyNetwork.FIELD_COLOSSEUM_LOSE] = 2;
			row[NiftyNetwork.FIELD_GREET] = 4;
			row[NiftyNetwork.FIELD_TOGETHER_LIST] = new[] { "ガレス" };
			row[NiftyNetwork.FIELD_CHEER_LIST] = new[] { "ケイ", "ベディヴィア" };
		});
		Assert.Contains("[DialogColosseumResult]", Play.Screen());
		// Three wins at 1000 gold and two losses at 200 give 3400.
		Assert.Equal(3 * 1000 + 2 * 200, SaveDataManager.Gold);
		Play.Do("tap DialogColosseumResult.OnClickClose");
		Assert.Contains("[DialogGreetingResult]", Play.Screen());
		// Four greetings shown as 40 FP means 10 FP for each greeting.
		Assert.Contains("label_fp: 40", Play.Screen());
		Play.Do("tap DialogGreetingResult.OnClickClose");
		Assert.Contains("[DialogTogertherResult]", Play.Screen());
		Play.Do("tap DialogTogertherResult.OnClickClose");
		var screen = Play.Screen();
		Assert.Contains("[DialogCheerResult]", screen);
		Assert.Contains("label_name: ベディヴィア", screen);
		Play.Do("tap DialogCheerResult.OnClickClose");
		Assert.Contains("[DialogNavigator]", Play.Screen());
		// Once every dialog is closed, the temporary counters must be back to zero and the local
		// win count must equal the server's.
		Assert.Equal(0, SaveDataManager.temp_greeting_cnt + SaveDataManager.temp_togerther_cnt + SaveDataManager.temp_cheer_cnt);
		Assert.Equal(SaveDataManager.ColosseumWinCnt, SaveDataManager.LocalWinCnt);
	}

	[Fact]
	public void QuickTapsPageTheNavigatorCleanlyAndCloseItOnce()
	{
		Play.AtHome("ガラハッド");
		CloseNavigator();
		var navi = DialogManager.Instance.dialog_navigator;
		// The home tutorial (three pages), paged as soon as each page takes a tap
		SaveDataManager.Instance.SetTutorialData((int)Tutorial.HOME, 0);
		MainGameManager.QuestResult = MainGameManager.Result.Success;
		// Shell.Tap with Play.Until places each tap at an exact game time: 0.27 s and 0.82 s after
		// the home tap, while the tutorial pages are still changing.
		Shell.Tap("Scene_Home.OnClickHome");
		float t = Time.time;
		Play.Until(t + 0.27f);
		Shell.Tap("DialogNavigator.OnClickClose");
		Play.Until(t + 0.82f);
		Shell.Tap("DialogNavigator.OnClickClose");
		Play.Do("wait 3");
		// After both quick closes, the navigator must rest on entry 93's text, without skipping or
		// repeating a page.
		Assert.Equal(DatabaseManager.Navigator.GetNavigatorDataAtId(93).text, navi.label_message.text);
		CloseNavigator();
		// A second back while the navigator closes, then the navigator button: the new one stays
		Play.Do("tap Scene_Home.OnClickNavigator");
		t = Time.time;
		// Escape is pressed twice, 0.2 s apart, the second time while the navigator is closing; by
		// 0.3 s it must be hidden, and the next navigator tap must open one that stays open.
		EngineHost.PressKey(KeyCode.Escape);
		Play.Until(t + 0.2f);
		EngineHost.PressKey(KeyCode.Escape);
		Play.Until(t + 0.3f);
		Assert.False(navi.gameObject.activeSelf);
		Shell.Tap("Scene_Home.OnClickNavigator");
		Play.Do("wait 1");
		Assert.True(navi.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}
}
