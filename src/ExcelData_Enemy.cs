//データクラス
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds enemy stat rows grouped into named sheets, each an EnemyList. Lookup by id returns the
/// first matching row across sheets or null, and lookup by index reads one sheet. DropData is the
/// struct that ExcelData_DropField.GetDropFieldId fills. EnemyData's constructor creates its drop
/// list and drop-field id list as empty lists, so neither is null after construction.
/// </summary>
[System.Serializable]
public class ExcelData_Enemy {
	public List<EnemyList> cell_list;

	public enum RowDefine {
		ID,
		NAME,
		TEXTURE,
		ELEMENT,
		HP,
		ATK,
		DEF,
		MAT,
		MDF,
		SPD,
		DEX,
		CRITICAL,
		EXP,
		JEWEL,
		DROP,
		DROP_FIELD,
		SP_1,
		SP_2,
		SP_3,
		ACTION_TYPE,
		UNIT_TYPE,
		SIZE,
		OFFSET_IMG,
		OFFSET_SHADOW_X,
		OFFSET_SHADOW_Y,
		SHADOW_SIZE,
		RACE
	}

	#region set,get

	public ExcelData_Enemy() {
		cell_list = new List<EnemyList>();
	}

	public int SheetCnt {
		get{ return cell_list.Count; }
	}
	#endregion
	
	#region Function
	
	/// <summary>追加する</summary>
	public void AddCell( string _list_name, List<EnemyData> _list_enemy_data ) {
		cell_list.Add( new EnemyList( _list_name, _list_enemy_data ) ); 
	}
	
	/// <summary>指定IDの敵データを返す</summary>
	public EnemyData GetEnemyDataAtId( int _id ) {
		// Sheets are searched in insertion order and rows in list order. The first row whose id
		// equals _id is returned, and null if none match.
		for( int i=0; i<cell_list.Count; i++ ) {
			EnemyList list = cell_list[i];
			for( int j=0; j<list.list_enemy_data.Count; j++ ) {
				if( list.list_enemy_data[j].id == _id ) {
					return list.list_enemy_data[j];
				}
			}
		}
		return null;
	}
	
	/// <summary>指定インデックスの敵データを返す</summary>
	public EnemyData GetEnemyDataAtIdx( int _sheet_idx, int _idx ) {
		// Returns the row at _idx when it is within range, and null otherwise. An out-of-range
		// _sheet_idx throws from the List indexer.
		EnemyList list = cell_list[_sheet_idx];
		for( int j=0; j<list.list_enemy_data.Count; j++ ) {
			if( j == _idx ) {
				return list.list_enemy_data[j];
			}
		}
		return null;
	}
	
	/// <summary>指定シート内にある敵数を返す</summary>
	public int GetEnemyCntInSheet( int _sheet_idx ) { return cell_list[_sheet_idx].list_enemy_data.Count; }

	#endregion
	#region class
	[Serializable]
	public class EnemyList {
		public string list_name;									//グループ名・タブ名（基本的にはグループ名・タブ名と同じく）
		public List<EnemyData> list_enemy_data;		//敵情報一覧リスト

		public EnemyList( string _list_name, List<EnemyData> _data ) {
			list_name = _list_name;
			list_enemy_data = _data;
		}
	}
	
	public enum UnitType {
		STAND,
		FLY
	}
	
	public enum Element {
		NORMAL,				// 無
		FIRE,				// 炎
		WATER,				// 水
		WIND,				// 風
		DARK,				// 闇
		LIGHT,				// 光
	}

	public enum Race {
		NONE,
		SPIRIT,				// 精霊
		DEVIL,				// 悪魔
		BIRD,				// 禽
		PERSON,				// 人
		BEAST,				// 獣
		MACHINE,			// 機械
		DRAGON,				// 竜
		FAIRY,				// 妖精
		UNDEAD,				// アンデッド
		AQUA,				// 水棲
		MAGICIAN,			// 術師
		PLANT,				// 植物
		INSECT,				// 昆虫
		ROCK,				// 岩
	}
	
	[Serializable]
	public struct DropData {
		public int item_id;
		public float rate_drop;
	}
	
	[Serializable]
	public class EnemyData {
		public int id;				// 敵id
		public string name;			// 仮用
		public string texture;			// 仮用
		public Element element;		// 属性（無・火・水・風・光・闇）
		public int hp;
		public int atk;
		public int def;
		public int mat;
		public int mdf;
		public int spd;
		public int dex;
		public int critical;
		public int exp;
		public int jewel;
		public List<DropData> list_drop;
		public List<int> list_dropfield_id;
		public Special sp_1;
		public Special sp_2;
		public Special sp_3;
		public ActionType act_type;
		public UnitType unit_type;
		public float size;
		public float offset_img;
		public float offset_shadow_x;
		public float offset_shadow_y;
		public float shadow_size;
		public Race race;
		
		/// <summary>
		/// Both lists start empty rather than null, so callers can add to them or iterate them
		/// without a null check.
		/// </summary>
		public EnemyData() {
			list_drop = new List<DropData>();
			list_dropfield_id = new List<int>();
		}
	}
	
	public enum ActionType {
		NORMAL,
		POISON_ATTACK,
		PARALYSIS,
		SLEEP,
		CONFUSION,
		BLIGHTNESS,
		/// <summary>
		/// No member takes the values 6 to 9. The members after this one continue from 10, so
		/// RUN_AWAY is 11 and SELF_RECOVERY is 17.
		/// </summary>
		ITEM_DROP = 10,
		RUN_AWAY,
		RECOVERY,
		TOW_ATTACK,
		CHAGE_POWER,
		SPECIAL_DOWN,
		TURN_WAIT,
		SELF_RECOVERY
	}
	
	public enum Special {
		NORMAL,
	}
	#endregion
} // ExcelData_Enemy
