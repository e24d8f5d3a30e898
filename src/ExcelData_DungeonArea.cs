//データクラス
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds quest area rows grouped into named sheets, each a DungeonAreaList. Lookup by id scans
/// every sheet in order and returns the first match or null. Lookup by index reads a single sheet.
/// Lookup by name compares sheet names through SystemCalc.CheckMatch. IsTowerDataAtName classifies
/// a sheet only by the model_type of its first row. Each DungeonAreaData describes one area,
/// including its schedule fields and the list of enemy ids and levels.
/// </summary>
[System.Serializable]
public class ExcelData_DungeonArea {
	public List<DungeonAreaList> cell_list;

	/// <summary>
	/// Has 17 entries, the same count as the members of Type. Read by position, BOSS (position 4)
	/// lines up with 5 and the six FIX_WEPON values line up with 3.
	/// </summary>
	public static int[] TypeToDifficulty = new int[]{
		0,1,1,1,
		5,1,1,1,
		1,1,3,3,
		3,3,3,3,
		1
	};
	
	#region Enum
	public enum RowDefine {
		ID,
		NAME,
		MODEL_TYPE,
		STAMINA,
		FLOOR,
		ENEMY_NUM,
		ENTRY_LIMIT,
		WEEKDAY,
		SPAN_TIME,
		START_TIME,
		LIMIT_TIME,
		TYPE,
		ENEMY_LIST	// 以降、多数保持
	}
	#endregion
	#region set,get
	public ExcelData_DungeonArea() {
		cell_list = new List<DungeonAreaList>();
	}

	public int SheetCnt {
		get{ return cell_list.Count; }
	}
	#endregion

	#region Function
	/// <summary>追加する</summary>
	public void AddCell( string _list_name, List<DungeonAreaData> _list_dungeon_area_data ) {
		cell_list.Add( new DungeonAreaList( _list_name, _list_dungeon_area_data ) ); 
	}
	
	/// <summary>指定リストを返す</summary>
	public DungeonAreaList GetList( int _sheet_idx ) {
		// An out-of-range _sheet_idx throws ArgumentOutOfRangeException from the List indexer.
		return cell_list[_sheet_idx]; 
	}

	/// <summary>指定IDのクエストデータを返す</summary>
	public DungeonAreaData GetItemDataAtId( int _item_id ) {
		// If an id appears more than once, the first sheet and then the first row in order wins.
		for( int i=0; i<cell_list.Count; i++ ) {
			DungeonAreaList list = cell_list[i];
			for( int j=0; j<list.list_dungeon_area_data.Count; j++ ) {
				if( list.list_dungeon_area_data[j].id == _item_id ) {
					return list.list_dungeon_area_data[j];
				}
			}
		}
		return null;
	}
	
	/// <summary>指定IDのクエストデータを返す</summary>
	public DungeonAreaData GetItemDataAtIdx( int _sheet_idx, int _idx ) {
		// The loop returns the row at _idx when 0 <= _idx < Count, and returns null otherwise. A
		// bad _sheet_idx still throws before the loop starts.
		DungeonAreaList list = cell_list[_sheet_idx];
		for( int j=0; j<list.list_dungeon_area_data.Count; j++ ) {
			if( j == _idx ) {
				return list.list_dungeon_area_data[j];
			}
		}
		return null;
	}
	
	/// <summary>指定名称のシートリストを返す</summary>
	public DungeonAreaList GetListAtName( string _name ) {
		// Returns the first sheet, in insertion order, that CheckMatch accepts, or null.
		for( int i=0; i<cell_list.Count; i++ ) {
			if( SystemCalc.CheckMatch(_name, cell_list[i].list_name) ) {
				return cell_list[i];
			}
		}
		return null;
	}
	
	/// <summary>指定シート内にあるエリア数を返す</summary>
	public int GetItemCntInSheet( int _sheet_idx ) { return cell_list[_sheet_idx].list_dungeon_area_data.Count; }

	/// <summary>
	/// Only element 0 of each sheet is examined, so an empty sheet makes the indexer throw. Returns
	/// true only for a sheet that both starts with a TOWER row and has a matching name.
	/// </summary>
	public bool IsTowerDataAtName( string _name ) {
		for( int i=0; i<cell_list.Count; i++ ) {
			DungeonAreaList list = cell_list[i];
			if( list.list_dungeon_area_data[0].model_type == ModelType.TOWER ) {
				if( SystemCalc.CheckMatch(cell_list[i].list_name, _name) ) {
					return true;
				}
			}
		}
		return false;
	}

	#endregion
	#region class
	[Serializable]
	public class DungeonAreaList {
		public string list_name;									//グループ名・タブ名（基本的にはグループ名・タブ名と同じく）
		public List<DungeonAreaData> list_dungeon_area_data;		//クエスト情報一覧リスト

		public DungeonAreaList( string _list_name, List<DungeonAreaData> _data ) {
			list_name = _list_name;
			list_dungeon_area_data = _data;
		}
	}
	
	public enum ModelType {
		CAVE,
		FOREST,
		TEMPLE,
		DESERT,
		REMAINS,
		TOWER,
		RIVER
	}
	
	public enum Type {
		NORMAL,			// 通常（固定エリア）
		LIMIT_TIME,		// 期限付き
		WEEK_ORE,			// 曜日エリア（鉱石）
		WEEK_GOLD,			// 曜日エリア（ゴールド）
		BOSS,				// ボス
		SEARCH,				// 探索エリア
		MUNI_VILLAGE,		// ムニエリア
		EXPERIENCE,			// 経験者のみ
		ORE,					// 鉱石のみ
		REINBOW_ORE,			// 虹色鉱石のみ
		FIX_WEPON_SWORD , 		// 固定武器エリア剣
		FIX_WEPON_LARGESWORD , 	// 固定武器エリア大剣
		FIX_WEPON_DAGGER , 		// 固定武器エリア短剣
		FIX_WEPON_SPEAR , 		// 固定武器エリア槍
		FIX_WEPON_AX ,			// 固定武器エリア斧
		FIX_WEPON_MAGIC ,		// 固定武器エリア魔導書
		TUTORIAL,			// チュートリアル
	}
	
	[Serializable]
	public struct EnemyData {
		public int id;			// 敵id
		public int lv;			// レベル
	}
	
	[Serializable]
	public class DungeonAreaData {
		//　入力データ
		public int id;					//クエストid
		public string name;				//クエスト名クエスト選択画面と出撃画面共通)
		public ModelType model_type;			//3Dモデル指定用
		public bool is_guerrilla;				//ゲリラフラグ
		public bool is_any_week;			//毎週出るかどうか
		public int stamina;					//一の位がスタミナ(曜日クエストのみ使用)、十の位がフレンド加入上限(base 5)
		public int floor;					//クエスト難易度(階層)
		public int enemy_num;				//出現する可能性のある敵の数
		public int entry_limit;				//入場可能回数
		public TimeSpan[] start_span_time;		//曜日クエストの開始
		public TimeSpan[] end_span_time;		//曜日クエストの終了
		public TimeSpan[] span_time;		//曜日クエストの開始開催時間
		public DateTime start_time;			//開始時間
		public DateTime limit_time;			//締切時間
		public Type type;			//曜日クエストのフラグ
		public DayOfWeek week;				//いつに登場するか
		public ExcelData_Item.Type fix_category;
		public List<EnemyData> list_enemy;		//登場する敵リスト( id と レベル )

		/// <summary>
		/// Only list_enemy is created here. The TimeSpan arrays start as null until they are
		/// assigned.
		/// </summary>
		public DungeonAreaData() {
			list_enemy = new List<EnemyData>();
		}

		/// <summary>
		/// _cnt indexes list_enemy directly and throws if it is out of range.
		/// </summary>
		public EnemyData GetDungeonEnemy(int _cnt){
			return list_enemy[_cnt];
		}
	}
	#endregion
}
