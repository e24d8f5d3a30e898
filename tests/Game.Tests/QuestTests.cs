/*
 * Plays dungeon quests end to end and checks battle rules: stamina and rewards, the orb refill, a
 * helper's weapon detail, the target cursor's multiplier and movement, enemy healing and dancing,
 * the skill log, a run resumed under a comma decimal mark, and a boss area. StartAQuest,
 * PlayToTheBattle, AttackAt and PlayToTheClear are the building blocks. A test starts a seeded
 * quest, walks to the first player turn, then attacks with the cursor placed by hand and reads the
 * damage from the enemy's HP. Two small MonoBehaviours watch the UI every frame, one counting
 * skill-log rows and one recording dance rolls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests
{
	static bool Shown<T>() where T : Component
	{
		// Returns false both when no such component exists and when it exists but is inactive.
		var c = Object.FindObjectOfType<T>();
		return c != null && c.gameObject.activeInHierarchy;
	}

	// Plays the dungeon as a player would until the clear screen: pages the navigator, taps what lies on
	// the floor, walks and attacks, and retries after a game over.
	internal static void PlayToTheClear()
	{
		// At most 300 rounds: a game over is retried, the navigator is paged, and otherwise the
		// centre button acts and every active box-collider object on the "_3D" layer is touched.
		for (int i = 0; i < 300 && !Shown<Layout_Clear>(); i++)
		{
			if (Shown<Layout_GameOver>())
			{
				Play.Do("tap Layout_GameOver.OnClickRetry");
			}
			else if (Shown<DialogNavigator>())
			{
				Play.Do("tap DialogNavigator.OnClickClose");
			}
			else
			{
				Play.Do("tap UiMainGame.OnClickActionCenter");
				// ToList takes a snapshot before any touch, so objects that appear or vanish when
				// touched do not change the list being looped over.
				foreach (var item in EngineHost.SceneObjects.Where(o => o.activeInHierarchy && o.layer == LayerMask.NameToLayer("_3D") && o.GetComponent<BoxCollider>() != null).ToList())
				{
					Play.Do("touch " + item.name);
				}
			}
		}
		// On failure the message carries the screen dump and the last 3000 characters of the log;
		// Math.Max keeps the Substring start at 0 when the log is shorter.
		Assert.True(Shown<Layout_Clear>(), Play.Screen() + Play.Log.ToString().Substring(System.Math.Max(0, Play.Log.ToString().Length - 3000)));
	}

	[Fact]
	public void ANormalQuestSpendsStaminaAndItsClearCommitsTheRewardsAtHome()
	{
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "1");
		Play.AtHome("パーシヴァル");
		Play.Do("back", "back", "back");
		var sheet = DatabaseManager.DungeonArea.cell_list[0].list_name;
		int gold = SaveDataManager.Gold;
		int stamina = SaveDataManager.Stamina;
		Play.Do("tap Scene_Home.OnClickQuest", "tap Quest_Dungeon_Row.OnClickSelf", "tap Quest_Area_Row.OnClickSelf", "wait 2",
			"tap Quest_Friend_Row.OnClickSelf", "tap Layout_Quest.OnClickQuestStart", "wait 5", "tap Layout_LoadingAd.OnClickClose", "wait 2");
		Assert.Equal(Scene_Home.Root.MainGame, Scene_Home.Instance.CurrentRoot);
		Assert.True(SaveDataManager.Stamina < stamina);
		PlayToTheClear();
		Play.Do("tap Layout_Clear.OnClickNext");
		Assert.Equal(Scene_Home.Root.Home, Scene_Home.Instance.CurrentRoot);
		Assert.True(SaveDataManager.Gold > gold);
		// Clearing the first area must move that sheet's current area index to 1.
		Assert.Equal(1, SaveDataManager.Instance.GetCurrentAreaIdx(sheet));
		Assert.Contains("[DialogNavigator]", Play.Screen());
		Assert.Empty(EngineHost.Errors);
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", null);
	}

	[Fact]
	public void TheOrbStaminaRefillFillsUpToTheMaximum()
	{
		Play.AtHome("トリスタン");
		Play.Do("back", "back", "back");
		CommonLib.Singleton<SaveDataManager>.Instance.SetQuestData(DatabaseManager.DungeonArea.cell_list[0].list_name, 0);
		SaveDataManager.Stamina = 1;	// the second area takes 2
		SaveDataManager.Orb = 300;
		// With 1 stamina the area is short, so tapping it offers the orb refill; confirming costs
		// 100 orb and fills stamina to the maximum.
		Play.Do("tap Scene_Home.OnClickQuest", "tap Quest_Dungeon_Row.OnClickSelf", "tap Quest_Area_Row.OnClickSelf@1", "tap DialogCommonMessage.OnClickPositive");
		Assert.Equal(200, SaveDataManager.Orb);
		Assert.Equal(CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina(), SaveDataManager.Stamina);
	}

	[Fact]
	public void AHelpersWeaponSlotOpensTheWeaponItShows()
	{
		// Both players share one store, so the second player sees the first as a helper; the first
		// player's weapon field is rewritten on the server row before the second arrives.
		var store = Play.NewStore();
		Play.AtHome("ガヘリス", store: store);
		var q = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		q.WhereEqualTo(NiftyNetwork.FIELD_USER_NAME, "ガヘリス");
		q.FindAsync((list, e) => { list[0][NiftyNetwork.FIELD_WEAPON] = "1/1/-1::25/3/-1"; list[0].SaveAsync(); });	// nothing in the second slot
		Play.AtHome("アグラヴェイン", store: store);
		Play.Do("back", "back", "back", "tap Scene_Home.OnClickQuest", "tap Quest_Dungeon_Row.OnClickSelf", "tap Quest_Area_Row.OnClickSelf", "wait 2",
			"tap Quest_Friend_Row.OnClickWeapon2");
		Assert.Contains(Play.Screen().Split('\n'), l => l.Contains("item_detail/label_name") && l.Contains("見習いの魔導書"));
	}

	// A returning player starts the first normal quest (seeded, so two runs play alike).
	static void StartAQuest(string name, int weapon = 0)
	{
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "1");
		Play.AtHome(name);
		// The seed is cleared right after arriving, so nothing later in the test inherits it.
		System.Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", null);
		if (weapon > 0)
		{
			// A weapon above zero equips a new item of that id in slot 1; zero keeps the player's
			// own equipment.
			PlayerManager.SetEquip(PlayerManager.EquipType.Weapon_Slot_1, ItemManager.Add(weapon), true);
		}
		Play.Do("back", "back", "back", "tap Scene_Home.OnClickQuest", "tap Quest_Dungeon_Row.OnClickSelf", "tap Quest_Area_Row.OnClickSelf", "wait 2",
			"tap Quest_Friend_Row.OnClickSelf", "tap Layout_Quest.OnClickQuestStart", "wait 5", "tap Layout_LoadingAd.OnClickClose", "wait 2");
	}

	// Walks on as in PlayToTheClear until the first battle waits for the player's attack.
	static void PlayToTheBattle()
	{
		// At most 100 rounds; unlike PlayToTheClear it neither touches items nor handles a game
		// over, since it stops at the first battle.
		for (int i = 0; i < 100 && !BattleManager.IsPlayerTurn; i++)
		{
			if (Shown<DialogNavigator>())
			{
				Play.Do("tap DialogNavigator.OnClickClose");
			}
			else
			{
				Play.Do("tap UiMainGame.OnClickActionCenter");
			}
		}
		Assert.True(BattleManager.IsPlayerTurn);
	}

	// The attack with the target cursor at that point of its field (the centre is 0, 425).
	static int AttackAt(float x, float y)
	{
		int hp = EnemyManager.Instance.Hp_Current;
		UiMainGame.Instance.target_cursor.obj_tex_target.transform.localPosition = new Vector3(x, y, 0f);
		Play.Do("tap UiMainGame.OnClickActionCenter");
		// Damage is the enemy's HP before minus its HP after, so a heal gives a negative result.
		return hp - EnemyManager.Instance.Hp_Current;
	}

	[Fact]
	public void TheHitRisesWithTheTargetCursorsMultiplier()
	{
		StartAQuest("ガラハッド");
		PlayToTheBattle();
		// Both runs start the same seeded quest, so the cursor position is the only difference;
		// the centre must deal more than 1.5 times the edge's damage.
		int edge = AttackAt(425f, 850f);
		StartAQuest("ガラハッド");
		PlayToTheBattle();
		int centre = AttackAt(0f, 425f);
		Assert.True(centre > edge * 1.5f, edge + " at the edge, " + centre + " at the centre");
	}

	[Fact]
	public void AnEnemyHealsItselfOnceABattle()
	{
		StartAQuest("ラモラック");
		PlayToTheBattle();
		var enemy = EnemyManager.Instance;
		EnemyManager.Data.act_type = ExcelData_Enemy.ActionType.SELF_RECOVERY;
		EnemyManager.Data.def = 100000;	// the hits take 1; each turn starts below half
		int heals = 0;
		for (int turn = 0; turn < 3 && BattleManager.IsPlayerTurn; turn++)
		{
			// At most three turns, ending early if the player's turn stops; a negative AttackAt
			// result counts as a heal, and exactly one heal is expected.
			enemy.SetDamage(enemy.Hp_Current - 10);
			Play.Do("wait 1");
			if (AttackAt(0f, 425f) < 0)
			{
				heals++;
			}
		}
		Assert.Equal(1, heals);
	}

	[Fact]
	public void QuittingOnTheClearScreenKeepsTheRewards()
	{
		StartAQuest("ユーウェイン");
		int gold = SaveDataManager.Gold;
		int items = ItemManager.GetAllItemData().Count;
		PlayToTheClear();
		// The quest's gold and item counts are added to the values from before the quest;
		// continuing from the save directory must show them stored, with the exp kept in
		// PlayerPrefs.
		gold += MainGameManager.CurrentGold;
		items += MainGameManager.ListCurrentItem.Count;
		int exp = MainGameManager.CurrentExp;
		Play.Continue(Play.SaveDir, null);
		Assert.Equal(gold, SaveDataManager.Gold);
		Assert.Equal(items, ItemManager.GetAllItemData().Count);
		Assert.True(exp > 0);
		Assert.Equal(exp, PlayerPrefs.GetInt("DATA_PLAYER_EXP", 0));
	}

	// Counts the skill log's rows as they come in (a row's widget goes from clear to shown).
	class SkillLogRows : MonoBehaviour
	{
		public int shown;
		/// <summary>
		/// Holds each of the three rows' previous alpha; a row is counted once every time its alpha
		/// goes from exactly 0 to exactly 1.
		/// </summary>
		readonly float[] last = new float[3];

		void Update()
		{
			var rows = Window_SkillLog.Instance.array_root_widget;
			for (int i = 0; i < rows.Length; i++)
			{
				shown += rows[i].alpha == 1f && last[i] == 0f ? 1 : 0;
				last[i] = rows[i].alpha;
			}
		}
	}

	[Fact]
	public void EverySkillOfAQuestGetsARowInTheSkillLog()
	{
		StartAQuest("ベディヴィア", 10);	// シルバースピア: 連撃・小 at every attack
		var rows = new GameObject("SkillLogRows").AddComponent<SkillLogRows>();
		PlayToTheClear();
		// More than three rows shown means the three row widgets were filled again as more skills
		// came in.
		Assert.True(rows.shown > 3, rows.shown + " rows shown");
	}

	[Fact]
	public void EachRoundTheTargetCursorSetsOffEitherWay()
	{
		StartAQuest("ガウェイン");
		PlayToTheBattle();
		var cursor = UiMainGame.Instance.target_cursor.obj_tex_target.transform;
		int left = 0, down = 0;
		for (int round = 0; round < 20; round++)
		{
			// Set restarts the cursor; one step later its position is compared with where it
			// started, and over 20 rounds each direction must occur more than four times on both
			// axes.
			UiMainGame.Instance.target_cursor.Set();
			var from = cursor.localPosition;
			EngineHost.Step();
			left += cursor.localPosition.x < from.x ? 1 : 0;
			down += cursor.localPosition.y < from.y ? 1 : 0;
		}
		Assert.True(left > 4 && down > 4, left + " left, " + down + " down");
	}

	// Notes the enemy's roll each time its gauge-down dance comes into the log.
	class DanceRolls : MonoBehaviour
	{
		public System.Collections.Generic.List<float> rolls = new System.Collections.Generic.List<float>();
		string last = "";

		void Update()
		{
			string text = Window_Log.Instance.label_log.text;
			// Comparing with last records each new log text once, not on every frame, and only
			// when the text ends with this enemy's dance message.
			if (text != last && text.EndsWith(StringTable.BATTLE_ENEMY_MYSTERY_DANCE.Replace("<enemy>", EnemyManager.Data.name)))
			{
				rolls.Add(EnemyManager.Instance.Ran_Percent);
			}
			last = text;
		}
	}

	[Fact]
	public void AnEnemyDancesTheGaugeDownOnItsFortyPercentRoll()
	{
		StartAQuest("ガレス");
		PlayToTheBattle();
		EnemyManager.Data.act_type = ExcelData_Enemy.ActionType.SPECIAL_DOWN;
		EnemyManager.Data.def = 100000;	// the hits take 1
		var dances = new GameObject("DanceRolls").AddComponent<DanceRolls>();
		for (int turn = 0; turn < 8 && BattleManager.IsPlayerTurn; turn++)
		{
			// Healing the player each turn keeps them alive through all eight turns.
			PlayerManager.Instance.SetRecovery(1000, 0);
			AttackAt(0f, 425f);
		}
		Assert.NotEmpty(dances.rolls);
		// Every recorded roll must be below MYSTERY_STEP_PER.
		Assert.All(dances.rolls, roll => Assert.True(roll < EnemyBehaviorManager.MYSTERY_STEP_PER, roll.ToString()));
	}

	// The player's device writes numbers with a decimal comma (the engine stand-in starts each run invariant).
	[Fact]
	public void ARunSuspendedWhereTheDecimalMarkIsACommaResumesWithItsGauges()
	{
		var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		try
		{
			StartAQuest("トリスタン");
			// The culture is set before the gauges are saved, so they are written with a comma,
			// and set again after the restart, so the load parses them the same way.
			System.Globalization.CultureInfo.CurrentCulture = comma;
			PlayerManager.instance.SetWeponSp(new float[] { 0.5f, 0f, 0.25f });
			Play.Do("tap UiMainGame.OnClickActionCenter");
			// A copy of the gauges after the action is kept to compare with the resumed run.
			var gauges = (float[])PlayerManager.instance.array_weapon_sp.Clone();
			Play.Restart(Scenes.Title);
			System.Globalization.CultureInfo.CurrentCulture = comma;
			Play.Do("tap TitleOpening.SkipButtonDown", "wait 5", "tap Scene_Title.OnClickStart", "wait 3");
			Assert.Equal(Scene_Home.Root.MainGame, Scene_Home.Instance.CurrentRoot);
			Assert.Equal(gauges, PlayerManager.instance.array_weapon_sp);
			Assert.Empty(EngineHost.Errors);
		}
		finally
		{
			// The invariant culture is restored even when an assertion fails, so later tests never
			// inherit the comma.
			System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		}
	}

	// The demon king's castle is a boss area, started as the home starts an area; its last floor is the boss.
	[Fact]
	public void ABossAreaIsBuiltAndPlayedToTheClear()
	{
		Play.AtHome("ガウェイン");
		Play.Do("back", "back", "back");
		var area = DatabaseManager.DungeonAreaEvent.GetListAtName("魔王の居城");
		// The event area is set straight on MainGameManager, and SetTipsLoad starts the load; the
		// wait gives it time before play begins.
		MainGameManager.Instance.SetDungeonArea(Layout_Quest.DungeonType.Event, area, 0, 0);
		MainGameManager.Instance.SetTipsLoad();
		Play.Do("wait 5");
		PlayToTheClear();
		Assert.Empty(EngineHost.Errors);
	}
}
