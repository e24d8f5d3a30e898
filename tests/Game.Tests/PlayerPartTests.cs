/*
 * Plays longer runs that cross scene reloads and restarts: going back to the title, resuming from
 * the save directory after quitting, and the dungeon's menu and movement buttons. QUEST is a
 * pipe-separated Play.Do script that starts a quest from the home; tests split it on '|', and some
 * rewrite parts of it to pick a different row. Tests that need a dungeon to play the same way each
 * run set GAME_RANDOM_SEED before arriving and clear it at the end.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The Unity player's part: scene reloads, quitting, and the dungeon's own buttons, played from the host's start.
public class PlayerPartTests
{
	/// <summary>
	/// Opens the quest layout, picks the first dungeon, area and friend, starts the quest and
	/// closes the loading ad; the waits let each load finish before the next tap.
	/// </summary>
	const string QUEST = "tap Scene_Home.OnClickQuest|tap Quest_Dungeon_Row.OnClickSelf|tap Quest_Area_Row.OnClickSelf|wait 2|tap Quest_Friend_Row.OnClickSelf|tap Layout_Quest.OnClickQuestStart|wait 5|tap Layout_LoadingAd.OnClickClose|wait 2";

	[Fact]
	public void BackToTheTitleKeepsOneOfEachManagerAFailedReceiptIsNotPaidTwiceAndTheNextQuestClears()
	{
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "1");
		Play.AtHome("ユーサー");
		Play.Do("back", "back", "back");
		int orb = SaveDataManager.Orb;
		Play.Do("tap Scene_Home.OnClickLegionBranch", "tap Layout_LegionBranch.OnClickPresenetTab");
		// 受け取りの間だけ店が読めない
		var store = Path.Combine(Play.SaveDir, "ncmb.json");
		var text = File.ReadAllText(store);
		File.WriteAllText(store, "{");
		Play.Do("tap Present_Row.OnClick");
		File.WriteAllText(store, text);
		// Going back to the title through the network dialog and starting again must leave one of
		// each kept manager, and the failed present must not have paid any orb.
		Play.Do("tap DialogNetworkConnect.Title", "wait 3", "tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart", "wait 3");
		Assert.Single(Object.FindObjectsOfType<SaveDataManager>(true));
		Assert.Single(Object.FindObjectsOfType<NiftyNetwork>(true));
		Assert.Single(Object.FindObjectsOfType<AdManager>(true));
		Assert.Equal(orb, SaveDataManager.Orb);
		// Receiving the present again after the reload pays its 5 orb, once in total.
		Play.Do("back", "back", "back", "tap Scene_Home.OnClickLegionBranch", "tap Layout_LegionBranch.OnClickPresenetTab", "tap Present_Row.OnClick",
			"tap DialogCommonMessage.OnClickClose", "tap Scene_Home.OnClickHome");
		Assert.Equal(orb + 5, SaveDataManager.Orb);
		Play.Do(QUEST.Split('|'));
		Assert.Equal(Scene_Home.Root.MainGame, Scene_Home.Instance.CurrentRoot);
		QuestTests.PlayToTheClear();
		Assert.Empty(EngineHost.Errors);
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", null);
	}

	[Fact]
	public void ATempleDungeonPlaysToItsClear()
	{
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "1");
		Play.AtHome("ベルセルク");
		// 月影の神殿 (6 つ目) まで開いている
		for (int i = 0; i < 5; i++)
		{
			var sheet = DatabaseManager.DungeonArea.cell_list[i];
			// Setting each of the first five sheets to its last area index (Count - 1) is what
			// makes the tap on dungeon row 5 possible.
			SaveDataManager.Instance.SetQuestData(sheet.list_name, sheet.list_dungeon_area_data.Count - 1);
		}
		Play.Do("back", "back", "back");
		// Only the dungeon row tap gets the @5 suffix; the rest of the script is unchanged.
		Play.Do(QUEST.Replace("Quest_Dungeon_Row.OnClickSelf", "Quest_Dungeon_Row.OnClickSelf@5").Split('|'));
		Assert.Equal(Scene_Home.Root.MainGame, Scene_Home.Instance.CurrentRoot);
		QuestTests.PlayToTheClear();
		Assert.Empty(EngineHost.Errors);
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", null);
	}

	static string Row(string guid)
	{
		var rows = Object.FindObjectsOfType<Inventory_Item_Row>().Where(r => r.gameObject.activeInHierarchy).ToList();
		// Works like HomeJobTests.TapRow, except that FindIndex gives -1 instead of throwing when
		// no active row has the guid.
		return "tap Inventory_Item_Row.OnClickRow@" + rows.FindIndex(r => r.CurrentGuid == guid);
	}

	[Fact]
	public void AStrengthenedItemKeepsItsLevelAndSpentMaterialAfterQuitAndRestart()
	{
		Play.AtHome("ガラハッド");
		Play.Do("back", "back", "back");
		var item = ItemManager.Add(2);
		var material = ItemManager.Add(2);
		SaveDataManager.Gold = 10000;
		// Saving first means the restart loads a save that already holds both items and the gold,
		// so the later checks reflect what strengthening itself stored.
		SaveDataManager.Instance.Save();
		Play.Do("tap Scene_Home.OnClickItem", "tap Layout_Item.OnClickStrength");
		Play.Do(Row(item));
		Play.Do(Row(material), "tap Layout_Item.OnClickStrengthStart", "wait 3");
		int level = ItemManager.GetItemData(item).level;
		int gold = SaveDataManager.Gold;
		Assert.True(level > 1 && gold < 10000);
		Play.Do("quit");
		// Quitting and continuing from the same save directory reloads everything from storage, so
		// the level, the spent material and the gold must come back as they were.
		Play.Continue(Play.SaveDir, null);
		Assert.Equal(level, ItemManager.GetItemData(item).level);
		Assert.False(ItemManager.CheckGuid(material));
		Assert.Equal(gold, SaveDataManager.Gold);
	}

	[Fact]
	public void TheDungeonMenuPagesSwipe()
	{
		Play.AtHome("パロミデス");
		Play.Do("back", "back", "back");
		Play.Do(QUEST.Split('|'));
		// Ten extra current items give the menu a second page; centring page 1 must show only the
		// left arrow, and page 0 only the right.
		MainGameManager.ListCurrentItem.AddRange(Enumerable.Repeat(2, 10));
		Play.Do("tap Window_WeaponSet.OnClick_Menu", "tap UICenterOnChild.CenterOn Grid/1");
		var menu = Object.FindObjectOfType<Layout_Menu>();
		Assert.True(menu.sp_arrow_left.enabled && !menu.sp_arrow_right.enabled);
		Play.Do("tap UICenterOnChild.CenterOn Grid/0");
		Assert.True(!menu.sp_arrow_left.enabled && menu.sp_arrow_right.enabled);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TheGreyedCentreButtonDoesNotWalkPastAJunction()
	{
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "1");
		Play.AtHome("ディナダン");
		Play.Do("back", "back", "back", "tap Scene_Home.OnClickQuest", "tap Layout_Quest.OnClickDungeonTypeSwitch");
		// 探索エリアには T 字路がある
		var rows = Object.FindObjectsOfType<Quest_Dungeon_Row>().Where(r => r.gameObject.activeInHierarchy).ToList();
		// The dungeon row is found by its label after switching the dungeon type, so its index
		// does not have to be fixed.
		int row = rows.FindIndex(r => r.label_dungeon.text == "探索の洞窟");
		// The first Replace drops the quest tap that was already made; the second adds the row
		// index to the dungeon row tap only.
		Play.Do(QUEST.Replace("tap Scene_Home.OnClickQuest|", "").Replace("OnClickSelf|tap Quest_Area", "OnClickSelf@" + row + "|tap Quest_Area").Split('|'));
		var ui = UiMainGame.Instance;
		// Walks on with the centre button until the left move button appears at the junction, for
		// at most ten steps.
		for (int i = 0; i < 10 && !ui.root_move_left.activeInHierarchy; i++)
		{
			Play.Do("tap UiMainGame.OnClickActionCenter");
		}
		Assert.False(ui.col_center_button.enabled);
		// Tapping the greyed centre button must not move: the left button stays and the log
		// records the refusal, and then the left button moves away from the junction.
		Play.Do("tap UiMainGame.OnClickActionCenter");
		Assert.True(ui.root_move_left.activeInHierarchy);
		Assert.Contains("OnClickActionCenter is disabled", Play.Log.ToString());
		Play.Do("tap UiMainGame.OnClickActionLeft");
		Assert.False(ui.root_move_left.activeInHierarchy);
		Assert.Empty(EngineHost.Errors);
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", null);
	}
}
