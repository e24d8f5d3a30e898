/*
 * Creates the dungeon map and an empty item list when the singleton wakes. Routes the back button
 * first to the main-game UI, then to the weapon-set window, and only while the title is hidden and
 * the home root is MainGame.
 */
using CommonLib;
using UnityEngine;
using System.Collections.Generic;
using static ExcelData_DungeonArea;

/// <summary>
/// 初期化やリセット処理の定義
/// </summary>
public partial class MainGameManager : Singleton<MainGameManager>{
	/// <summary>
	/// 初期化時の処理
	/// </summary>
	private void Awake () {
		base.Awake();
		
		/// フィールドのセット 
		dungeon_map = new DungeonMap();

		/// メンバリスト初期化
		list_current_item = new List<int>();
	}




	/// <summary>
	/// 戻るボタンを押した時
	/// </summary>
	public override bool DoBack(){
		if( Scene_Title.Instance.gameObject.activeSelf==false && Scene_Home.Instance.CurrentRoot==Scene_Home.Root.MainGame){
			if( UiMainGame.Instance.DoBack() ){
				return true;
			}
			if( Window_WeaponSet.Instance.DoBack() ){
				return true;
			}
		}
		return false;
	}
}
