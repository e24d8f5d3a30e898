/*
 * Holds the game's data tables and builds each one lazily. Each property calls its Load method on
 * the first read and caches the result in a static field; later reads return that object. A loader
 * asks GetSheets for the table's (file, sheet name) pairs from Sheets.csv and loads each file with
 * CsvTableData.Load. It then maps each row's columns, indexed by the table's RowDefine enum, into
 * a data object and passes the sheet's list to AddCell. Sheets.csv itself is loaded once, on the
 * first GetSheets call, and shared by all tables. A table missing from Sheets.csv, or a malformed
 * time or date, throws; the field then stays null and the next read tries again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ItemRow = ExcelData_Item.RowDefine;
using EnemyRow = ExcelData_Enemy.RowDefine;
using DropRow = ExcelData_DropField.RowDefine;
using AreaRow = ExcelData_DungeonArea.RowDefine;
using MissionRow = ExcelData_Mission.RowDefine;
using NaviRow = ExcelData_Navigator.RowDefine;
using NicknameRow = ExcelData_Nickname.RowDefine;
using SkillRow = ExcelData_Skill.RowDefine;

/// <summary>
/// The game's data tables, each read on first use from its CSV sheets under Resources/Data.
/// Data/Sheets.csv lists every sheet in order as TABLE, FILE, NAME; the order is the sheet index
/// (item sheets in Category order, mission sheets in SheetDefine order).
/// </summary>
public static class DatabaseManager
{
	/// <summary>
	/// Rows of Sheets.csv. Column 0 is the table, 1 the file passed to CsvTableData.Load, and 2 the
	/// sheet name given to AddCell.
	/// </summary>
	private static List<CsvTableData.Row> sheets;

	/// <summary>
	/// Each field stays null until its property is first read. A loader that throws leaves it null.
	/// </summary>
	private static ExcelData_Item			item;
	private static ExcelData_Enemy			enemy;
	private static ExcelData_DropField		drop_field;
	private static ExcelData_DungeonArea	dungeon_area;
	/// <summary>
	/// Both area fields are built by the same loader from the same row layout; only the Sheets.csv
	/// table name differs.
	/// </summary>
	private static ExcelData_DungeonArea	dungeon_area_event;
	private static ExcelData_Mission		mission;
	private static ExcelData_Navigator		navigator;
	private static ExcelData_Nickname		nickname;
	private static ExcelData_Skill			skill;

	#region Property
	public static ExcelData_Item Item
	{
		// The assignment inside ?? runs only while the field is null, so each table is built at
		// most once after a successful load.
		get { return item ?? (item = LoadItem()); }
	}

	public static ExcelData_Enemy Enemy
	{
		get { return enemy ?? (enemy = LoadEnemy()); }
	}

	public static ExcelData_DropField DropField
	{
		get { return drop_field ?? (drop_field = LoadDropField()); }
	}

	/// <summary>通常ダンジョン</summary>
	public static ExcelData_DungeonArea DungeonArea
	{
		// The table name picks which Sheets.csv rows feed this instance.
		get { return dungeon_area ?? (dungeon_area = LoadDungeonArea("DungeonArea")); }
	}

	/// <summary>イベントダンジョン（シート22はチュートリアル）</summary>
	public static ExcelData_DungeonArea DungeonAreaEvent
	{
		get { return dungeon_area_event ?? (dungeon_area_event = LoadDungeonArea("DungeonAreaEvent")); }
	}

	public static ExcelData_Mission Misson
	{
		get { return mission ?? (mission = LoadMission()); }
	}

	public static ExcelData_Navigator Navigator
	{
		get { return navigator ?? (navigator = LoadNavigator()); }
	}

	public static ExcelData_Nickname NickName
	{
		get { return nickname ?? (nickname = LoadNickname()); }
	}

	public static ExcelData_Skill Skill
	{
		get { return skill ?? (skill = LoadSkill()); }
	}
	#endregion

	#region Load
	/// <summary>
	/// The (file, sheet name) pairs of one table, in sheet order.
	/// </summary>
	private static List<string[]> GetSheets(string _table)
	{
		// The first call of any loader pays for reading Sheets.csv.
		if (sheets == null)
		{
			sheets = CsvTableData.Load("Sheets");
		}
		List<string[]> list = new List<string[]>();
		foreach (CsvTableData.Row row in sheets)
		{
			// Matched by exact text, and the Sheets.csv order is kept. Rows "Item,a,X" then
			// "Item,b,Y" give [a,X], [b,Y], so a and b become sheets 0 and 1.
			if (row.Text(0) == _table)
			{
				list.Add(new string[] { row.Text(1), row.Text(2) });
			}
		}
		// An unknown or misspelled table name throws instead of yielding an empty table.
		if (list.Count == 0)
		{
			throw new Exception("Sheets.csv にシートがありません: " + _table);
		}
		return list;
	}

	private static ExcelData_Item LoadItem()
	{
		ExcelData_Item data = new ExcelData_Item();
		// One list per sheet, so each sheet's rows stay under their own sheet name.
		foreach (string[] sheet in GetSheets("Item"))
		{
			List<ExcelData_Item.ItemData> list = new List<ExcelData_Item.ItemData>();
			foreach (CsvTableData.Row row in CsvTableData.Load(sheet[0]))
			{
				ExcelData_Item.ItemData d = new ExcelData_Item.ItemData();
				d.id			= row.Int(ItemRow.ID);
				d.name			= row.Text(ItemRow.NAME);
				d.atlas			= row.Text(ItemRow.ATLAS);
				d.sprite		= row.Text(ItemRow.SPRITE);
				d.texture		= row.Text(ItemRow.TEXTURE);
				d.category		= row.AsEnum<ExcelData_Item.Category>(ItemRow.CATEGORY);
				d.type			= row.AsEnum<ExcelData_Item.Type>(ItemRow.TYPE);
				d.rarity		= row.AsEnum<ExcelData_Item.Rarity>(ItemRow.RARITY);
				d.element		= row.AsEnum<ExcelData_Item.Element>(ItemRow.ELEMENT);
				d.atk			= row.Int(ItemRow.ATK);
				d.def			= row.Int(ItemRow.DEF);
				d.mat			= row.Int(ItemRow.MAT);
				d.mdf			= row.Int(ItemRow.MDF);
				d.spd			= row.Int(ItemRow.SPD);
				d.growth_atk	= row.Int(ItemRow.GROWTH_ATK);
				d.growth_def	= row.Int(ItemRow.GROWTH_DEF);
				d.growth_mat	= row.Int(ItemRow.GROWTH_MAT);
				d.growth_mdf	= row.Int(ItemRow.GROWTH_MDF);
				d.growth_spd	= row.Int(ItemRow.GROWTH_SPD);
				d.recovery_hp	= row.Float(ItemRow.RECOVERY_HP);
				d.recovery_mp	= row.Float(ItemRow.RECOVERY_MP);
				d.expend_hp		= row.Int(ItemRow.EXPEND_HP);
				d.expend_mp		= row.Int(ItemRow.EXPEND_MP);
				d.price_buy		= row.Int(ItemRow.PRICE_BUY);
				d.price_sell	= row.Int(ItemRow.PRICE_SELL);
				d.critical		= row.Int(ItemRow.CRITICAL);
				d.hit			= row.Int(ItemRow.HIT);
				d.special_type	= row.AsEnum<ExcelData_Item.Special>(ItemRow.SPECIAL_TYPE);
				d.info_text		= row.Text(ItemRow.INFO_TEXT);
				d.add_to_shop	= row.Int(ItemRow.ADD_TO_SHOP);
				d.buy_type		= row.AsEnum<ExcelData_Item.BuyType>(ItemRow.BUY_TYPE);
				d.skill_name	= row.Text(ItemRow.SKILL_NAME);
				d.add_sp		= row.Float(ItemRow.ADD_SP);
				// SKILL_ID_1..3 fill slots 0..2 in that order.
				d.array_skill_id[0]	= row.Int(ItemRow.SKILL_ID_1);
				d.array_skill_id[1]	= row.Int(ItemRow.SKILL_ID_2);
				d.array_skill_id[2]	= row.Int(ItemRow.SKILL_ID_3);
				d.use_home		= row.Bool(ItemRow.USE_HOME);
				d.use_dungeon	= row.Bool(ItemRow.USE_DUNGEON);
				d.gacha_type	= row.AsEnum<ExcelData_Item.GachaType>(ItemRow.GACHA_TYPE);
				list.Add(d);
			}
			// Keyed by the sheet name from Sheets.csv column 2.
			data.AddCell(sheet[1], list);
		}
		return data;
	}

	private static ExcelData_Enemy LoadEnemy()
	{
		ExcelData_Enemy data = new ExcelData_Enemy();
		foreach (string[] sheet in GetSheets("Enemy"))
		{
			List<ExcelData_Enemy.EnemyData> list = new List<ExcelData_Enemy.EnemyData>();
			foreach (CsvTableData.Row row in CsvTableData.Load(sheet[0]))
			{
				ExcelData_Enemy.EnemyData d = new ExcelData_Enemy.EnemyData();
				d.id		= row.Int(EnemyRow.ID);
				d.name		= row.Text(EnemyRow.NAME);
				d.texture	= row.Text(EnemyRow.TEXTURE);
				d.element	= row.AsEnum<ExcelData_Enemy.Element>(EnemyRow.ELEMENT);
				d.hp		= row.Int(EnemyRow.HP);
				d.atk		= row.Int(EnemyRow.ATK);
				d.def		= row.Int(EnemyRow.DEF);
				d.mat		= row.Int(EnemyRow.MAT);
				d.mdf		= row.Int(EnemyRow.MDF);
				d.spd		= row.Int(EnemyRow.SPD);
				d.dex		= row.Int(EnemyRow.DEX);
				d.critical	= row.Int(EnemyRow.CRITICAL);
				d.exp		= row.Int(EnemyRow.EXP);
				d.jewel		= row.Int(EnemyRow.JEWEL);
				// ドロップは「アイテムID:確率(%)」
				foreach (float[] pair in row.PairList(EnemyRow.DROP))
				{
					ExcelData_Enemy.DropData drop = new ExcelData_Enemy.DropData();
					// The cast truncates toward zero. The pair {105, 2.5} gives item_id 105 and
					// rate_drop 2.5.
					drop.item_id	= (int)pair[0];
					drop.rate_drop	= pair[1];
					d.list_drop.Add(drop);
				}
				// Enemies refer to DropField rows by their ids.
				d.list_dropfield_id	= row.IntList(EnemyRow.DROP_FIELD);
				d.sp_1			= row.AsEnum<ExcelData_Enemy.Special>(EnemyRow.SP_1);
				d.sp_2			= row.AsEnum<ExcelData_Enemy.Special>(EnemyRow.SP_2);
				d.sp_3			= row.AsEnum<ExcelData_Enemy.Special>(EnemyRow.SP_3);
				d.act_type		= row.AsEnum<ExcelData_Enemy.ActionType>(EnemyRow.ACTION_TYPE);
				d.unit_type		= row.AsEnum<ExcelData_Enemy.UnitType>(EnemyRow.UNIT_TYPE);
				d.size			= row.Float(EnemyRow.SIZE);
				d.offset_img	= row.Float(EnemyRow.OFFSET_IMG);
				d.offset_shadow_x	= row.Float(EnemyRow.OFFSET_SHADOW_X);
				d.offset_shadow_y	= row.Float(EnemyRow.OFFSET_SHADOW_Y);
				d.shadow_size	= row.Float(EnemyRow.SHADOW_SIZE);
				d.race			= row.AsEnum<ExcelData_Enemy.Race>(EnemyRow.RACE);
				list.Add(d);
			}
			data.AddCell(sheet[1], list);
		}
		return data;
	}

	private static ExcelData_DropField LoadDropField()
	{
		ExcelData_DropField data = new ExcelData_DropField();
		// AddCell は一覧を差し替えるので全シートをまとめて渡す
		List<ExcelData_DropField.DropFieldData> list = new List<ExcelData_DropField.DropFieldData>();
		// Rows of every DropField sheet are collected into one list, and AddCell runs once after
		// the loop.
		foreach (string[] sheet in GetSheets("DropField"))
		{
			foreach (CsvTableData.Row row in CsvTableData.Load(sheet[0]))
			{
				ExcelData_DropField.DropFieldData d = new ExcelData_DropField.DropFieldData();
				// ListInit is called on the new object before its drop lists are filled.
				d.ListInit(d);
				d.id = row.Int(DropRow.ID);
				// DROPITEM_1..4 go to drop_list_0..3. An empty cell adds nothing to its list.
				AddDropItem(d.drop_list_0, row.IntList(DropRow.DROPITEM_1));
				AddDropItem(d.drop_list_1, row.IntList(DropRow.DROPITEM_2));
				AddDropItem(d.drop_list_2, row.IntList(DropRow.DROPITEM_3));
				AddDropItem(d.drop_list_3, row.IntList(DropRow.DROPITEM_4));
				d.all_rate		= row.Float(DropRow.RATE);
				d.debug_text	= row.Text(DropRow.DEBUG_TEXT);
				// The value returned by SetRate is what gets stored.
				list.Add(data.SetRate(d));
			}
		}
		data.AddCell(list);
		return data;
	}

	/// <summary>
	/// Appends one DropData per id, in cell order, and leaves the list untouched for an empty id
	/// list.
	/// </summary>
	private static void AddDropItem(List<ExcelData_DropField.DropData> _list, List<int> _item_id)
	{
		foreach (int id in _item_id)
		{
			ExcelData_DropField.DropData drop = new ExcelData_DropField.DropData();
			drop.item_id = id;
			_list.Add(drop);
		}
	}

	/// <summary>
	/// Area ids are the area's index in its sheet (the save data keys cleared areas by them).
	/// WEEKDAY is -1 for every day, else a DayOfWeek number. SPAN_TIME lists the daily opening
	/// windows "HH:mm-HH:mm|..."; an area with windows is a guerrilla one. START_TIME and
	/// LIMIT_TIME are "yyyy/MM/dd HH:mm", empty for no bound. From ENEMY_LIST on, the row holds
	/// enemy id and level pairs, the last being the boss.
	/// </summary>
	private static ExcelData_DungeonArea LoadDungeonArea(string _table)
	{
		ExcelData_DungeonArea data = new ExcelData_DungeonArea();
		foreach (string[] sheet in GetSheets(_table))
		{
			List<ExcelData_DungeonArea.DungeonAreaData> list = new List<ExcelData_DungeonArea.DungeonAreaData>();
			foreach (CsvTableData.Row row in CsvTableData.Load(sheet[0]))
			{
				ExcelData_DungeonArea.DungeonAreaData d = new ExcelData_DungeonArea.DungeonAreaData();
				d.id			= row.Int(AreaRow.ID);
				d.name			= row.Text(AreaRow.NAME);
				d.model_type	= row.AsEnum<ExcelData_DungeonArea.ModelType>(AreaRow.MODEL_TYPE);
				d.stamina		= row.Int(AreaRow.STAMINA);
				d.floor			= row.Int(AreaRow.FLOOR);
				d.enemy_num		= row.Int(AreaRow.ENEMY_NUM);
				d.entry_limit	= row.Int(AreaRow.ENTRY_LIMIT);

				// Any negative value means every day; then week is set to Sunday and only
				// is_any_week tells the two cases apart. 3 gives Wednesday.
				int week = row.Int(AreaRow.WEEKDAY);
				d.is_any_week	= week < 0;
				d.week			= week < 0 ? DayOfWeek.Sunday : (DayOfWeek)week;

				// 開催時間帯（ゲリラ）
				string[] spans = row.List(AreaRow.SPAN_TIME);
				// Three parallel arrays, with index i describing window i. An empty SPAN_TIME
				// gives three empty arrays and is_guerrilla false.
				d.start_span_time	= new TimeSpan[spans.Length];
				d.end_span_time		= new TimeSpan[spans.Length];
				d.span_time			= new TimeSpan[spans.Length];
				for (int i = 0; i < spans.Length; i++)
				{
					// "10:00-12:30" gives start 10:00, end 12:30 and span 2:30. A window without
					// '-' throws on times[1], and a bad time throws inside TimeSpan.Parse.
					string[] times = spans[i].Split('-');
					d.start_span_time[i]	= TimeSpan.Parse(times[0], CultureInfo.InvariantCulture);
					d.end_span_time[i]		= TimeSpan.Parse(times[1], CultureInfo.InvariantCulture);
					// Nothing reorders start and end, so "23:00-01:00" yields a span of -22:00.
					d.span_time[i]			= d.end_span_time[i] - d.start_span_time[i];
				}
				d.is_guerrilla	= spans.Length > 0;

				// Empty bounds become MinValue and MaxValue, so an area with neither is inside its
				// period at any time.
				d.start_time	= ToDateTime(row.Text(AreaRow.START_TIME), DateTime.MinValue);
				d.limit_time	= ToDateTime(row.Text(AreaRow.LIMIT_TIME), DateTime.MaxValue);
				d.type			= row.AsEnum<ExcelData_DungeonArea.Type>(AreaRow.TYPE);
				// Derived from type, so it must be computed after type is read.
				d.fix_category	= ToFixCategory(d.type);

				// Pairs start at ENEMY_LIST, and the loop stops when fewer than two cells remain.
				// With ENEMY_LIST + 5 cells, pairs are read at offsets 0 and 2, and offset 4 is
				// ignored.
				for (int i = (int)AreaRow.ENEMY_LIST; i + 1 < row.Count; i += 2)
				{
					ExcelData_DungeonArea.EnemyData e = new ExcelData_DungeonArea.EnemyData();
					e.id = row.Int(i);
					e.lv = row.Int(i + 1);
					d.list_enemy.Add(e);
				}
				list.Add(d);
			}
			data.AddCell(sheet[1], list);
		}
		return data;
	}

	private static DateTime ToDateTime(string _text, DateTime _none)
	{
		// Empty text returns the bound given by the caller. Any other text must match "yyyy/MM/dd
		// HH:mm" exactly, or ParseExact throws FormatException.
		if (_text.Length == 0)
		{
			return _none;
		}
		return DateTime.ParseExact(_text, "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
	}

	/// <summary>指定武器エリアの武器種（それ以外は NORMAL）</summary>
	private static ExcelData_Item.Type ToFixCategory(ExcelData_DungeonArea.Type _type)
	{
		// Only the six FIX_WEPON types map to a weapon type.
		switch (_type)
		{
		case ExcelData_DungeonArea.Type.FIX_WEPON_SWORD:		return ExcelData_Item.Type.SWORD;
		case ExcelData_DungeonArea.Type.FIX_WEPON_LARGESWORD:	return ExcelData_Item.Type.LARGE_SWORD;
		case ExcelData_DungeonArea.Type.FIX_WEPON_DAGGER:		return ExcelData_Item.Type.DAGGER;
		case ExcelData_DungeonArea.Type.FIX_WEPON_SPEAR:		return ExcelData_Item.Type.SPEAR;
		case ExcelData_DungeonArea.Type.FIX_WEPON_AX:			return ExcelData_Item.Type.AX;
		case ExcelData_DungeonArea.Type.FIX_WEPON_MAGIC:		return ExcelData_Item.Type.MAGIC;
		}
		// Every other area type, fixed or not, falls back here.
		return ExcelData_Item.Type.NORMAL;
	}

	private static ExcelData_Mission LoadMission()
	{
		ExcelData_Mission data = new ExcelData_Mission();
		foreach (string[] sheet in GetSheets("Mission"))
		{
			List<ExcelData_Mission.MissionData> list = new List<ExcelData_Mission.MissionData>();
			foreach (CsvTableData.Row row in CsvTableData.Load(sheet[0]))
			{
				ExcelData_Mission.MissionData d = new ExcelData_Mission.MissionData();
				d.id			= row.Int(MissionRow.ID);
				d.title			= row.Text(MissionRow.TITLE);
				d.achieve_type	= row.AsEnum<ExcelData_Mission.AchieveType>(MissionRow.ACHIEVE_TYPE);
				d.achieve_num	= row.Int(MissionRow.ACHIEVE_NUM);
				d.item_id		= row.Int(MissionRow.ITEM_ID);
				d.item_num		= row.Int(MissionRow.ITEM_NUM);
				// req_id is stored as read; nothing here checks that it names a loaded mission.
				d.req_id		= row.Int(MissionRow.REQUIRED_ID);
				list.Add(d);
			}
			data.AddCell(sheet[1], list);
		}
		return data;
	}

	/// <summary>
	/// MASK_POS, MASK_SIZE and ARROW_POS hold "x|y".
	/// </summary>
	private static ExcelData_Navigator LoadNavigator()
	{
		ExcelData_Navigator data = new ExcelData_Navigator();
		foreach (string[] sheet in GetSheets("Navigator"))
		{
			List<ExcelData_Navigator.NavigatorData> list = new List<ExcelData_Navigator.NavigatorData>();
			foreach (CsvTableData.Row row in CsvTableData.Load(sheet[0]))
			{
				ExcelData_Navigator.NavigatorData d = new ExcelData_Navigator.NavigatorData();
				d.id			= row.Int(NaviRow.ID);
				d.text			= row.Text(NaviRow.TEXT);
				d.face			= row.AsEnum<ExcelData_Navigator.FaceType>(NaviRow.FACE);
				d.scene			= row.AsEnum<ExcelData_Navigator.SceneType>(NaviRow.SCENE);
				d.char_type		= row.AsEnum<ExcelData_Navigator.CharType>(NaviRow.CHAR);
				d.team_id		= row.Int(NaviRow.TEAM_ID);
				d.is_end		= row.Bool(NaviRow.IS_END);
				d.is_mask		= row.Bool(NaviRow.MASK_DISP);
				// pos is reused for the arrow afterwards, so the mask values must be copied out
				// first.
				float[] pos		= ToXY(row, NaviRow.MASK_POS);
				float[] size	= ToXY(row, NaviRow.MASK_SIZE);
				d.pos_mask_x	= pos[0];
				d.pos_mask_y	= pos[1];
				d.size_mask_x	= size[0];
				d.size_mask_y	= size[1];
				d.is_arrow		= row.Bool(NaviRow.ARROW_DISP);
				pos				= ToXY(row, NaviRow.ARROW_POS);
				d.pos_arrow_x	= pos[0];
				d.pos_arrow_y	= pos[1];
				d.is_arrow_flip	= row.Bool(NaviRow.ARROW_FLIP);
				d.ex_calc		= row.AsEnum<ExcelData_Navigator.ExCalc>(NaviRow.EX_CALC);
				list.Add(d);
			}
			data.AddCell(sheet[1], list);
		}
		return data;
	}

	/// <summary>
	/// Always returns two values, filling missing ones with 0. One value 5 gives {5, 0}, none gives
	/// {0, 0}, and extra values are dropped.
	/// </summary>
	private static float[] ToXY(CsvTableData.Row _row, NaviRow _col)
	{
		List<float> list = _row.FloatList(_col);
		return new float[] { list.Count > 0 ? list[0] : 0f, list.Count > 1 ? list[1] : 0f };
	}

	private static ExcelData_Nickname LoadNickname()
	{
		ExcelData_Nickname data = new ExcelData_Nickname();
		foreach (string[] sheet in GetSheets("Nickname"))
		{
			List<ExcelData_Nickname.NicknameData> list = new List<ExcelData_Nickname.NicknameData>();
			foreach (CsvTableData.Row row in CsvTableData.Load(sheet[0]))
			{
				ExcelData_Nickname.NicknameData d = new ExcelData_Nickname.NicknameData();
				d.id	= row.Int(NicknameRow.ID);
				d.name	= row.Text(NicknameRow.NAME);
				d.text	= row.Text(NicknameRow.TEXT);
				list.Add(d);
			}
			// Called once per sheet with no sheet name, unlike the keyed tables above.
			data.AddCell(list);
		}
		return data;
	}

	private static ExcelData_Skill LoadSkill()
	{
		ExcelData_Skill data = new ExcelData_Skill();
		foreach (string[] sheet in GetSheets("Skill"))
		{
			List<ExcelData_Skill.SkillData> list = new List<ExcelData_Skill.SkillData>();
			foreach (CsvTableData.Row row in CsvTableData.Load(sheet[0]))
			{
				ExcelData_Skill.SkillData d = new ExcelData_Skill.SkillData();
				d.id		= row.Int(SkillRow.ID);
				d.name		= row.Text(SkillRow.NAME);
				d.text		= row.Text(SkillRow.TEXT);
				d.range		= row.AsEnum<ExcelData_Skill.SkillUseRange>(SkillRow.RANGE);
				d.timing	= row.AsEnum<ExcelData_Skill.LogDisplayTiming>(SkillRow.TIMING);
				list.Add(d);
			}
			// Skills are stored per sheet, under the sheet name, like items and missions.
			data.AddCell(sheet[1], list);
		}
		return data;
	}
	#endregion
}
