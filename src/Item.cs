/*
 * Save data for owned items: a list of _Data entries, each pointing to a table item by id and
 * carrying its own level, experience, enchant and flags. _Data derives stats from the table row
 * and its level, and does the enhancement arithmetic. Reaching the next level costs level × 100
 * experience. Items used as material give experience based on their rarity and level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所持アイテム一覧 (セーブデータ)
/// </summary>
[Serializable]
public class Item
{
	// GetLevelCalcValue で取る能力 (Layout_Select のラベル順)
	public enum CalcState
	{
		ATK,
		DEF,
		MAT,
		MDF,
		SPD,
	}

	public List<_Data> list = new List<_Data>();

	// 選択状態は保存しない
	public void ResetSelect()
	{
		foreach (_Data data in list)
		{
			data.is_select = false;
		}
	}

	/// <summary>
	/// 所持アイテム1個
	/// </summary>
	[Serializable]
	public class _Data
	{
		private const int EXP_UNIT = 100;					// 次のレベルまでの経験値 = レベル × 100
		private static readonly int[] MATERIAL_EXP = { 100, 300, 1000, 3000 };	// 素材にした時の経験値 (レアリティ順)
		private const float MATERIAL_ELEMENT_MAG = 1.5f;	// 同じ属性の素材

		public string guid = string.Empty;
		public int item_id;
		public int entry_idx;
		public int level = 1;
		public int exp;										// 今のレベルで溜めた経験値
		public int enchant_id = -1;							// 付けたモンスタースフィアのアイテムID (-1 = なし)
		public bool is_protect;								// お気に入り (売却・素材にしない)
		public bool is_select;								// 一覧での選択 (保存しない)
		public PlayerManager.EquipType equip_type = PlayerManager.EquipType.None;

		public ExcelData_Item.ItemData ItemData
		{
			// Looked up from the item table on every access, so it is null when item_id is not in
			// the table; the methods below fall back to defaults in that case.
			get { return DatabaseManager.Item.GetItemDataAtId(item_id); }
		}

		public bool IsMaxLevel
		{
			get { return level >= GetLevelCap(); }
		}

		// レアリティごとのレベル上限
		public int GetLevelCap()
		{
			ExcelData_Item.ItemData data = ItemData;
			// An item missing from the table gets the same cap as a common one.
			if (data == null) return 30;
			switch (data.rarity)
			{
				case ExcelData_Item.Rarity.RARE:		return 50;
				case ExcelData_Item.Rarity.HIGH_RARE:	return 80;
				case ExcelData_Item.Rarity.SUPER_RARE:	return 100;
				default:								return 30;
			}
		}

		// レベル込みの能力値 = 基本値 + 成長度 × (レベル - 1)
		public int GetLevelCalcValue(CalcState _state)
		{
			ExcelData_Item.ItemData data = ItemData;
			if (data == null) return 0;
			// Level 1 gives the base value; e.g. atk 20 with growth 3 at level 10 gives 20 + 3 × 9
			// = 47.
			int lv = level - 1;
			switch (_state)
			{
				case CalcState.ATK: return data.atk + data.growth_atk * lv;
				case CalcState.DEF: return data.def + data.growth_def * lv;
				case CalcState.MAT: return data.mat + data.growth_mat * lv;
				case CalcState.MDF: return data.mdf + data.growth_mdf * lv;
				case CalcState.SPD: return data.spd + data.growth_spd * lv;
			}
			return 0;
		}

		// 経験値を足してレベルアップした回数を返す (上限で止まる)
		public int AddExp(int _add)
		{
			int cap = GetLevelCap();
			int up = 0;
			exp += _add;
			// Example: level 1 with 50 exp plus 300 makes 350. Paying 100 reaches level 2, then
			// paying 200 reaches level 3. The remaining 50 is short of 300, so the method returns
			// 2.
			while (level < cap && exp >= NextExp(level))
			{
				exp -= NextExp(level);
				level++;
				up++;
			}
			// At the cap any surplus is dropped, so capped items always store zero exp.
			if (level >= cap) exp = 0;
			return up;
		}

		// 素材にした時に強化対象へ入る経験値: レアリティ × レベル、同じ属性なら 1.5 倍
		public int GetMaterialExp(ExcelData_Item.Element _base_element)
		{
			ExcelData_Item.ItemData data = ItemData;
			if (data == null) return 0;
			// Rarity indexes the table, clamped to its ends. For example, index 1 (300) at level 5
			// gives 1500, or 2250 when the element is not NORMAL and matches.
			int val = MATERIAL_EXP[Mathf.Clamp((int)data.rarity, 0, MATERIAL_EXP.Length - 1)] * level;
			if (data.element != ExcelData_Item.Element.NORMAL && data.element == _base_element)
			{
				val = (int)(val * MATERIAL_ELEMENT_MAG);
			}
			return val;
		}

		// 今のレベルの経験値ゲージ (0..1)
		public float CalcCurrentExpRate()
		{
			if (IsMaxLevel) return 1f;
			// For example, level 3 with 150 exp gives 150 / 300 = 0.5.
			return (float)exp / NextExp(level);
		}

		// 経験値を足した後のゲージ (レベルが上がるなら 1)
		public float CalcAddExpRate(int _add)
		{
			if (IsMaxLevel) return 1f;
			return Mathf.Min(1f, (float)(exp + _add) / NextExp(level));
		}

		// 経験値を足した後のレベル
		public int GetAddExpPrev(int _add)
		{
			int cap = GetLevelCap();
			int lv = level;
			int rest = exp + _add;
			// Runs the same loop as AddExp on local copies, so it previews the resulting level
			// without changing the item.
			while (lv < cap && rest >= NextExp(lv))
			{
				rest -= NextExp(lv);
				lv++;
			}
			return lv;
		}

		// 次のレベルまでの残り経験値
		public int GetNextRemainingExp()
		{
			if (IsMaxLevel) return 0;
			return NextExp(level) - exp;
		}

		private static int NextExp(int _level)
		{
			return _level * EXP_UNIT;
		}
	}
}
