/*
 * Treats PlayerPrefs as the game's save data: each static property reads its key on every get and
 * writes it on every set, with no cached copy. Values reach storage when PlayerPrefs.Save runs.
 * Save() calls it after writing the item string and player data, and pause and quit call Save()
 * once IsAutoSave is true. Quest progress and tutorial steps use one key per sheet name or index.
 * Mission and present lists load lazily into nested classes that rewrite their key on each change.
 * GetOutputString and SetInputString carry all listed keys as tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using CommonLib;

/// <summary>
/// セーブデータ: 値は PlayerPrefs に直接読み書きし、Save() でアイテム・プレイヤーを書いてから保存する
/// </summary>
public class SaveDataManager : Singleton<SaveDataManager>
{
	// ショップの枠追加の単位 (Layout_Shop: 枠数 + AddUnit)
	public enum AddUnit
	{
		Slot = 5,
	}

	private const int SLOT_DEFAULT = 100;			// 装備品・消費アイテムの枠の初期値 (ショップで 300 まで)
	private const int COLOSSEUM_STAMINA_DAY = 5;	// 毎日のコロシアム挑戦回数
	/// <summary>
	/// The number of tutorial keys GetOutputString exports, indices 0 to 9.
	/// </summary>
	private const int TUTORIAL_NUM = 10;
	/// <summary>
	/// Used with the invariant culture so the daily login comparison doesn't depend on the device
	/// locale.
	/// </summary>
	private const string DATE_FORMAT = "yyyy/MM/dd";

	private const string KEY_ORB = "DATA_ORB";
	private const string KEY_GOLD = "DATA_GOLD";
	private const string KEY_FP = "DATA_FP";
	private const string KEY_STAMINA = "DATA_STAMINA";
	private const string KEY_EQUIP_SLOT_MAX = "DATA_EQUIP_SLOT_MAX";
	private const string KEY_CONSUME_SLOT_MAX = "DATA_CONSUME_SLOT_MAX";
	private const string KEY_COLOSSEUM_STAMINA = "DATA_COLOSSEUM_STAMINA";
	private const string KEY_COLOSSEUM_WIN = "DATA_COLOSSEUM_WIN";
	private const string KEY_COLOSSEUM_LOSE = "DATA_COLOSSEUM_LOSE";
	private const string KEY_LOCAL_WIN = "DATA_LOCAL_WIN";
	private const string KEY_LOCAL_LOSE = "DATA_LOCAL_LOSE";
	private const string KEY_COLOSSEUM_DATA = "DATA_COLOSSEUM_DATA";
	private const string KEY_COLOSSEUM_ADS_TIME = "DATA_COLOSSEUM_ADS_TIME";
	private const string KEY_MINIGAME_DATE = "DATA_MINIGAME_DATE";
	private const string KEY_NO_ADS_DATE = "DATA_NO_ADS_DATE";
	private const string KEY_NO_ADS = "DATA_NO_ADS";
	private const string KEY_QUEST_RETRY_ADS = "DATA_QUEST_RETRY_ADS";
	private const string KEY_ITEM_DATA = "DATA_ITEM";
	private const string KEY_NICKNAME_ID = "DATA_NICKNAME_ID";
	private const string KEY_NICKNAME_CNT = "DATA_NICKNAME_CNT";
	private const string KEY_USER_NAME = "DATA_USER_NAME";
	private const string KEY_TEAM_CODE = "DATA_TEAM_CODE";
	private const string KEY_LOGIN_DATE = "DATA_LOGIN_DATE";
	/// <summary>
	/// This and the next two are prefixes: a tutorial index or a quest sheet name is appended, e.g.
	/// KEY_QUEST + sheet name.
	/// </summary>
	private const string KEY_TUTORIAL = "DATA_TUTORIAL_";
	private const string KEY_QUEST = "DATA_QUEST_";
	private const string KEY_DATE_QUEST = "DATA_DATE_QUEST_";
	private const string KEY_MISSION_NORMAL = "DATA_MISSION_NORMAL";
	private const string KEY_MISSION_DAILY_CLEAR = "DATA_MISSION_DAILY_CLEAR";
	private const string KEY_MISSION_DAILY = "DATA_MISSION_DAILY";
	private const string KEY_MISSION_DAILY_ALL = "DATA_MISSION_DAILY_ALL";
	private const string KEY_PRESENT = "DATA_PRESENT";

	#region 保存する値
	/// <summary>
	/// A key never written returns the default given in its getter.
	/// </summary>
	public static int Orb { get { return GetInt(KEY_ORB, 0); } set { SetInt(KEY_ORB, value); } }
	public static int Gold { get { return GetInt(KEY_GOLD, 0); } set { SetInt(KEY_GOLD, value); } }
	public static int Fp { get { return GetInt(KEY_FP, 0); } set { SetInt(KEY_FP, value); } }
	// 初回はレベル1の最大値
	public static int Stamina { get { return GetInt(KEY_STAMINA, PlayerManager.STAMINA_BASE); } set { SetInt(KEY_STAMINA, value); } }

	/// <summary>
	/// The current counts are not stored; they are counted from ItemManager on every read.
	/// </summary>
	public static int ItemEquipSlotCurrent { get { return ItemManager.GetArrayItemAtEquip().Count; } }
	public static int ItemEquipSlotMax { get { return GetInt(KEY_EQUIP_SLOT_MAX, SLOT_DEFAULT); } set { SetInt(KEY_EQUIP_SLOT_MAX, value); } }
	public static int ItemConsumeSlotCurrent { get { return ItemManager.GetArrayItemAtConsume().Count; } }
	public static int ItemConsumeSlotMax { get { return GetInt(KEY_CONSUME_SLOT_MAX, SLOT_DEFAULT); } set { SetInt(KEY_CONSUME_SLOT_MAX, value); } }

	public static int ColosseumStamina { get { return GetInt(KEY_COLOSSEUM_STAMINA, COLOSSEUM_STAMINA_DAY); } set { SetInt(KEY_COLOSSEUM_STAMINA, value); } }
	public static int ColosseumWinCnt { get { return GetInt(KEY_COLOSSEUM_WIN, 0); } set { SetInt(KEY_COLOSSEUM_WIN, value); } }
	public static int ColosseumLoseCnt { get { return GetInt(KEY_COLOSSEUM_LOSE, 0); } set { SetInt(KEY_COLOSSEUM_LOSE, value); } }
	// ホームで結果を見せた時点の勝敗数
	public static int LocalWinCnt { get { return GetInt(KEY_LOCAL_WIN, 0); } set { SetInt(KEY_LOCAL_WIN, value); } }
	public static int LocalLoseCnt { get { return GetInt(KEY_LOCAL_LOSE, 0); } set { SetInt(KEY_LOCAL_LOSE, value); } }
	public static string ColosseumData { get { return GetString(KEY_COLOSSEUM_DATA); } set { SetString(KEY_COLOSSEUM_DATA, value); } }
	public static string ColosseumAdsTime { get { return GetString(KEY_COLOSSEUM_ADS_TIME); } set { SetString(KEY_COLOSSEUM_ADS_TIME, value); } }
	public static string MinigameDateTime { get { return GetString(KEY_MINIGAME_DATE); } set { SetString(KEY_MINIGAME_DATE, value); } }
	public static string NoAdsDateTime { get { return GetString(KEY_NO_ADS_DATE); } set { SetString(KEY_NO_ADS_DATE, value); } }
	/// <summary>
	/// Flags are stored as ints, 1 for true and 0 for false, and any non-zero value reads as true.
	/// </summary>
	public static bool IsNoAds { get { return GetInt(KEY_NO_ADS, 0) != 0; } set { SetInt(KEY_NO_ADS, value ? 1 : 0); } }
	public static bool IsQuestRetryAds { get { return GetInt(KEY_QUEST_RETRY_ADS, 0) != 0; } set { SetInt(KEY_QUEST_RETRY_ADS, value ? 1 : 0); } }

	/// <summary>
	/// True once an item string has been stored, e.g. by Save() while an ItemManager exists.
	/// </summary>
	public static bool IsItemData { get { return !string.IsNullOrEmpty(ItemDataString); } }
	public static string ItemDataString { get { return GetString(KEY_ITEM_DATA); } set { SetString(KEY_ITEM_DATA, value); } }

	public static int NicknameId { get { return GetInt(KEY_NICKNAME_ID, 0); } set { SetInt(KEY_NICKNAME_ID, value); } }
	// ニックネーム画面を最後に見た時の獲得数
	public static int NicknameCnt { get { return GetInt(KEY_NICKNAME_CNT, 0); } set { SetInt(KEY_NICKNAME_CNT, value); } }
	public static string UserName { get { return GetString(KEY_USER_NAME); } set { SetString(KEY_USER_NAME, value); } }
	public static int TeamCode { get { return GetInt(KEY_TEAM_CODE, 0); } set { SetInt(KEY_TEAM_CODE, value); } }
	#endregion

	// ホームの準備ができたら true: 中断時に自動セーブする
	public static bool IsAutoSave;

	// 起動中だけの通知数 (ログイン時にサーバから受け取る)
	public static int temp_cheer_cnt;
	public static int temp_greeting_cnt;
	public static int temp_togerther_cnt;
	public static int temp_present_notify_cnt;
	public static List<string> temp_list_cheer_name = new List<string>();

	private static MissionSave mission_data;
	private static PresentSave present_receive;

	/// <summary>
	/// Created on first access, which loads the mission lists from PlayerPrefs; Awake clears it so
	/// the next access loads them again.
	/// </summary>
	public static MissionSave MissionData
	{
		get
		{
			if (mission_data == null) mission_data = new MissionSave();
			return mission_data;
		}
	}

	/// <summary>
	/// Loaded lazily in the same way as MissionData, for the list of received present times.
	/// </summary>
	public static PresentSave PresentReceive
	{
		get
		{
			if (present_receive == null) present_receive = new PresentSave();
			return present_receive;
		}
	}

	void Awake()
	{
		base.Awake();
		// 読み直し (シーンの作り直し)
		mission_data = null;
		present_receive = null;
		AchievementManager.Load();
	}

	void OnApplicationPause(bool _pause)
	{
		// Only the pause event saves, not the resume that follows it.
		if (_pause && IsAutoSave) Save();
	}

	void OnApplicationQuit()
	{
		if (IsAutoSave) Save();
	}

	/// <summary>
	/// 所持アイテムとプレイヤーを書いて保存する
	/// </summary>
	public void Save()
	{
		// Without an ItemManager the stored item string stays as it was; player data and the flush
		// still run.
		if (Singleton<ItemManager>.Instance != null)
		{
			ItemDataString = ItemManager.DataString;
		}
		PlayerManager.SaveData();
		PlayerPrefs.Save();
	}

	#region チュートリアル
	// 0..9 の進み具合 (0 = 未実施)
	public int GetTutorialData(int _idx)
	{
		return GetInt(KEY_TUTORIAL + _idx, 0);
	}

	public void SetTutorialData(int _idx, int _val)
	{
		SetInt(KEY_TUTORIAL + _idx, _val);
	}
	#endregion

	#region クエスト
	// シートのクリア済みエリア数 (= 次に挑むエリア)
	public int GetCurrentAreaIdx(string _sheet)
	{
		return GetInt(KEY_QUEST + _sheet, 0);
	}

	// エリアのクリアを記録し、初めてのクリアなら true
	public bool SetQuestData(string _sheet, int _area)
	{
		// Progress stores the cleared area plus one. With progress 3, clearing area 2 returns
		// false and changes nothing, clearing area 3 stores 4 and returns true, and clearing area
		// 5 jumps straight to 6.
		if (_area + 1 <= GetCurrentAreaIdx(_sheet)) return false;
		SetInt(KEY_QUEST + _sheet, _area + 1);
		return true;
	}

	// 解放済みの通常ダンジョン数 (全エリアをクリアしたシート数 + 1)
	// false: 先頭から続けてクリアしたシートまで、true: 順番に関係なく数える
	public int GetCurrentDungeonIdx(bool _is_total = false)
	{
		ExcelData_DungeonArea data = DatabaseManager.DungeonArea;
		int cnt = 0;
		// Sheets are counted in table order. Say sheets 0, 1 and 3 are fully cleared and 2 is not:
		// the default stops at sheet 2 and returns 3, while _is_total also counts sheet 3 and
		// returns 4.
		for (int i = 0; i < data.SheetCnt; i++)
		{
			ExcelData_DungeonArea.DungeonAreaList list = data.cell_list[i];
			if (GetCurrentAreaIdx(list.list_name) >= list.list_dungeon_area_data.Count)
			{
				cnt++;
			}
			else if (!_is_total)
			{
				break;
			}
		}
		return cnt + 1;
	}

	public void ResetQuestData()
	{
		// Covers both normal and event sheets, removing the progress and the entry date of each.
		foreach (string name in QuestSheetNames())
		{
			PlayerPrefs.DeleteKey(KEY_QUEST + name);
			PlayerPrefs.DeleteKey(KEY_DATE_QUEST + name);
		}
	}

	// 日付制限クエスト: その日まだ入っていなければ true
	public bool IsDateQuest(string _sheet, string _date)
	{
		// A sheet never entered has an empty string stored, so any non-empty date gives true.
		return GetString(KEY_DATE_QUEST + _sheet) != _date;
	}

	public void UpdateDateQuest(string _sheet, string _date)
	{
		SetString(KEY_DATE_QUEST + _sheet, _date);
	}

	private static List<string> QuestSheetNames()
	{
		List<string> names = new List<string>();
		// Normal sheets come first, then event sheets; the names are used to build the per-sheet
		// keys.
		foreach (ExcelData_DungeonArea data in new[] { DatabaseManager.DungeonArea, DatabaseManager.DungeonAreaEvent })
		{
			for (int i = 0; i < data.SheetCnt; i++)
			{
				names.Add(data.cell_list[i].list_name);
			}
		}
		return names;
	}
	#endregion

	/// <summary>
	/// 日付が変わっていれば毎日の分を戻す
	/// </summary>
	public void CheckLoginDateTime(DateTime _now)
	{
		string today = _now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
		// The date is stored before the resets, so a second call on the same day returns here and
		// the reset runs once per calendar day.
		if (GetString(KEY_LOGIN_DATE) == today) return;
		SetString(KEY_LOGIN_DATE, today);

		AchievementManager.ResetDaily();
		AchievementManager.AddAchievementData(AchievementManager.Type.PlayDates, 1);
		MissionData.ResetDaily();
		ColosseumStamina = COLOSSEUM_STAMINA_DAY;
		// Flushes the reset and the new date together.
		Save();
	}

	/// <summary>
	/// 引き継ぎ用: 保存している値をすべて 1 行 1 つ (キー, 型, 値) で返す
	/// </summary>
	public string GetOutputString()
	{
		// Runs Save() first so that the item string and player data read below are current.
		Save();
		List<string> keys = new List<string>
		{
			KEY_ORB, KEY_GOLD, KEY_FP, KEY_STAMINA, KEY_EQUIP_SLOT_MAX, KEY_CONSUME_SLOT_MAX,
			KEY_COLOSSEUM_STAMINA, KEY_COLOSSEUM_WIN, KEY_COLOSSEUM_LOSE, KEY_LOCAL_WIN, KEY_LOCAL_LOSE,
			KEY_NO_ADS, KEY_QUEST_RETRY_ADS, KEY_NICKNAME_ID, KEY_NICKNAME_CNT, KEY_TEAM_CODE, KEY_MISSION_DAILY_ALL,
		};
		keys.AddRange(PlayerManager.SaveIntKeys);
		for (int i = 0; i < TUTORIAL_NUM; i++) keys.Add(KEY_TUTORIAL + i);
		foreach (string name in QuestSheetNames()) keys.Add(KEY_QUEST + name);
		List<string> str_keys = new List<string>
		{
			KEY_COLOSSEUM_DATA, KEY_COLOSSEUM_ADS_TIME, KEY_MINIGAME_DATE, KEY_NO_ADS_DATE, KEY_ITEM_DATA,
			KEY_USER_NAME, KEY_LOGIN_DATE, KEY_MISSION_NORMAL, KEY_MISSION_DAILY_CLEAR, KEY_MISSION_DAILY, KEY_PRESENT,
		};
		foreach (string name in QuestSheetNames()) str_keys.Add(KEY_DATE_QUEST + name);
		str_keys.AddRange(PlayerManager.SaveKeys);
		str_keys.AddRange(AchievementManager.SaveKeys);

		// Each line is the key, a tab, i or s, a tab and the value. Keys never written are left
		// out, so an import leaves those keys as they were.
		StringBuilder sb = new StringBuilder();
		foreach (string key in keys)
		{
			if (PlayerPrefs.HasKey(key)) sb.Append(key).Append("\ti\t").Append(PlayerPrefs.GetInt(key)).Append('\n');
		}
		// Backslashes are doubled before line breaks become a backslash and n; in the other order,
		// the backslash added for a line break would be doubled as well. A value a, line break, b
		// is written as a, backslash, n, b.
		foreach (string key in str_keys)
		{
			// 値の改行はエスケープ
			if (PlayerPrefs.HasKey(key)) sb.Append(key).Append("\ts\t").Append(PlayerPrefs.GetString(key).Replace("\\", "\\\\").Replace("\n", "\\n")).Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>
	/// 引き継ぎ用: GetOutputString の文字列から値を読んで保存する (読み直しはタイトルから)
	/// </summary>
	public void SetInputString(string _str)
	{
		// Blank lines are skipped. Splitting into at most three parts keeps any tabs inside a
		// value.
		foreach (string line in _str.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
		{
			// A line with fewer than two tabs puts s[1] or s[2] out of range and throws; the lines
			// before it are already set but not flushed.
			string[] s = line.Split(new[] { '\t' }, 3);
			// Int values parse with the invariant culture, and any type other than i is read as a
			// string. The regex turns a backslash and n into a line break and a backslash before
			// any other character into that character, which undoes the escaping in
			// GetOutputString.
			if (s[1] == "i") SetInt(s[0], int.Parse(s[2], CultureInfo.InvariantCulture));
			else SetString(s[0], Regex.Replace(s[2], @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value));
		}
		PlayerPrefs.Save();
	}

	#region PlayerPrefs
	private static int GetInt(string _key, int _def)
	{
		return PlayerPrefs.GetInt(_key, _def);
	}

	private static void SetInt(string _key, int _val)
	{
		PlayerPrefs.SetInt(_key, _val);
	}

	private static string GetString(string _key)
	{
		return PlayerPrefs.GetString(_key, string.Empty);
	}

	private static void SetString(string _key, string _val)
	{
		// Null is stored as an empty string, which GetString also returns for a missing key.
		PlayerPrefs.SetString(_key, _val ?? string.Empty);
	}

	// int の並びを "1,2,3" で保存
	private static List<int> LoadIntList(string _key)
	{
		List<int> list = new List<int>();
		// An empty or missing value gives an empty list; an entry that isn't an integer makes
		// int.Parse throw.
		foreach (string s in GetString(_key).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			list.Add(int.Parse(s, CultureInfo.InvariantCulture));
		}
		return list;
	}

	private static void SaveIntList(string _key, List<int> _list)
	{
		// An empty list is stored as an empty string, which LoadIntList reads back as an empty
		// list.
		SetString(_key, string.Join(",", _list));
	}
	#endregion

	/// <summary>
	/// ミッションのクリア状況
	/// </summary>
	public class MissionSave
	{
		/// <summary>
		/// The cleared normal and daily mission ids are loaded in the constructor and rewritten to
		/// their keys on every change.
		/// </summary>
		private List<int> list_normal_clear;
		private List<int> list_daily_clear;
		public List<int> list_daily_mission;		// 今日のデイリーミッション ID

		public MissionSave()
		{
			list_normal_clear = LoadIntList(KEY_MISSION_NORMAL);
			list_daily_clear = LoadIntList(KEY_MISSION_DAILY_CLEAR);
			list_daily_mission = LoadIntList(KEY_MISSION_DAILY);
		}

		public bool IsNormalMissionClear(int _id) { return list_normal_clear.Contains(_id); }
		public bool IsDailyMissionClear(int _id) { return list_daily_clear.Contains(_id); }

		public void AddNormalMission(int _id)
		{
			// Duplicates are ignored, so each id is stored once.
			if (list_normal_clear.Contains(_id)) return;
			list_normal_clear.Add(_id);
			SaveIntList(KEY_MISSION_NORMAL, list_normal_clear);
		}

		public void SubNormalMission(int _id)
		{
			list_normal_clear.Remove(_id);
			SaveIntList(KEY_MISSION_NORMAL, list_normal_clear);
		}

		public void AddDailyMission(int _id)
		{
			if (list_daily_clear.Contains(_id)) return;
			list_daily_clear.Add(_id);
			SaveIntList(KEY_MISSION_DAILY_CLEAR, list_daily_clear);

			// その日のデイリーを全部クリアしたら1回だけ数える
			if (GetInt(KEY_MISSION_DAILY_ALL, 0) == 0 && list_daily_mission.TrueForAll(list_daily_clear.Contains))
			{
				// TrueForAll is true for an empty list, so if ResetDaily chose no missions, the
				// first daily clear already sets the flag and counts.
				SetInt(KEY_MISSION_DAILY_ALL, 1);
				AchievementManager.AddAchievementData(AchievementManager.Type.DailyClear, 1);
			}
		}

		public void SubDailyMission(int _id)
		{
			list_daily_clear.Remove(_id);
			SaveIntList(KEY_MISSION_DAILY_CLEAR, list_daily_clear);
		}

		internal int NormalClearCnt { get { return list_normal_clear.Count; } }

		// 日替わり: デイリーシートから 1 つずつ選び直す
		public void ResetDaily()
		{
			// Clears both lists, then takes one random mission from each daily sheet that exists
			// in the table and has entries, so a day has zero to two missions; the all-cleared
			// flag goes back to 0.
			list_daily_clear.Clear();
			list_daily_mission.Clear();
			ExcelData_Mission data = DatabaseManager.Misson;
			foreach (ExcelData_Mission.SheetDefine sheet in new[] { ExcelData_Mission.SheetDefine.Daily_Orb, ExcelData_Mission.SheetDefine.Daily_Etc })
			{
				if ((int)sheet < data.cell_list.Count && data.cell_list[(int)sheet].list_mission_data.Count > 0)
				{
					list_daily_mission.Add(data.GetRandomData(sheet).id);
				}
			}
			SaveIntList(KEY_MISSION_DAILY_CLEAR, list_daily_clear);
			SaveIntList(KEY_MISSION_DAILY, list_daily_mission);
			SetInt(KEY_MISSION_DAILY_ALL, 0);
		}
	}

	/// <summary>
	/// 受け取ったプレゼントの日時
	/// </summary>
	public class PresentSave
	{
		private List<string> list_date;

		public PresentSave()
		{
			// Received times are kept as one newline-separated string, and an empty key gives an
			// empty list.
			list_date = new List<string>(GetString(KEY_PRESENT).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
		}

		public void Add(string _date)
		{
			// Each time is stored once, so receiving the same present again changes nothing.
			if (list_date.Contains(_date)) return;
			list_date.Add(_date);
			SetString(KEY_PRESENT, string.Join("\n", list_date));
		}

		public bool IsCheckReceived(string _date)
		{
			return list_date.Contains(_date);
		}
	}
}
