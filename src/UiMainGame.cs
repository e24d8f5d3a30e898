/*
 * Drives the main dungeon HUD through a singleton. The Set*Layout methods switch buttons, sprites,
 * colliders and sub-layouts between move, drop-wait, battle, clear and game-over states.
 * Menu-button enabled state lives in the frame sprite colours. SetMenuButtonDisp writes
 * color_frame_def or color_frame_disable, and SetWeaponData and SetDangerDisp read those colours
 * back, so the three must stay consistent. The action-button handlers route a tap to item pickup,
 * attack or movement depending on MainGameManager state. DoUpdate forwards per-frame updates to
 * the child layouts, and DoBack closes the friend popup or opens the menu.
 */
using UnityEngine;
using System.Collections;

public class UiMainGame : CommonLib.Singleton<UiMainGame> {
	// メニューボタンのタイプ.
	public enum MenuType
	{
		/// <summary>
		/// Each value is also an index into array_sp_menu_frame, array_sp_menu_caption and
		/// array_menu_button_col, which need entries in this order; _MAX is the count, 5, used by
		/// the loops.
		/// </summary>
		MENU = 0,	// メニュー
		FRIEND,       //サポートユニット
		ITEM,        //アイテム
		SKILL,       //特技
		CONDITION,   //敵情報

		_MAX
	};

	/// <summary>
	/// 本体側に命令を送る際に使用する.
	/// </summary>
	private static System.Action send_command;
	/// <summary>特技スキル選択中か.</summary>
	private bool is_skill_select;
	/// <summary>タップ演出表示中か.</summary>
	private bool is_tap_disp;
	/// <summary>デフォルトの枠色.</summary>
	private Color color_frame_def = Color.white;
	/// <summary>デフォルトの枠色.</summary>
	private Color color_frame_disable = Color.gray;
	//============================================================
	public UISlider slider_floor;
	/// <summary>
	/// Set to full (1.0) whenever new enemy data is applied.
	/// </summary>
	public UISlider slider_enemy_hp;
	/// <summary>モンスターの属性スプライト.</summary>
	public UISprite sp_enemy_element;
	/// <summary>モンスター名称.</summary>
	public UILabel label_enemy_name;
	//============================================================
	public Layout_Clear layout_clear;
	public Layout_GameOver layout_gameover;
	public Layout_BattlePlayerStatus layout_battle_player_status;
	public Layout_GetInfo layout_get_info;
	public Layout_BattleFriend layout_battle_friend;
	public Layout_Deathblow layout_deathblow;
	//============================================================
	public UISprite sp_act_button_center;
	public UISprite sp_act_button_left;
	public UISprite sp_act_button_right;
	public UISprite sp_deathblow_effect;
	public UISprite sp_battle_button;
	public BoxCollider col_center_button;
	public GameObject root_enemy;
	/// <summary>ムーブに入る前の設定.</summary>
	public GameObject root_battle;
	//============================================================
	/// <summary>特技チャージ時用.ヴァスキュリオの場合は黒装束.</summary>
	public UISprite sp_skill;

	public GameObject root_move_center;
	public GameObject root_move_left;
	public GameObject root_move_right;
	
	//============================================================
	//============================================================
	//============================================================
	/// <summary>移動終了タップ演出.左.</summary>
	public GameObject obj_tap_left;
	/// <summary>
	/// Local x positions of the tap markers: IN is where a marker slides to when shown, OUT parks
	/// it off to the side; the left pair mirrors the right.
	/// </summary>
	readonly float TAP_RIGHT_IN_X = 479.0f;
	readonly float TAP_RIGHT_OUT_X = 736.0f;
	/// <summary>移動終了タップ演出.右.</summary>
	public GameObject obj_tap_right;
	readonly float TAP_LEFT_IN_X = -518.0f;
	readonly float TAP_LEFT_OUT_X = -765.0f;
	//============================================================
	/// <summary>左右移動時用.いらないかもしれない.</summary>
	public BoxCollider col_move_left;
	/// <summary>左右移動時用.いらないかもしれない.</summary>
	public BoxCollider col_move_right;

	//============================================================
	//============================================================
	//============================================================
	/// <summary>戦闘中の土台.</summary>
	public TargetCursor target_cursor;
	//============================================================
	/// <summary>フレンドの名前表示.</summary>
	public UILabel label_friend;
	/// <summary>フレンドのチームシンボル制御用.</summary>
	public UISprite sp_friend_team;

	/// <summary>移動時に表示する装備アイコン.</summary>
	public UISprite sp_item_icon;

	/// <summary>装備不可を知らせるために便宜上用意しておく.</summary>
	public UISprite[] array_danger_frame;
	/// <summary>装備画面起動時に変更するステータスメニュー内の装備ボタンとして扱わせる.</summary>
	public UISprite[] array_sp_menu_frame;
	/// <summary>装備画面起動時に変更するステータスメニュー内の装備ボタンとして扱わせる.</summary>
	public UISprite[] array_sp_menu_caption;
	/// <summary>装備画面起動時に変更するステータスメニュー内の装備ボタンとして扱わせる.</summary>
	public BoxCollider[] array_menu_button_col;
	//============================================================
	public BoxCollider[] array_col_menu;
	//============================================================
	public EnemyDataInfo enemy_data_info;
	//============================================================
	//============================================================
	//============================================================

	public GameObject obj_shake_player;
	/// <summary>
	/// Maximum random offset, in local units, applied on each axis per shake step.
	/// </summary>
	private const float SHAKE_UI_POW = 20.0f;

	//============================================================
	public static UISlider SliderEnemyHp
	{
		get{return Instance.slider_enemy_hp;}
	}

	public static GameObject RootEnemy
	{
		get{return Instance.root_enemy;}
	}

	public static Vector3 TargetPos
	{
		// Local position of the target cursor's texture object, read through the singleton.
		get{return Instance.target_cursor.obj_tex_target.LocalPos();}
	}

	public static Vector2 TargetAreaSize
	{
		get
		{
			Vector2 half_size = Vector2.zero;
			Rect rect = Instance.target_cursor.RectMove;
			// Half of RectMove's size: a 400 × 300 rect yields (200, 150).
			half_size.x = rect.width/2.0f;half_size.y = Instance.target_cursor.RectMove.height/2.0f;
			return half_size;
		}
	}

	/// <summary>
	/// 特技スキル選択中かを余計てる
	/// </summary>
	/// <value><c>true</c> if is skill selece; otherwise, <c>false</c>.</value>
	public static bool IsSkillSelect {
		get {
			// Read and written through the singleton's instance field; SetSkillButton and
			// OnClickSkill also change the same flag.
			return instance.is_skill_select;
		}
		set {
			instance.is_skill_select = value;
		}
	}

	public static bool IsTapDisp {
		get {
			// True from ShowTapDisp until HideTapDisp.
			return instance.is_tap_disp;
		}
	}

	//============================================================
	//============================================================
	//============================================================
	/// <summary>
	/// ムーブ時のレイアウトのセット.
	/// </summary>
	public void SetDefaultLayout()
	{
		sp_act_button_center.spriteName = "move";
		sp_act_button_left.spriteName = "arrow";
		sp_act_button_right.spriteName = "arrow";
		sp_battle_button.spriteName = "attack";

		//スキルエフェクト処理削除.
		sp_deathblow_effect.enabled = false;
		//スキルスキ解除.
		SetSkillButton(false);
		// Skill selection is cleared before the weapon window's buttons are re-enabled, so the
		// default layout always starts with the normal attack sprite.
		Window_WeaponSet.Instance.SetButtonCol(true);

		root_battle.SetActive(false);
		root_move_center.SetActive(false);
		root_move_left.SetActive(false);
		root_move_right.SetActive(false);
		//移動系、使うなら有効にしておく.
		col_move_left.enabled = false;
		col_move_right.enabled = false;

		// SetDangerDisp runs before the menu buttons are re-enabled, because it rewrites the frame
		// colours that SetMenuButtonDisp then overwrites with the current default colour.
		SetDangerDisp();
		//ボタン押させる事に戻しておく.
		SetMenuCol(false);
		for(int i = 0; i < (int)MenuType._MAX; i++) {
			SetMenuButtonDisp((MenuType)i, true);
		}

		layout_get_info.Open();

		//枠設定
		layout_battle_friend.Reset();

		// Called last, so the skill icon colour reflects the SKILL frame colour just written.
		SetWeaponData();
	}

	/// <summary>
	/// ムーブ時のレイアウトのセット.
	/// </summary>
	public void SetMoveLayout(DungeonMap.EventType _type = DungeonMap.EventType.NONE)
	{
		bool flg_button_active = true;
		bool is_bend = false;
		//ステートにあわせてボタンの挙動を決定する.
		switch(_type) {
			// MAP_BEND opens the left and right choices while keeping forward available. MAP_T
			// opens them but greys and disables the centre button, so the player must turn. Any
			// other type, including the default NONE, leaves only forward movement.
			case DungeonMap.EventType.MAP_BEND:
				is_bend = true;
				break;
			case DungeonMap.EventType.MAP_T:
				flg_button_active = false;
				is_bend = true;
				break;
		}

		root_battle.SetActive(false);
		// The floor slider fades back in over 0.3 s; SetBattleLayout fades it out.
		TweenAlpha tw_alpha = TweenAlpha.Begin(slider_floor.gameObject, 0.3f, 1f);
		tw_alpha.ignoreTimeScale = true;
		sp_act_button_center.spriteName = "move";
		sp_act_button_center.color = flg_button_active == false ? Color.gray : Color.white;
		col_center_button.enabled = flg_button_active;
		Window_WeaponSet.Instance.SetButtonCol(true);
		Window_WeaponSet.Instance.RefreshBattleAfter();
		root_move_center.SetActive(true);
		root_move_left.SetActive(is_bend);
		root_move_right.SetActive(is_bend);
		//移動系、使うなら有効にしておく.
		col_move_left.enabled = is_bend;
		col_move_right.enabled = is_bend;
		//スキルエフェクト処理削除.
		sp_deathblow_effect.enabled = false;
		//ボタン押させる事に戻しておく.
		SetMenuCol(false);
		for(int i = 0; i < (int)MenuType._MAX; i++) {
			SetMenuButtonDisp((MenuType)i, true);
		}

		layout_get_info.Open();
		layout_battle_friend.Close();
		// After the loop enables every menu button, the SKILL collider is switched off again,
		// although its frame keeps the enabled colour.
		array_menu_button_col[(int)MenuType.SKILL].enabled = false;
		SetWeaponData();
	}

	public void SetDropWaitLayout()
	{
		root_battle.SetActive(false);
		//デフォルトボタン.
		sp_act_button_center.color = Color.white;
		sp_act_button_center.spriteName = "move";
		col_center_button.enabled = true;
		root_move_center.SetActive(true);

		//スキル関連.
		sp_deathblow_effect.enabled = false;

		// Only SKILL is greyed here; the other menu buttons keep whatever state they had.
		SetMenuButtonDisp(MenuType.SKILL, false);
		//ボタン押させる事に戻しておく.
		SetMenuCol(false);

		SetWeaponData();
	}

	public void SetClearLayout(int _exp , int _jewel)
	{
		// The clear layout is filled before it is activated, and the menu colliders are switched
		// on while it shows, as in the game-over layout.
		layout_clear.SetData(_exp, _jewel);
		layout_clear.gameObject.SetActive(true);
		SetMenuCol(true);
		SetWeaponData();
	}

	/// <summary>
	/// クリアシャインを少し遅らせる対応.
	/// </summary>
	public void HideClearLayout()
	{
		layout_clear.CloseBonus();
	}

	public void SetGameOverLayout()
	{
		// Sets the camera to monochrome before the game-over layout opens.
		MainGameManager.CameraFilterMono = true ;

		layout_gameover.gameObject.SetActive(true);
		layout_gameover.Open();
		SetMenuCol(true);
	}

	/// <summary>
	/// バトル中.
	/// </summary>
	public void SetMenuButtonDisp(MenuType _type , bool _flg)
	{
		//フレンド専用.
		if( _type == MenuType.FRIEND )
		{
			// FRIEND is forced disabled when there is no friend data, whatever _flg asks for.
			if( PlayerManager.FriendData == null ) _flg = false ;
		}

		// The frame colour written here is what SetWeaponData and SetDangerDisp later compare
		// against to tell enabled from disabled frames.
		array_sp_menu_frame[(int)_type].color = _flg == false ? color_frame_disable : color_frame_def;
		//text
		array_sp_menu_caption[(int)_type].color = _flg == false ? Color.gray : Color.white;
		array_menu_button_col[(int)_type].enabled = _flg;

		switch(_type) {
			case MenuType.ITEM:
				sp_item_icon.color = _flg == false ? Color.gray : Color.white;
				break;
			case MenuType.SKILL:
				// For SKILL the skill icon is recoloured right after its frame, so it follows the
				// frame's new state.
				SetWeaponData();
				break;
			case MenuType.FRIEND:
				label_friend.color = _flg == false ? Color.gray : Color.white;
				break;
		}
	}
	//============================================================
	/// <summary>
	/// メニュー系のコライダー制御.
	/// </summary>
	public void SetMenuCol(bool _flg)
	{
		// Enabled in the clear, game-over, after-attack and CloseTarget states, and disabled
		// whenever a layout hands the buttons back to the player.
		foreach(BoxCollider obj in array_col_menu)
		{
			obj.enabled = _flg;
		}
	}
	//============================================================
	//============================================================
	//============================================================

	/// <summary>
	/// バトル中レイアウトのセット.
	/// </summary>
	public void SetBattleLayout()
	{
		//ボタンのレイアウトは戦闘は攻撃ボタン.
		sp_battle_button.spriteName	= "attack";

		//スキルエフェクト処理削除.
		sp_deathblow_effect.enabled = false;
		SetSkillButton(false);

		//color変更入れる.
		sp_battle_button.color			= Color.white;
		col_center_button.enabled		= true;
		Window_WeaponSet.Instance.SetButtonCol(true);
		Window_WeaponSet.Instance.RefreshBattleBefore();
		// The floor slider fades out over 0.3 s on scaled time, the reverse of SetMoveLayout.
		TweenAlpha tw_alpha = TweenAlpha.Begin(slider_floor.gameObject, 0.3f, 0);
		tw_alpha.ignoreTimeScale = false;
		layout_clear.gameObject.SetActive(false);
		layout_gameover.gameObject.SetActive(false);
		root_battle.SetActive(true);

		root_move_center.SetActive(false);
		root_move_left.SetActive(false);
		root_move_right.SetActive(false);
		//移動系、使うなら無効にしておく.
		col_move_left.enabled = false;
		col_move_right.enabled = false;

		SetWeaponData();
		layout_get_info.Close();

		SetDangerDisp();
		for(int i = 0; i < (int)MenuType._MAX; i++) {
			SetMenuButtonDisp((MenuType)i, true);
		}
		// The extra MENU call repeats what the loop above already did.
		SetMenuButtonDisp(MenuType.MENU, true);
		//ボタンを押させる事に戻しておく.
		SetMenuCol(false);
	}

	/// <summary>
	///特技のデータをセットする.
	/// </summary>
	public void SetWeaponData()
	{
		// The skill icon is white only when weapon SP is full and the SKILL frame is not in the
		// disabled colour; otherwise it is grey.
		if(PlayerManager.IsWeaponSpMax){
			sp_skill.color = Color.white;
			if(array_sp_menu_frame[(int)MenuType.SKILL].color == color_frame_disable) {
				sp_skill.color = Color.gray;
			}
		}else {
			sp_skill.color = Color.gray;
		}
	}

	/// <summary>
	/// フロア値のアニメーション適用.
	/// </summary>
	public void SetFloorValue(float _value) {
		// iTween calls OnSliderUpdate by name on each step, so renaming that method stops the
		// slider from animating.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", slider_floor.value,
			"to", _value,
			"time", MainGameManager.CAMERA_MOVE_WAIT,
			"onupdate", "OnSliderUpdate"));
	}

	/// <summary>
	/// スライダーの値を直接入れる.
	/// </summary>
	/// <param name="_value">Value.</param>
	public void SetSliderValue(float _value)
	{
		// Stops every iTween on this object, including a running SetFloorValue animation, so the
		// tween cannot overwrite the value set next.
		iTween.Stop(gameObject);
		slider_floor.value = _value;
	}

	//============================================================
	/// <summary>
	/// エネミー情報を元に設定を行う.
	/// </summary>
	/// <param name="_enemy_data">Enemy data.</param>
	public void SetEnemyData(int _enemy_lv , ExcelData_Enemy.EnemyData _enemy_data)
	{
		//属性設定.
		switch (_enemy_data.element) {
			// NORMAL clears the sprite name; an element not listed here leaves the previous
			// enemy's sprite in place.
			case ExcelData_Enemy.Element.NORMAL:
				sp_enemy_element.spriteName = string.Empty;
				break;
			case ExcelData_Enemy.Element.FIRE:
				sp_enemy_element.spriteName = "enemy_attribute_fire";
				break;
			case ExcelData_Enemy.Element.WATER:
				sp_enemy_element.spriteName = "enemy_attribute_water";
				break;
			case ExcelData_Enemy.Element.WIND:
				sp_enemy_element.spriteName = "enemy_attribute_wind";
				break;
			case ExcelData_Enemy.Element.LIGHT:
				sp_enemy_element.spriteName = "enemy_attribute_light";
				break;
			case ExcelData_Enemy.Element.DARK:
				sp_enemy_element.spriteName = "enemy_attribute_darkness";
				break;
		}

		//モンスター名.
		label_enemy_name.text = "Lv" + _enemy_lv.ToString() + " " + _enemy_data.name;
		//HP.
		slider_enemy_hp.value = 1.0f;

		root_enemy.SetActive(true);
	}

	/// <summary>
	/// スワイプして引き離した時にターゲットを表示.
	/// </summary>
	public void SetTarget()
	{
		Window_WeaponSet.Instance.SetButtonCol(true);
		//ボタンのレイアウトは戦闘は攻撃ボタン.
		sp_battle_button.spriteName	= "attack";

		//スキルエフェクト処理削除.
		sp_deathblow_effect.enabled = false;
		SetSkillButton(false);

		//color変更入れる.
		sp_battle_button.color			= Color.white;
		col_center_button.enabled		= true;
		// The cursor is set from EnemyManager's current enemy, so enemy data must already be
		// loaded.
		target_cursor.Set(EnemyManager.Data.isBoss, EnemyManager.Data.id);

		SetDangerDisp();

		SetMenuButtonDisp(MenuType.CONDITION, true);
		SetMenuButtonDisp(MenuType.SKILL, true);
		SetMenuButtonDisp(MenuType.FRIEND, true);
		SetMenuButtonDisp(MenuType.ITEM, true);

		// The four combat menu buttons are re-enabled here and greyed again by CloseTarget.
		SetMenuCol(false);
	}

	public void CloseTarget()
	{
		target_cursor.Close();

		// Besides closing the cursor, switches the menu colliders on and greys CONDITION, SKILL,
		// FRIEND and ITEM.
		SetMenuCol(true);
		SetMenuButtonDisp(MenuType.CONDITION, false);
		SetMenuButtonDisp(MenuType.SKILL, false);
		SetMenuButtonDisp(MenuType.FRIEND, false);
		SetMenuButtonDisp(MenuType.ITEM, false);
	}

	/// <summary>
	/// タップ演出がでる.
	/// </summary>
	public void ShowTapDisp(float _pos_x)
	{
		//座標から方向判定する.
		if( _pos_x >= 0 ) {
			// A non-negative x (right half) slides the right marker in over 0.2 s; a negative x
			// slides the left marker in.
			TweenPosition tw_pos = TweenPosition.Begin(obj_tap_right, 0.2f , new Vector3(TAP_RIGHT_IN_X, obj_tap_right.LocalPos().y, obj_tap_right.LocalPos().z));
			tw_pos.ignoreTimeScale = false;
		} else {
			TweenPosition tw_pos = TweenPosition.Begin(obj_tap_left, 0.2f , new Vector3(TAP_LEFT_IN_X, obj_tap_left.LocalPos().y, obj_tap_left.LocalPos().z));
			tw_pos.ignoreTimeScale = false;
		}
		is_tap_disp = true;
	}

	public void HideTapDisp()
	{
		// Both markers snap off-screen at once, with no tween.
		obj_tap_left.transform.SetLocalPositionX(TAP_LEFT_OUT_X);
		obj_tap_right.transform.SetLocalPositionX(TAP_RIGHT_OUT_X);
		is_tap_disp = false;
	}
	//============================================================
	//============================================================
	//============================================================

	/// <summary>
	/// スキルボタン本体処理.
	/// </summary>
	public void OnClickSkill()
	{
		// The toggle happens only when the selected weapon's SP has reached WEAPON_SP_MAX;
		// otherwise the tap does nothing.
		if( PlayerManager.Instance.GetWeaponSp( Window_WeaponSet.SelectWeaponIdx) >= PlayerManager.WEAPON_SP_MAX){
			is_skill_select = !is_skill_select;
			SetSkillButton(is_skill_select);
		}
	}

	/// <summary>
	/// スキルのレイアウトを表示.
	/// </summary>
	public void ShowLayoutDeathblow()
	{
		layout_deathblow.Show();
	}

	/// <summary>
	/// スキルのレイアウトを閉じる.
	/// </summary>
	public void CloseLayoutDeathblow()
	{
		layout_deathblow.Close();
	}

	/// <summary>
	/// 前進用ボタン.
	/// </summary>
	public void OnClickActionCenter()
	{
		// During drop wait, the tap becomes an item check at the screen centre after 0.2 s,
		// truncated to whole pixels: a 1334 × 750 screen checks (667, 375).
		if( MainGameManager.IsDropWait ) {
			TaskManager.WaitAfterExec(0.2f, () =>
			{
				InputManager.Instance.CheckItem(new Vector3( ((int)(Screen.width * 0.5f)), ((int)(Screen.height * 0.5f)), 0f) );
			});

			sp_act_button_center.color = Color.gray;
			col_center_button.enabled = false;

		} else if(MainGameManager.IsBattleState) {
			//ターン開始時かどうかで戦闘ボタンを切り替える.
			if( BattleManager.IsPlayerTurn ) {
				//押した時は攻撃ボタンを無効化.
				sp_battle_button.color = Color.gray;
				// The attack button, weapon buttons, ITEM and FRIEND are disabled before the
				// attack starts, so they cannot be pressed while it resolves.
				col_center_button.enabled = false;

				//ターゲット削除.
				if(sp_deathblow_effect.enabled) {
					sp_deathblow_effect.enabled = false;
				}
				Window_WeaponSet.Instance.SetButtonCol(false);
				//攻撃はアイテム使用不可.
				SetMenuButtonDisp( MenuType.ITEM, false );
				SetMenuButtonDisp( MenuType.FRIEND, false );

				//WEAPON_SP_MAXが溜まっているかどうか.
				//溜まってたら通常攻撃無し、溜まってなかったら通常攻撃.
				if (target_cursor.IsCheckHitArea()) {
					target_cursor.OnClickTarget();
					//ターゲットを見て戦闘処理を起動する.
					//攻撃レイアウトの終了通知はこっち.
				} else {
					//通常攻撃.
					target_cursor.OnClickBlank();
				}
				SetMenuCol(true);
			}else{
				//敵のターンや文章読み中は何も行わない.
			}

		}
		//ムーブ.
		else {
			//タップ演出を消す.
			Instance.HideTapDisp();
			//ムーブ終了時のスキル処理開始.
			SkillManager.Instance.SkillWalk();
			//歩き始めたら左右移動不能にさせておく.
			root_move_left.SetActive(false);
			root_move_right.SetActive(false);
			col_move_left.enabled = false;
			col_move_right.enabled = false;
			// Walking straight on first clears the tap markers, runs walk skills and closes the
			// side routes, then greys the centre button and MENU until a later layout restores
			// them.
			MainGameManager.Instance.NextStraight();

			sp_act_button_center.spriteName = "move";
			sp_act_button_center.color = Color.gray;
			col_center_button.enabled = false;

			SetMenuCol(false);
			SetMenuButtonDisp(MenuType.MENU, false);
		}
	}

	/// <summary>
	/// 移動：左
	/// </summary>
	public void OnClickActionLeft()
	{
		root_move_left.SetActive(false);
		root_move_right.SetActive(false);
		col_move_left.enabled = false;
		col_move_right.enabled = false;
		// Same lock-down as the straight move, but without hiding the tap markers, running walk
		// skills or changing the menu colliders.
		MainGameManager.Instance.NextLeft();

		sp_act_button_center.spriteName = "move";
		sp_act_button_center.color = Color.gray;
		col_center_button.enabled = false;

		SetMenuButtonDisp(MenuType.MENU, false);
	}

	/// <summary>
	/// 移動：右
	/// </summary>
	public void OnClickActionRight()
	{
		root_move_left.SetActive(false);
		root_move_right.SetActive(false);
		col_move_left.enabled = false;
		col_move_right.enabled = false;
		// Mirror of OnClickActionLeft, turning right instead.
		MainGameManager.Instance.NextRight();

		sp_act_button_center.spriteName = "move";
		sp_act_button_center.color = Color.gray;
		col_center_button.enabled = false;

		SetMenuButtonDisp(MenuType.MENU, false);
	}

	/// <summary>
	/// 装備ウィンドウの表示.
	/// </summary>
	public void OnClickEquip()
	{
		// In battle this button switches the enemy image rather than opening the equipment window.
		if( MainGameManager.IsBattleState ) {
			EnemyManager.Instance.SetImageChange();
		} else {
			Window_Equip.Instance.Open();
		}
	}

	//============================================================
	//============================================================
	//============================================================
	/// <summary>
	/// ゲーム再開.
	/// </summary>
	public void ResetData()
	{
		slider_floor.value = 0;
		// The frame colours are restored to white and grey before CloseTarget and
		// SetMenuButtonDisp write frames, so later colour comparisons start from the default pair.
		color_frame_def = Color.white;
		color_frame_disable = Color.gray;
		root_enemy.SetActive(false);
		layout_clear.gameObject.SetActive(false);
		layout_gameover.gameObject.SetActive(false);

		HideTapDisp();

		CloseTarget();
		Window_WeaponSet.Instance.DoInit();
		layout_battle_player_status.DoUpdate();

		//フレンドがいない仕様になったので、フレンド関連を消す.
		if( PlayerManager.FriendData != null ) {
			layout_battle_friend.SetData();
			sp_friend_team.enabled = true;
			// The team symbol sprite name uses TeamIdx + 1: TeamIdx 2 gives
			// corps_symbol_03_dungeon.
			sp_friend_team.spriteName = "corps_symbol_0" + (PlayerManager.FriendData.TeamIdx+1) + "_dungeon";
		} else {
			// SetData is called in both branches; only the team symbol depends on whether friend
			// data exists.
			layout_battle_friend.SetData();
			sp_friend_team.enabled = false;
		}
	}

	//============================================================
	//============================================================
	//============================================================

	/// <summary>
	///特技スキル選択時ボタンレイアウト設定.
	/// </summary>
	public void SetSkillButton( bool _is_skill )
	{
		//フラグを切り替えたのでセット内でフラグは切り替えない.
		is_skill_select	= _is_skill;
		//ボタンレイアウトは戦闘はスラッシュボタン.
		if(is_skill_select) {
			// The sound effect plays only when skill selection turns on.
			AudioManager.Instance.PlaySe(AudioManager.SE.Barrier);
			sp_battle_button.spriteName	= "slash";
			//スキルエフェクト表示.
			sp_deathblow_effect.enabled = true;
		}else {
			//ボタンレイアウトは戦闘は攻撃ボタン.
			sp_battle_button.spriteName	= "attack";
			sp_deathblow_effect.enabled = false;
		}
	}

	/// <summary>
	/// 連携が成功した時の演出を行う.
	/// </summary>
	public void SetFriendIconAttack()
	{
		layout_battle_friend.SetAttack();
	}

	public void ResetEnemyDataInfo()
	{
		enemy_data_info.Reset();
	}

	public void OnClickMonsterSwitch()
	{
		EnemyManager.Instance.SetImageChange();
	}

	public void ResumeSetFriend()
	{
		// Same friend setup as the end of ResetData, without the rest of the reset.
		if(PlayerManager.FriendData != null) {
			layout_battle_friend.SetData();
			sp_friend_team.enabled = true;
			sp_friend_team.spriteName = "corps_symbol_0" + (PlayerManager.FriendData.TeamIdx+1) + "_dungeon";
		} else {
			layout_battle_friend.SetData();
			sp_friend_team.enabled = false;
		}
	}

	public void SetDangerDisp() {
		// Set when any of the listed ailments is active; the loop checks every Aliment value below
		// MAX.
		bool flg_aliment = false;
		//いずれかのステータス異常を受けていた場合変更.
		for(int i = 0; i < (int)Layout_BattlePlayerStatus.Aliment.MAX; i++) {
			switch( (Layout_BattlePlayerStatus.Aliment)i )
			{
				case	Layout_BattlePlayerStatus.Aliment.Blindness:			if( PlayerManager.Instance.IsStatusAilment( BattleManager.StatusAilment.Blindness		) ) flg_aliment = true;break;//暗闇//
				case	Layout_BattlePlayerStatus.Aliment.Paralysis:			if( PlayerManager.Instance.IsStatusAilment( BattleManager.StatusAilment.Paralysis		) ) flg_aliment = true;break;//麻痺//
				case	Layout_BattlePlayerStatus.Aliment.Sleep:				if( PlayerManager.Instance.IsStatusAilment( BattleManager.StatusAilment.Sleep			) ) flg_aliment = true;break;//睡眠//
				case	Layout_BattlePlayerStatus.Aliment.Confusion:			if( PlayerManager.Instance.IsStatusAilment( BattleManager.StatusAilment.Confusion		) ) flg_aliment = true;break;//混乱//
				case	Layout_BattlePlayerStatus.Aliment.Poison:				if( PlayerManager.Instance.IsStatusAilment( BattleManager.StatusAilment.Poison			) ) flg_aliment = true;break;//毒//
			}
		}

		// The old enabled colour is kept so the loop below can tell which frames were enabled
		// before the colour pair changes.
		Color color_frame_old = color_frame_def;
		//HPがレッドならHP用の色.
		if(PlayerManager.IsDangerHpValue) {
			// Danger HP takes precedence over ailments and is the only state that tints the log
			// window.
			color_frame_def = ColorTable.QuestDangerDef;
			color_frame_disable = ColorTable.QuestDangerDisable;
			Window_Log.SetColor(ColorTable.QuestDangerDef);
		}else {
			//いずれかのステータス異常を受けていた場合変更.
			if( flg_aliment ) {
				color_frame_def = ColorTable.QuestAlimentDef;
				color_frame_disable = ColorTable.QuestAlimentDisable;
			}else {
				color_frame_def = Color.white;
				color_frame_disable = Color.gray;
			}
			Window_Log.SetColor(Color.white);
		}

		//ダメージ通知.
		foreach(UISprite sp in array_danger_frame) {
			sp.color = color_frame_def;
		}

		for(int i = 0; i < array_sp_menu_frame.Length; i++) {
			// Frames in the previous enabled colour count as enabled. Every other frame gets the
			// new disabled colour.
			array_sp_menu_frame[i].color = array_sp_menu_frame[i].color == color_frame_old ? color_frame_def : color_frame_disable;
		}

		//特技ゲージも変更する.
		SetWeaponData();
	}



	public void ShakeUi()
	{
		StartCoroutine(_ShakeUi());
	}

	IEnumerator _ShakeUi()
	{
		// The starting position is saved so it can be restored after the shake; z is set to 0
		// during the steps.
		Vector3 pos_def = obj_shake_player.transform.localPosition;

		//5フレーム振動させる.
		for(int i = 0; i < 5; i++)
		{
			obj_shake_player.transform.SetLocalPosition(
				pos_def.x + Random.Range(-SHAKE_UI_POW, SHAKE_UI_POW),
				pos_def.y + Random.Range(-SHAKE_UI_POW, SHAKE_UI_POW),
				0);
			// Five steps of up to ±20 on x and y, each held for 0.015 s, then the saved position
			// is put back.
			yield return new WaitForSeconds(0.015f);
		}
		obj_shake_player.transform.localPosition = pos_def;
	}

	//============================================================
	//============================================================
	//============================================================
	public override void DoUpdate ()
	{
		//コマンド更新(キャラクターアイコンクールダウン感知).
		CommonLib.Singleton<Window_WeaponSet>.Instance.DoUpdate();
		//特技の通知などの更新.
		layout_battle_player_status.DoUpdate();
		//移動時に画面に出すアイテムアイコン.
		layout_get_info.DoUpdate();

		layout_clear.DoUpdate();

		enemy_data_info.DoUpdate();
	}

	/// <summary>
	/// アニメーション値をセットする.
	/// </summary>
	/// <param name="_value">Value.</param>
	private void OnSliderUpdate(float _value) {
		slider_floor.value = _value;
	}

	private void Awake() {
		// Calls the singleton base Awake before using the instance, then parks the tap markers and
		// hides the enemy, clear, game-over and deathblow layouts.
		base.Awake ();

		//タップ演出は画面外に消しておく.
		obj_tap_left.transform.SetLocalPositionX(TAP_LEFT_OUT_X);
		obj_tap_right.transform.SetLocalPositionX(TAP_RIGHT_OUT_X);

		root_enemy.SetActive(false);
		layout_clear.gameObject.SetActive(false);
		layout_gameover.gameObject.SetActive(false);
		layout_deathblow.Close();
	}

	/// <summary>
	/// 戻る処理（true:キャンセルできた時は何も行わない、 false:本体側で何かの処理が行わたのでこれ以降の処理実行）.
	/// </summary>
	public override bool DoBack() {
		// The friend popup is closed first if it is shown. Otherwise the menu opens when the MENU
		// button is enabled and the menu layout is not already active. In both cases true is
		// returned; false means nothing was handled here.
		if(layout_battle_friend.IsDisp) {
			layout_battle_friend.OnClickIcon();
			return true;
		}else if( array_menu_button_col[(int)UiMainGame.MenuType.MENU].enabled &&
			CommonLib.Singleton<Window_WeaponSet>.Instance.layout_menu.gameObject.activeSelf == false) {

			Window_WeaponSet.Instance.OnClick_Menu();
			return true;
		}
		return false;
	}

}
