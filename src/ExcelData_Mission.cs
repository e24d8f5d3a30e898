/*
 * Holds mission rows grouped into sheets that are chosen by position with SheetDefine. AddCell
 * appends sheets in call order. GetRandomData casts its SheetDefine to an index, so the sheets
 * must be added in the order Normal, Daily_Orb, Daily_Etc (0, 1, 2). GetDataAtId ignores sheets
 * and returns the first row with the id, or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ExcelData_Mission {
	public List<MissionList> cell_list;

	#region Enum
	public enum RowDefine {
		ID,
		TITLE,
		ACHIEVE_TYPE,
		ACHIEVE_NUM,
		ITEM_ID,
		ITEM_NUM,		//エクセルの配置上ここに入る
		REQUIRED_ID		//達成条件
	}
	#endregion
	#region set,get
	public ExcelData_Mission() {
		cell_list = new List<MissionList>();
	}
	#endregion

	#region Function
	/// <summary>追加する</summary>
	public void AddCell( string _list_name, List<MissionData> _list_mission_data ) {
		cell_list.Add( new MissionList( _list_name, _list_mission_data ) ); 
	}

	public MissionData GetRandomData( SheetDefine _sheet ) {
		// For example, Daily_Etc becomes index 2, the third sheet added. Fewer sheets than that
		// makes the indexer throw.
		MissionList list = cell_list[ (int)_sheet ];
		// The integer overload of UnityEngine.Random.Range excludes its upper bound, so each row
		// from 0 to Count-1 is equally likely. For an empty sheet Range returns 0, and the indexer
		// then throws.
		return list.list_mission_data[ UnityEngine.Random.Range( 0, list.list_mission_data.Count ) ];
	}

	public MissionData GetDataAtId( int _id ) {
		MissionList list = null;
		// Searches sheets in insertion order and rows in list order. A duplicate id resolves to
		// its first occurrence.
		for( int i=0; i<cell_list.Count; i++ ) {
			list = cell_list[i];
			for( int j=0; j<list.list_mission_data.Count; j++ ) {
				if( list.list_mission_data[j].id == _id ) {
					return list.list_mission_data[j];
				}
			}
		}
		return null;
	}

	#endregion
	#region class
	[Serializable]
	public class MissionList {
		public string list_name;									//グループ名・タブ名（基本的にはグループ名・タブ名と同じく）
		public List<MissionData> list_mission_data;					//ミッション情報一覧リスト
		
		public MissionList( string _list_name, List<MissionData> _data ) {
			list_name = _list_name;
			list_mission_data = _data;
		}
	}
	
	public enum AchieveType {
		LOGIN,			// ログイン
		DAMAGE,			// ダメージ
		RETRY,			// リトライ
		LEVEL,			// レベル
		DUNGEON_CLEAR,	// ダンジョンクリア
		QUEST_CLEAR,	// クエストクリア
		ENEMY_DEFEAT,	// 敵撃破
		FRIEND_NUM,		// フレンド加入
		COLOSSEUM_TOTAL_NUM,	// コロシアム挑戦
		MONSTER_SHPERE_TOTAL_NUM,	// 秘球を開放する
		DAILY_CLEAR,	// 任務をすべて完了する
		NICKNAME_NUM,	// 他のプレーヤーを称賛する
		COLOSSEUM_WIN_NUM,		// コロシアムで勝利する
		MUNIMUNI_NUM,	// ムニエリアで遊ぶ
		BREAK_ORE,		// 鉱石を破壊する(破壊数 特定アイテム5種類)
		STRENGTH		// 装備品を強化する
	}
	
	[Serializable]
	public class MissionData {
		public int id;
		public string title;
		public AchieveType achieve_type;
		public int achieve_num;
		public int item_id;
		public int item_num;
		public int req_id;
	}
	
	public enum SheetDefine {
		Normal = 0,
		Daily_Orb = 1,
		Daily_Etc = 2
	}
	#endregion
}
