/*
 * Acts out a take-over between two devices that share one server store, created by Play.NewStore.
 * Play.SaveDir records which save folder is in use, and Play.Continue or the GAME_SAVE_DIR
 * variable switches back to a given folder. The first device reads its id while the switch is off.
 * The second device then tries a short id, an unknown id and that off id. Finally the first device
 * turns the switch on and copies the id, and the second device takes over with it and must show
 * the same user id, name, gold, items and quest progress.
 */
using Xunit;

// The account take-over between two players (two save folders) who share the server.
public class TakeOverTests
{
	// The title's take-over with that id: the message it shows, then closed
	static string TakeOver(string id)
	{
		// The wait lets the server reply arrive before the dialog text is read. Closing the dialog
		// returns to the title so the next call starts from the same place.
		Play.Do("tap Scene_Title.OnClickTakeOver", "tap UIInput.set_value " + id, "tap Scene_Title.OnClickTakeOverOk", "wait 2");
		var text = DialogManager.Instance.dialog_common_message.label_message.text;
		Play.Do("tap DialogCommonMessage.OnClickClose");
		return text;
	}

	[Fact]
	public void ANewDeviceTakesOverThePlayerWhoseSwitchIsOn()
	{
		var store = Play.NewStore();
		Play.AtHome("トリスタン", store: store);
		var a = Play.SaveDir;
		SaveDataManager.Gold = 777;
		SaveDataManager.Instance.SetQuestData(DatabaseManager.DungeonArea.cell_list[0].list_name, 0);
		int items = ItemManager.GetArrayItemAtEquip().Count;
		// Three backs return to the home root before opening the Etc take-over panel.
		Play.Do("back", "back", "back", "tap Scene_Home.OnClickEtc", "tap Layout_Etc.OnClickTakeOver");
		Assert.Contains("label_take_over_flg: OFF", Play.Screen());
		var off = NiftyNetwork.Instance.GetTakeOverId();

		Play.Start(Scenes.Title, store);
		var b = Play.SaveDir;
		Play.Do("tap TitleOpening.SkipButtonDown", "wait 5");
		// "abc" fails the length check. A made-up twelve-letter id passes the length check but
		// matches no one. The real id with the switch off gives the off message.
		Assert.Equal(StringTable.TAKE_OVER_ID_SHORTAGE, TakeOver("abc"));
		Assert.Equal(StringTable.TAKE_OVER_ID_NOT_MATCH, TakeOver("abcdefghijkl"));
		Assert.Equal(StringTable.TAKE_OVER_OFF, TakeOver(off));

		Play.Continue(a, store);
		// Turning the switch on and then copying puts the id on the clipboard, where it is read
		// back and must match the label.
		Play.Do("back", "back", "back", "tap Scene_Home.OnClickEtc", "tap Layout_Etc.OnClickTakeOver", "tap Layout_Etc.OnClickTakeOverSwitch",
			"wait 2", "tap Layout_Etc.OnClickTakeOverCopy");
		Assert.Contains("label_take_over_flg: ON", Play.Screen());
		var on = UniClipboard.GetText();
		Assert.Contains("label_take_over_id: " + on, Play.Screen());
		var user = NiftyNetwork.Instance.GetUserId();

		// Pointing the save folder back at the second device's folder makes the restart act as
		// that device again.
		System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", b);
		Play.Restart(Scenes.Title);
		Play.Do("tap TitleOpening.SkipButtonDown", "wait 5");
		Assert.Equal(StringTable.TAKE_OVER_SUCCESS, TakeOver(on));
		// After a successful take-over the title plays again. Starting from there must land on the
		// home root with the first device's data.
		Play.Do("tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart", "wait 3", "back", "back", "back");
		Assert.Equal(user, NiftyNetwork.Instance.GetUserId());
		Assert.Equal(Scene_Home.Root.Home, Scene_Home.Instance.CurrentRoot);
		Assert.Contains("label_name: トリスタン", Play.Screen());
		Assert.Contains("label_gold: 777", Play.Screen());
		Assert.Equal(items, ItemManager.GetArrayItemAtEquip().Count);
		// The single clear made on the first device shows up as area index 1.
		Assert.Equal(1, SaveDataManager.Instance.GetCurrentAreaIdx(DatabaseManager.DungeonArea.cell_list[0].list_name));
		Assert.Empty(UnityEngine.EngineHost.Errors);
	}
}
