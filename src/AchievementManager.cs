/*
 * Keeps thirteen counters twice, as a running total and as today's share, and stores both in
 * PlayerPrefs as comma-separated integers in Type order. AddAchievementData applies one change to
 * both sets and saves at once, ResetDaily zeroes only today's set, and the property getters load
 * both sets on first use. Nicknames are worked out separately from the normal-mission clear count
 * and cached in list_nickname, which Load empties so that the next check rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 実績 (ミッションと称号の条件): 累計と今日の分を数える
/// </summary>
public static class AchievementManager
{
	/// <summary>
	/// Each entry's position in this enum is its index in ToArray, FromArray and the stored string,
	/// so a new entry needs a matching field in all three places.
	/// </summary>
	public enum Type
	{
		PlayDates,		// ログイン日数
		MaximumDamage,	// 1ターンの最大ダメージ (最大値)
		Retry,
		QuestClear,
		EnemyDefeat,
		FriendNum,		// フレンド数 (最大値)
		ColosseumWin,
		ColosseumLose,
		MonsterSphere,
		DailyClear,		// デイリーミッションを全部クリアした日数
		Munimuni,
		BreakOre,
		Strength,
	}

	[Serializable]
	public class AchieveData
	{
		public int play_dates;
		public int maximum_damage;
		public int retry;
		public int quest_clear;
		public int enemy_defeat;
		public int friend_num;
		public int colosseum_win;
		public int colosseum_lose;
		public int monster_sphere;
		public int daily_clear;
		public int munimuni;
		public int break_ore;
		public int strength;

		// Type 順の値
		internal int[] ToArray()
		{
			return new[] { play_dates, maximum_damage, retry, quest_clear, enemy_defeat, friend_num, colosseum_win, colosseum_lose, monster_sphere, daily_clear, munimuni, break_ore, strength };
		}

		/// <summary>
		/// Parse passes only arrays whose length matches the enum count, so every index here
		/// exists.
		/// </summary>
		internal static AchieveData FromArray(int[] v)
		{
			return new AchieveData
			{
				play_dates = v[0], maximum_damage = v[1], retry = v[2], quest_clear = v[3], enemy_defeat = v[4], friend_num = v[5],
				colosseum_win = v[6], colosseum_lose = v[7], monster_sphere = v[8], daily_clear = v[9], munimuni = v[10], break_ore = v[11], strength = v[12],
			};
		}
	}

	private const string KEY_TOTAL = "DATA_ACHIEVE_TOTAL";
	private const string KEY_DAILY = "DATA_ACHIEVE_DAILY";
	internal static readonly string[] SaveKeys = { KEY_TOTAL, KEY_DAILY };

	private static AchieveData total_data;
	private static AchieveData daily_data;
	private static List<int> list_nickname = new List<int>();

	public static AchieveData TotalData { get { if (total_data == null) Load(); return total_data; } }
	public static AchieveData DailyData { get { if (daily_data == null) Load(); return daily_data; } }

	public static void AddAchievementData(Type _type, int _val)
	{
		// Loading here fills both sets, so daily_data is not null when Add reads it.
		if (total_data == null) Load();
		total_data = Add(total_data, _type, _val);
		daily_data = Add(daily_data, _type, _val);
		Save();
	}

	// 最大ダメージとフレンド数は大きい方を残し、他は足す
	private static AchieveData Add(AchieveData _data, Type _type, int _val)
	{
		int[] v = _data.ToArray();
		int i = (int)_type;
		// For example, a stored maximum damage of 500 with a new value of 300 keeps 500, while a
		// stored retry count of 2 plus 1 becomes 3.
		v[i] = (_type == Type.MaximumDamage || _type == Type.FriendNum) ? Math.Max(v[i], _val) : v[i] + _val;
		return AchieveData.FromArray(v);
	}

	/// <summary>
	/// 称号: 0 は最初から、n はノーマルミッションを n 個クリアで獲得
	/// </summary>
	public static void CalcNickname()
	{
		list_nickname.Clear();
		ExcelData_Nickname table = DatabaseManager.NickName;
		int clear = SaveDataManager.MissionData.NormalClearCnt;
		for (int i = 0; i < table.GetDataCnt(CsvTableData.DataSet.Master); i++)
		{
			int id = table.GetDataAtIdx(i).id;
			// For example, with three normal missions cleared, ids 0 to 3 are earned and any
			// higher id is left out.
			if (id <= clear) list_nickname.Add(id);
		}
	}

	public static int GetNicknameCnt()
	{
		CalcNickname();
		return list_nickname.Count;
	}

	public static bool IsNicknameAchieve(int _id)
	{
		// Rebuilds only when the cache is empty, so a new clear count shows up here only after
		// Load or GetNicknameCnt has recomputed the list.
		if (list_nickname.Count == 0) CalcNickname();
		return list_nickname.Contains(_id);
	}

	// 日付が変わった時
	internal static void ResetDaily()
	{
		// Load first so that Save has a total set to write next to the fresh daily set.
		if (total_data == null) Load();
		daily_data = new AchieveData();
		Save();
	}

	// SaveDataManager の起動時に読み直す
	internal static void Load()
	{
		total_data = Parse(PlayerPrefs.GetString(KEY_TOTAL, string.Empty));
		daily_data = Parse(PlayerPrefs.GetString(KEY_DAILY, string.Empty));
		list_nickname.Clear();
	}

	private static void Save()
	{
		PlayerPrefs.SetString(KEY_TOTAL, string.Join(",", total_data.ToArray()));
		PlayerPrefs.SetString(KEY_DAILY, string.Join(",", daily_data.ToArray()));
	}

	private static AchieveData Parse(string _str)
	{
		string[] s = _str.Split(',');
		// A string with a different number of fields, including a missing key, gives a new
		// all-zero set, while a non-numeric field makes int.Parse throw.
		if (s.Length != Enum.GetValues(typeof(Type)).Length) return new AchieveData();
		return AchieveData.FromArray(Array.ConvertAll(s, x => int.Parse(x, CultureInfo.InvariantCulture)));
	}
}
