/*
 * Checks single game rules directly against the SaveDataManager, PlayerManager, ItemManager,
 * SkillManager and BattleCalc calls, without driving the screens. Each test that reads player
 * state first calls Play.Start on the title scene so the managers are up. The rules cover quest
 * clears and dungeon opening, the daily colosseum stamina refill, equipment exp against rarity
 * caps, poison damage, player level-ups with their save export, and skill effects taken from
 * equipped items. Steps within a test build on one another, so their order matters.
 */
using System;
using System.Linq;
using Xunit;

// Rules of the player's state that the jobs rest on.
public class RuleTests
{
	[Fact]
	public void QuestProgressCountsFirstClearsAndOpensDungeonsInOrder()
	{
		Play.Start(Scenes.Title);
		var save = SaveDataManager.Instance;
		var sheets = DatabaseManager.DungeonArea.cell_list;
		// SetQuestData returns true only for the first clear of an area, and false when the same
		// area is cleared again.
		Assert.True(save.SetQuestData(sheets[0].list_name, 0));
		Assert.False(save.SetQuestData(sheets[0].list_name, 0));
		Assert.Equal(1, save.GetCurrentDungeonIdx());
		// These loops clear every area of sheets 0 and 2 but none of sheet 1. After that, the
		// plain call reports 2 and the call with true reports 3, so the two forms disagree when a
		// sheet is skipped.
		for (int i = 0; i < sheets[0].list_dungeon_area_data.Count; i++)
		{
			save.SetQuestData(sheets[0].list_name, i);
		}
		for (int i = 0; i < sheets[2].list_dungeon_area_data.Count; i++)
		{
			save.SetQuestData(sheets[2].list_name, i);
		}
		Assert.Equal(2, save.GetCurrentDungeonIdx());
		Assert.Equal(3, save.GetCurrentDungeonIdx(true));
		// ResetQuestData brings the true form back to 1, the same value a single clear gave
		// before.
		save.ResetQuestData();
		Assert.Equal(1, save.GetCurrentDungeonIdx(true));
	}

	[Fact]
	public void TheDailyResetRunsOnceADay()
	{
		Play.Start(Scenes.Title);
		var save = SaveDataManager.Instance;
		var day = new DateTime(2026, 12, 14, 9, 0, 0);
		// The first call fixes the login day. The call ten hours later falls on the same day and
		// leaves the emptied stamina at 0. The call one day later refills it to the value read
		// after the first call.
		save.CheckLoginDateTime(day);
		int full = SaveDataManager.ColosseumStamina;
		SaveDataManager.ColosseumStamina = 0;
		save.CheckLoginDateTime(day.AddHours(10));
		Assert.Equal(0, SaveDataManager.ColosseumStamina);
		save.CheckLoginDateTime(day.AddDays(1));
		Assert.Equal(full, SaveDataManager.ColosseumStamina);
	}

	[Fact]
	public void EquipmentLevelsUpWithExpUpToItsRarityCap()
	{
		Play.Start(Scenes.Title);
		var normal = new Item._Data { item_id = 1 };
		var super_rare = new Item._Data { item_id = 4 };
		// Feeding exactly the remaining exp makes AddExp return 1 and leaves the level at 2.
		Assert.Equal(1, normal.AddExp(normal.GetNextRemainingExp()));
		Assert.Equal(2, normal.level);
		// A fresh item with the same id serves as the level-1 baseline, so the ATK value must grow
		// with level.
		Assert.True(normal.GetLevelCalcValue(Item.CalcState.ATK) > new Item._Data { item_id = 1 }.GetLevelCalcValue(Item.CalcState.ATK));
		// This is far more exp than any level needs. The level stops at the rarity cap, 30 for id
		// 1 and 100 for id 4. At the cap IsMaxLevel is set and the remaining exp reads 0.
		normal.AddExp(int.MaxValue / 2);
		super_rare.AddExp(int.MaxValue / 2);
		Assert.Equal(30, normal.level);
		Assert.Equal(100, super_rare.level);
		Assert.True(normal.IsMaxLevel);
		Assert.Equal(0, normal.GetNextRemainingExp());
	}

	[Fact]
	public void PoisonTakesOnePercentAndAtLeastOne()
	{
		// 1% of 300 is 3. 1% of 50 is 0.5, which must come out as the floor of 1.
		Assert.Equal(3, BattleCalc.PoisonDamageCalc(300));
		Assert.Equal(1, BattleCalc.PoisonDamageCalc(50));
	}

	[Fact]
	public void ALevelUpGrantsPointsAndRefillsStaminaAndTheSaveExportKeepsThem()
	{
		Play.Start(Scenes.Title);
		// Stamina starts at 1 so that a refill on level-up can be seen.
		SaveDataManager.Stamina = 1;
		// 99 exp is not enough for a level, but 201 more gives two level-ups, reaching level 3
		// with 6 free points. Stamina then equals the computed current maximum.
		PlayerManager.AddExp(99);
		Assert.Equal(1, PlayerManager.BaseStatus.level);
		PlayerManager.AddExp(1 + 200);
		Assert.Equal(3, PlayerManager.BaseStatus.level);
		Assert.Equal(6, PlayerManager.FreePoint);
		Assert.Equal(PlayerManager.Instance.CalcCurrentStamina(), SaveDataManager.Stamina);
		var export = SaveDataManager.Instance.GetOutputString();
		// Each export line is tab-separated: the key, a type tag ("i" here) and the value.
		Assert.Contains("DATA_PLAYER_FREE_POINT\ti\t6", export);
	}

	[Fact]
	public void APoisonSkillWeaponAddsPoison()
	{
		Play.Start(Scenes.Title);
		// Item 18 in weapon slot 1 must make the skill manager report poison as the added ailment.
		PlayerManager.SetEquip(PlayerManager.EquipType.Weapon_Slot_1, ItemManager.Add(18), true);
		Assert.Equal(BattleManager.StatusAilment.Poison, SkillManager.Instance.GetAddAilment());
	}

	[Fact]
	public void EachGoldRateSphereMovesNineteenOfTheHundredCoinDropsToTheLargerCoins()
	{
		Play.Start(Scenes.Title);
		var table = new[] { 60, 20, 15, 5 };	// MainGameManager's coin drop weights
		for (int n = 1; n <= 2; n++)
		{
			// Each pass adds a fresh item to the next weapon slot, so the effects of slots 1 and 2
			// stack.
			var guid = ItemManager.Add(1);
			ItemManager.GetItemData(guid).enchant_id = 9021;	// ゴブリン: 金運・小
			PlayerManager.SetEquip(PlayerManager.EquipType.Weapon_Slot_1 + n - 1, guid, true);
			var rate = SkillManager.Instance.GetGoldRate();
			// With n spheres the rates add −19n, +10n, +7n and +2n, so the total weight stays 100
			// (19 = 10 + 7 + 2). For n = 2 the weights are 22, 40, 29 and 9.
			Assert.Equal(new[] { 60 - 19 * n, 20 + 10 * n, 15 + 7 * n, 5 + 2 * n }, table.Select((w, i) => w + rate[i]));
		}
	}
}
