//データクラス
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Skill tables grouped by sheet. Ids follow SkillManager.Skill, whose family is id / 100; id 0 is
/// the empty skill that item slots without a skill point at.
/// </summary>
[System.Serializable]
public class ExcelData_Skill
{
	public List<SkillList> cell_list;

	#region Enum
	public enum RowDefine
	{
		ID,
		NAME,
		TEXT,
		RANGE,
		TIMING
	}
	#endregion

	public ExcelData_Skill()
	{
		cell_list = new List<SkillList>();
	}

	#region Function
	/// <summary>追加する</summary>
	public void AddCell(string _list_name, List<SkillData> _list_skill_data)
	{
		cell_list.Add(new SkillList(_list_name, _list_skill_data));
	}

	/// <summary>指定IDのスキルデータを返す（無ければ null）</summary>
	public SkillData GetDataAtId(int _id)
	{
		for (int i = 0; i < cell_list.Count; i++)
		{
			List<SkillData> list = cell_list[i].list_skill_data;
			for (int j = 0; j < list.Count; j++)
			{
				if (list[j].id == _id)
				{
					return list[j];
				}
			}
		}
		return null;
	}
	#endregion

	#region class
	[Serializable]
	public class SkillList
	{
		public string list_name;
		public List<SkillData> list_skill_data;		// スキル情報一覧リスト

		public SkillList(string _list_name, List<SkillData> _data)
		{
			list_name = _list_name;
			list_skill_data = _data;
		}
	}

	/// <summary>
	/// The equipment a skill works on. Every value but All equals the ExcelData_Item.Category of
	/// that equipment, since SkillManager compares the two as numbers.
	/// </summary>
	public enum SkillUseRange
	{
		Weapon		= (int)ExcelData_Item.Category.WEAPON,
		Shield		= (int)ExcelData_Item.Category.SHIELD,
		Helmet		= (int)ExcelData_Item.Category.HELMET,
		Armor		= (int)ExcelData_Item.Category.ARMOR,
		Gauntlet	= (int)ExcelData_Item.Category.GAUNTLET,
		Shoes		= (int)ExcelData_Item.Category.SHOES,
		All			= -1,		// 装備の種類を問わない
	}

	/// <summary>
	/// When SkillManager.SkillDisplay writes the skill's name to the log.
	/// </summary>
	public enum LogDisplayTiming
	{
		Attack,			// 攻撃時
		Damage,			// 被ダメージ時
		DefeatEnemy,	// 敵を倒した時
		EncountEnemy,	// 敵と遭遇した時
		DungeonEntry,	// ダンジョンに入った時
	}

	/// <summary>
	/// Enemy status a debuff lowers, in EnemyManager.debuff_cnt order.
	/// </summary>
	public enum TargetStatus
	{
		ATK,
		DEF,
		MAT,
		MDF,
		SPD
	}

	[Serializable]
	public class SkillData
	{
		public int id;
		public string name;
		public string text;					// 説明テキスト
		public SkillUseRange range;			// 発動する装備
		public LogDisplayTiming timing;		// ログ表示タイミング

		/// <summary>
		/// The "only on ..." caption shown before the text; empty for All.
		/// </summary>
		public string EquipLimitString
		{
			get
			{
				switch (range)
				{
				case SkillUseRange.Weapon:		return StringTable.ITEM_DETAIL_SKILL_WEAPON;
				case SkillUseRange.Shield:		return StringTable.ITEM_DETAIL_SKILL_SHIELD;
				case SkillUseRange.Helmet:		return StringTable.ITEM_DETAIL_SKILL_HELMET;
				case SkillUseRange.Armor:		return StringTable.ITEM_DETAIL_SKILL_ARMOR;
				case SkillUseRange.Gauntlet:	return StringTable.ITEM_DETAIL_SKILL_GAUNTLET;
				case SkillUseRange.Shoes:		return StringTable.ITEM_DETAIL_SKILL_SHOES;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// True when the skill would not work on equipment of this category.
		/// </summary>
		public bool IsSkillRangeOut(ExcelData_Item.Category _category)
		{
			return range != SkillUseRange.All && (int)range != (int)_category;
		}
	}
	#endregion
}
