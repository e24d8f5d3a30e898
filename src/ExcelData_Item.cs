//データクラス
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds item rows grouped into named sheets, each an ItemList. Lookups by id and the existence
/// check scan every sheet. Lookups by index, by rarity and by type read a single sheet chosen by
/// index, and an out-of-range sheet index throws. The rarity lookup leaves out rows whose sprite
/// CheckMatch matches against "_dummy". IsEquipCategory is static and only classifies a category
/// value. Each ItemData allocates a skill id array of length SKILL_ID_NUM.
/// </summary>
[System.Serializable]
public class ExcelData_Item {
	/// <summary>
	/// Sets the length of array_skill_id, which matches the three RowDefine columns SKILL_ID_1 to
	/// SKILL_ID_3.
	/// </summary>
	public const int SKILL_ID_NUM = 3;
	public List<ItemList> cell_list;
	
	#region Enum
	public enum RowDefine {
		ID,
		NAME,
		ATLAS,
		SPRITE,
		TEXTURE,
		CATEGORY,
		TYPE,
		RARITY,
		ELEMENT,
		ATK,
		DEF,
		MAT,
		MDF,
		SPD,
		GROWTH_ATK,
		GROWTH_DEF,
		GROWTH_MAT,
		GROWTH_MDF,
		GROWTH_SPD,
		RECOVERY_HP,
		RECOVERY_MP,
		EXPEND_HP,
		EXPEND_MP,
		PRICE_BUY,
		PRICE_SELL,
		CRITICAL,
		HIT,
		SPECIAL_TYPE,
		INFO_TEXT,
		ADD_TO_SHOP,
		BUY_TYPE,
		SKILL_NAME,
		ADD_SP,
		SKILL_ID_1,
		SKILL_ID_2,
		SKILL_ID_3,
		USE_HOME,
		USE_DUNGEON,
		GACHA_TYPE
	}
	#endregion
	#region set,get
	public ExcelData_Item() {
		cell_list = new List<ItemList>();
	}

	public int SheetCnt {
		get{ return cell_list.Count; }
	}
	#endregion
	
	#region Function
	
	/// <summary>追加する</summary>
	public void AddCell( string _list_name, List<ItemData> _list_item_data ) {
		cell_list.Add( new ItemList( _list_name, _list_item_data ) ); 
	}
	
	/// <summary>指定IDのアイテムデータを返す</summary>
	public ItemData GetItemDataAtId( int _item_id ) {
		// Sheets are searched in insertion order, so the first row with a duplicate id wins.
		// Returns null if no row matches.
		for( int i=0; i<cell_list.Count; i++ ) {
			ItemList list = cell_list[i];
			for( int j=0; j<list.list_item_data.Count; j++ ) {
				if( list.list_item_data[j].id == _item_id ) {
					return list.list_item_data[j];
				}
			}
		}
		return null;
	}
	
	/// <summary>指定インデックスのアイテムデータを返す</summary>
	public ItemData GetItemDataAtIdx( int _sheet_idx, int _idx ) {
		// The loop gives the same result as indexing directly when 0 <= _idx < Count, and returns
		// null for any other _idx.
		ItemList list = cell_list[_sheet_idx];
		for( int j=0; j<list.list_item_data.Count; j++ ) {
			if( j == _idx ) {
				return list.list_item_data[j];
			}
		}
		return null;
	}
	
	/// <summary>指定シート内にあるアイテム数を返す</summary>
	public int GetItemCntInSheet( int _sheet_idx ) {
		// An out-of-range _sheet_idx throws ArgumentOutOfRangeException.
		return cell_list[_sheet_idx].list_item_data.Count;
	}
	
	/// <summary>指定レアリティのアイテムデータ一覧を返す</summary>
	public List<ItemData> GetItemListAtRarity( int _sheet_idx, Rarity _rarity ) {
		// Builds a new list of rows in sheet order. If nothing matches, it returns an empty list
		// rather than null.
		ItemList list = cell_list[_sheet_idx];
		List<ItemData> list_ret = new List<ItemData>();

		for( int j=0; j<list.list_item_data.Count; j++ ) {
			// Rows that CheckMatch pairs with "_dummy" are skipped before the rarity test, so they
			// are never returned whatever their rarity.
			if( SystemCalc.CheckMatch(list.list_item_data[j].sprite, "_dummy") ) {
				continue;
			}

			if( list.list_item_data[j].rarity == _rarity ) {
				list_ret.Add( list.list_item_data[j] );
			}
		}
		return list_ret;
	}
	
	/// <summary>装備品のカテゴリーかどうかを返す</summary>
	public static bool IsEquipCategory( Category _category ) {
		// WEAPON, SHIELD, HELMET, GAUNTLET, ARMOR and SHOES return true. CONSUME and CARD return
		// false.
		if( _category == Category.WEAPON || _category == Category.SHIELD || _category == Category.HELMET || _category == Category.GAUNTLET || 
			_category == Category.ARMOR || _category == Category.SHOES ) {
			 return true;
		}
		return false;
	}

	/// <summary>指定種類のアイテムIDリストを返す</summary>
	public List<int> GetListIdAtType( int _sheet_idx, Type _type ) {
		// Collects the ids, not the rows, of items in one sheet whose type equals _type, keeping
		// sheet order. Duplicate ids are kept, and no match gives an empty list.
		List<int> list = new List<int>();

		ItemList list_item = cell_list[_sheet_idx];
		for( int j=0; j<list_item.list_item_data.Count; j++ ) {
			if( list_item.list_item_data[j].type == _type ) {
				list.Add( list_item.list_item_data[j].id );
			}
		}
		return list;
	}

	/// <summary>
	/// Stops at the first row with this id in any sheet. An empty cell_list returns false.
	/// </summary>
	public bool IsExistsAtId( int _id ) {
		foreach( ItemList list in cell_list ) {
			for( int i=0; i<list.list_item_data.Count; i++ ) {
				if( list.list_item_data[i].id == _id ) {
					return true;
				}
			}
		}

		return false;
	}
	#endregion
	#region class
	[Serializable]
	public class ItemList {
		public string list_name;									//グループ名・タブ名（基本的にはグループ名・タブ名と同じく）
		public List<ItemData> list_item_data;		//アイテム情報一覧リスト
		
		public ItemList( string _list_name, List<ItemData> _data ) {
			list_name = _list_name;
			list_item_data = _data;
		}
	}
	
	public enum Category {
		WEAPON,
		SHIELD,
		HELMET,
		ARMOR,
		GAUNTLET,
		SHOES,
		CONSUME,
		CARD		// カード（専用シート）
	}
	
	public enum Element {
		NORMAL,			// 無
		FIRE,			// 炎
		WATER,			// 水
		WIND,			// 風
		DARK,			// 闇
		LIGHT,			// 光
	}
	
	public enum Rarity {
		NORMAL,
		RARE,
		HIGH_RARE,
		SUPER_RARE
	}
	
	public enum Type {
		NORMAL,
		SWORD,		 
		LARGE_SWORD,
		SPEAR,		 
		AX,			
		DAGGER,
		BOW,		 
		MAGIC,
		RECOVERY_HP,
		RECOVERY_MP,
		RECOVERY_AILMENT,
		ADD_AILMENT,
		STR_MATERIAL,
		MONSTER,
		SPHERE_RELEASE,
	}
	
	public enum Special {
		NORMAL,
		DEAD_RECOVERY,	// 死亡復活
		STATUS_RESET,	// ステータスリセット
		INIT_EQUIP		// 初期装備品
	}
	
	public enum GachaType {
		DEFAULT,
		FP,
		EVENT_0
	}
	
	public enum BuyType {
		JEWEL,
		IAB_CURRENCY,
	}
	
	[Serializable]
	public class ItemData {
		public int id;				// アイテムid
		public string name;			// 仮用
		public string atlas;		// アトラス
		public string sprite;		// スプライト
		public string texture;		// 仮用
		public Category category;	// カテゴリー（武器・盾・兜・鎧・籠手・靴・消費アイテム）
		public Type type;			// 種類（各武器・回復・攻撃）
		public Rarity rarity;		// レアリティ（レアリティの星の本数）
		public int cost;			// コスト
		public Element element;		// 属性（無・火・水・風・光・闇）
		public int atk;				// ATK
		public int def;				// DEF
		public int mat;				// MAT
		public int mdf;				// MDF
		public int spd;				// SPD
		public int growth_atk;				// 成長度(ATK)
		public int growth_def;				// 成長度(DEF)
		public int growth_mat;				// 成長度(MAT)
		public int growth_mdf;				// 成長度(MDF)
		public int growth_spd;				// 成長度(SPD)
		public float recovery_hp;	// 回復する割合(後にイベントの人数を足すかも)
		public float recovery_mp;	// 回復する割合(後にイベントの人数を足すかも)
		public int expend_hp;		// HP消費量（ほとんどの場合０）
		public int expend_mp;		// MP消費量（メイジのデスペアに代入する用？）
		public int price_buy;		// 購入額
		public int price_sell;		// 売却額
		public int critical;
		public int hit;
		public Special special_type;// 特殊効果フラグ（放置状態からの復活(死亡時自動使用)等）
		public string info_text;	// 説明テキスト
		public int add_to_shop;		// ショップに並ぶ個数 0=並ばない
		public BuyType buy_type;
		public string skill_name;		// スキル名
		public float add_sp;
		/// <summary>
		/// Always has length SKILL_ID_NUM after construction. An index of 3 or more throws.
		/// </summary>
		public int[] array_skill_id;// スキルID
		public bool use_home;			// ホーム画面で使用してよいか
		public bool use_dungeon;		// ダンジョン内で使用してよいか
		public GachaType gacha_type;	// 累積排出対象
		
		public ItemData() {
			// Each element starts at 0 until the skill id columns are copied in.
			array_skill_id = new int[SKILL_ID_NUM];
		}
	}
	#endregion
}
