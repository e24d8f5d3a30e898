/*
 * Holds navigator text rows grouped into named sheets. The scene and face lookups collect the ids
 * of every qualifying row, pick one at random, and resolve it back through GetNavigatorDataAtId.
 * That lookup returns the first row with the id, so a duplicate id always yields that first row.
 * GetNavigatorDataAtSceneIdx returns the first row of a scene whose id is above the given id, so
 * passing the last id read steps through a scene. This works only when ids rise in sheet order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ExcelData_Navigator {
	public List<NavigatorList> cell_list;

	#region Enum
	public enum RowDefine {
		ID,
		TEXT,
		FACE,
		SCENE,
		CHAR,
		TEAM_ID,
		IS_END,
		MASK_DISP,		// マスク表示（シェーダーが入るのがベスト）
		MASK_POS,		// マスク位置
		MASK_SIZE,		// マスクサイズ
		ARROW_DISP,		// 矢印表示
		ARROW_POS,		// 矢印位置
		ARROW_FLIP,		// 矢印反転
		EX_CALC			// 特殊な計算をしなければいけないもの
	}
	#endregion
	#region set,get
	public ExcelData_Navigator() {
		cell_list = new List<NavigatorList>();
	}
	#endregion

	#region Function
	/// <summary>追加する</summary>
	public void AddCell( string _list_name, List<NavigatorData> _list_data ) {
		cell_list.Add( new NavigatorList( _list_name, _list_data ) ); 
	}

	public NavigatorData GetNavigatorDataAtScene( SceneType _scene ) {
		List<int> list = new List<int>();
		NavigatorList nav_list = null;
		for( int i=0; i<cell_list.Count; i++ ) {
			nav_list = cell_list[i];
			for( int j=0; j<nav_list.list_data.Count; j++ ) {
				if( nav_list.list_data[j].scene == _scene ) {
					// A negative team_id accepts any team, and any other value must equal
					// PlayerManager.TeamCode. For example, with rows of team_id -1 and 2 and
					// TeamCode 2, both are candidates. With TeamCode 1, only the -1 row is a
					// candidate.
					if( nav_list.list_data[j].team_id < 0 || nav_list.list_data[j].team_id == PlayerManager.TeamCode ) {
						list.Add( nav_list.list_data[j].id );
					}
				}
			}
		}

		if( list.Count > 0 ) {
			// Each qualifying row is equally likely, and no match returns null.
			return GetNavigatorDataAtId( list[ UnityEngine.Random.Range( 0, list.Count ) ] );
		}
		return null;
	}

	public NavigatorData GetNavigatorDataAtFace( FaceType _face ) {
		List<int> list = new List<int>();
		NavigatorList nav_list = null;
		for( int i=0; i<cell_list.Count; i++ ) {
			nav_list = cell_list[i];
			for( int j=0; j<nav_list.list_data.Count; j++ ) {
				if( nav_list.list_data[j].face == _face ) {
					// Unlike the scene lookup, only rows with a negative team_id that are also
					// marked is_end qualify. The team code is not checked.
					if( nav_list.list_data[j].team_id < 0 && nav_list.list_data[j].is_end ) {
						list.Add( nav_list.list_data[j].id );
					}
				}
			}
		}

		if( list.Count > 0 ) {
			return GetNavigatorDataAtId( list[ UnityEngine.Random.Range( 0, list.Count ) ] );
		}
		return null;
	}

	/// <summary>
	/// The default _id of -1 matches the first row of the scene with an id of 0 or more. Returns
	/// null once no later id exists for the scene.
	/// </summary>
	public NavigatorData GetNavigatorDataAtSceneIdx( SceneType _scene, int _id = -1 ) {
		List<int> list = new List<int>();
		NavigatorList nav_list = null;
		for( int i=0; i<cell_list.Count; i++ ) {
			nav_list = cell_list[i];
			for( int j=0; j<nav_list.list_data.Count; j++ ) {
				if( nav_list.list_data[j].scene == _scene && nav_list.list_data[j].id > _id ) {
					return nav_list.list_data[j];
				}
			}
		}

		return null;
	}

	public NavigatorData GetNavigatorDataAtId( int _id ) {
		for( int i=0; i<cell_list.Count; i++ ) {
			NavigatorList list = cell_list[i];
			for( int j=0; j<list.list_data.Count; j++ ) {
				if( list.list_data[j].id == _id ) {
					return list.list_data[j];
				}
			}
		}
		return null;
	}
	#endregion
	#region class
	[Serializable]
	public class NavigatorList {
		public string list_name;									//グループ名・タブ名（基本的にはグループ名・タブ名と同じく）
		public List<NavigatorData> list_data;					//ナビ情報一覧リスト
		
		public NavigatorList( string _list_name, List<NavigatorData> _data ) {
			list_name = _list_name;
			list_data = _data;
		}
	}
	
	public enum FaceType {
		None = 0,
		Smile,
		Joy,
		Shy,
		Sorrow,
		Anger
	}
	
	public enum CharType {
		Navi = 0,
		Head
	}
	
	public enum SceneType {
		HomeCall = 0,
		LogIn,
		QuestAfter,
		QuestGameOver,
		ColosseumWin,
		ColosseumLose,
		TutorialIntro,
		TutorialBattle,
		TutorialDeathblow,
		TutorialHome,
		TutorialQuest,
		TutorialItem,
		TutorialShop,
		TutorialGacha,
		TutorialEtc,
		TutorialColosseum,
		TutorialBar,
		TutorialLegionBranch,
		/// <summary>
		/// Set outside the 0 to 17 range of the other members, so it never matches a tutorial step.
		/// </summary>
		Init = 99
	}
	
	// チュートリアル進行の保存枠（SceneType - 8）
	public enum TutorialType {
		/// <summary>
		/// TutorialGacha is 13, so GACHA is 13 - 8 = 5. TutorialDeathblow, at 8, would map to slot
		/// 0.
		/// </summary>
		GACHA = (int)SceneType.TutorialGacha - 8
	}
	
	public enum TutorialStepType {
		GENERAL,	// 未表示
		FIN			// 表示済み
	}
	
	public enum ExCalc {
		None = 0,
		SpGaugeMax,		// SPゲージ最大
		DeathblowButton // SPボタン
	}
	
	[Serializable]
	public class NavigatorData {
		public int id;
		public string text;
		public FaceType face;
		public SceneType scene;
		public CharType char_type;
		public int team_id;
		public bool is_end;		// 最後のテキストであるかどうかを判定する
		public bool is_mask;
		public float pos_mask_x;
		public float pos_mask_y;
		public float size_mask_x;
		public float size_mask_y;
		public bool is_arrow;
		public float pos_arrow_x;
		public float pos_arrow_y;
		public bool is_arrow_flip;
		public ExCalc ex_calc;
	}
	#endregion
}
