/*
 * Runs one dungeon quest. SetUp caches the camera objects, and SetDungeonArea resets progress,
 * restores a suspended run when one is recorded, and builds the map. Each move method tweens the
 * camera root one unit along its facing, bumps current_floor, and after a fixed wait calls
 * CheckEvent. CheckEvent advances step_num into DungeonMap.eventList and picks the next state.
 * DoUpdate polls that state to finish battles, drops and treasure, and shows the clear screen once
 * current_floor reaches the area's floor count. SuspensionSave and SuspensionLoad mirror each
 * other through PlayerPrefs keys so an interrupted run can continue.
 */
using CommonLib;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using static ExcelData_Enemy;
using static ExcelData_Skill;
using static ExcelData_DungeonArea;
using static ExcelData_Navigator;
using static ExcelData_Item;

public partial class MainGameManager : Singleton<MainGameManager>
{
	/// <summary>
	/// ゲーム進行状態
	/// </summary>
	private enum State {
		/// <summary>基本進行</summary>
		Default = 0,
		/// <summary>オープニング中</summary>
		Wait_Opening,
		/// <summary>操作待ち</summary>
		Wait_Input,
		/// <summary>カメラ移動中</summary>
		Wait_Move,
		/// <summary>戦闘中</summary>
		Wait_Battle,
		/// <summary>フィールド上のオブジェクト処理中</summary>
		Wait_Field_Obj,
		/// <summary>ドロップ画面</summary>
		Wait_Drop,
		/// <summary>ダンジョンクリア</summary>
		Wait_Clear,
		/// <summary>宝箱レイアウト</summary>
		Wait_Treasure,
	}

	/// <summary>
	/// クエスト結果
	/// </summary>
	public enum Result {
		/// <summary>リザルトナシ</summary>
		Default = 0,
		/// <summary>成功</summary>
		Success,
		/// <summary>失敗</summary>
		Failure,
	}

	/// <summary>
	/// 進行状態
	/// </summary>
	private State state;
	/// <summary>
	/// 結果
	/// </summary>
	private Result result;

	/// <summary>
	/// These strings are the PlayerPrefs keys that SuspensionSave writes and SuspensionLoad reads
	/// back, so renaming one orphans any record stored under the old name. SAVE_IS_ENTER holding 1
	/// is what SetDungeonArea checks to decide whether to restore a suspended run.
	/// </summary>
	public const string SAVE_IS_ENTER = "SAVE_IS_ENTER";
	public const string SAVE_IS_ADMISSION = "SAVE_IS_ADMISSION";
	public const string SAVE_AREA_STAGE="SAVE_AREA_STAGE";
	public const string SAVE_STEP_NUM = "SAVE_STEP_NUM";
	public const string SAVE_DUNGEON_EVENT = "SAVE_DUNGEON_EVENT";
	public const string SAVE_DUNGEON_ENEMY = "SAVE_DUNGEON_ENEMY";
	public const string SAVE_HP_MP = "SAVE_HP_MP";
	public const string SAVE_WEPON_GAGE = "SAVE_WEPON_GAGE";
	public const string SAVE_CURRENT_FLOOR = "SAVE_CURRENT_FLOOR";
	public const string SAVE_GET_GOLD = "SAVE_GET_GOLD";
	public const string SAVE_GET_EXP = "SAVE_GET_EXP";
	public const string SAVE_GET_ITEM = "SAVE_GET_ITEM";
	public const string SAVE_AILMENT = "SAVE_AILMENT";
	public const string SAVE_FRIEND_DATA = "SAVE_FRIEND_DATA";
	public const string SAVE_DUNGEON_NAME = "SAVE_DUNGEON_NAME";

	/// <summary>
	/// カメラ移動幅
	/// </summary>
	public const float CAMERA_MOVE_UNIT = 50;

	/// <summary>
	/// カメラの位置のオフセットX
	/// </summary>
	public const float CAMERA_DOOR_OFFSET = 5;

	/// <summary>
	/// オープニング時のカメラ移動幅
	/// </summary>
	const float CAMERA_OPENING_UNIT = 25;
	

	/// <summary>
	/// 出現するドアまでの距離
	/// </summary>
	const int OFFSET_DOOR = 1;

	/// <summary>
	/// ドアまでに判定を行う距離
	/// </summary>
	const int OFFSET_DOOR_BEFORE 	= 2;

	/// <summary>
	/// カメラ初期位置
	/// </summary>
	private static Vector3 MAIN_CAMERA_DEF = new Vector3(0,0,0); 

	/// <summary>
	/// カメラ移動にかかる時間
	/// </summary>
	public static float CAMERA_MOVE_WAIT = 1;
	/// <summary>
	/// Delays in seconds. DOOR_ANM_WAIT holds a straight move while the boss door opens.
	/// CHECK_EVENT_WAIT (1.2) outlasts the 1-second camera tween, so the delayed CheckEvent runs
	/// after the camera has arrived.
	/// </summary>
	public static float DOOR_ANM_WAIT = 1;
	public static float CHECK_EVENT_WAIT = 1.2f;

	/// <summary>
	/// Turns use longer timings: the 1.5-second move and rotation tween finishes before the
	/// 1.7-second delayed CheckEvent in NextRight and NextLeft.
	/// </summary>
	public static float CAMERA_TURN_MOVE_WAIT = 1.5f;
	public static float CHECK_EVNET_TURN_WAIT = 1.7f;
	

	/// <summary>
	/// 現在のセグメント番号
	/// </summary>
	public int step_num = -1;
	/// <summary>
	/// Parents for map objects and for spawned pieces such as drops. RootMap and RootDynamic expose
	/// them statically, and SetDrop places every drop under RootDynamic.
	/// </summary>
	public GameObject obj_root_map;
	public GameObject obj_root_dynamic;

	/// <summary>
	/// 銀の倍率
	/// 銀の確率配分
	/// 銀の確率配分の補正
	/// </summary>
	float[] DROP_JW_RATE = new float[]
	{			0.5f,		0.8f,		2.0f,	3.0f };
	/// <summary>
	/// Weights that SetDrop passes to SystemCalc.GetRandomIndex to pick a DROP_JW_RATE index. The
	/// same index 0 to 3 picks the Few, Medium, Many or coinBag prefab. The weights total 100, so
	/// with a zero offset a Few drop comes up 60 times in 100.
	/// </summary>
	int[] DROP_JW_TYPE_TABLE = new int[]
	{	    60,     20,         15,     5 }; 
	/// <summary>
	/// SetDrop overwrites this with SkillManager's gold rate array and adds it element by element
	/// to DROP_JW_TYPE_TABLE, so that array needs at least four entries. For example, an offset of
	/// 0,0,10,0 turns the weights into 60,20,25,5.
	/// </summary>
	int[] DROP_JW_TYPE_TABLE_OFFSET = new int[]
	{	     0,      0,          0,     0 }; 
	/// <summary>
	/// 採掘ポイント１で手に入る鉱石(銅、白金、魔光、極光)の確率
	/// 採掘ポイント２で手に入る鉱石
	/// 採掘ポイント３で手に入る鉱石
	/// 採掘ポイント４で手に入る鉱石
	/// 採掘ポイント5で手に入る鉱石
	/// </summary>
	readonly int[] ORE_SMALL_RATE		= new int[] {           80,        20,         0,     0 };
	/// <summary>
	/// Each ore row is a weight table chosen by area_data.id 0 to 4 in ORE areas, and every row
	/// sums to 100. The index drawn, 0 to 3, sets the crystal drop id to 7000, 7005, 7010 or 7015
	/// plus the map's ElementIdx.
	/// </summary>
	readonly int[] ORE_MIDDLE_RATE		= new int[] {           40,        60,         0,     0 };
	readonly int[] ORE_HIGH_RATE		= new int[] {            0,        10,        75,    15 };
	readonly int[] ORE_VERY_HIGH_RATE	= new int[] {            0,         0,        80,    20 };
	readonly int[] ORE_MAX_RATE			= new int[] {           0,         0,        30,    70 };

	/// <summary>
	/// クエスト画面系
	/// </summary>
	int camera_rot;
	/// <summary>
	/// SetUp fills camera_main and animator_camera_main. Every move method plays animator states on
	/// the latter, so SetUp has to run before a quest starts.
	/// </summary>
	Camera camera_main;
	Animator animator_camera_main;

	UnityStandardAssets.ImageEffects.Grayscale camera_filter_grayscale;
	/// <summary>
	/// Target of the camera tween in progress. The delayed callbacks set the root exactly to it
	/// before CheckEvent, so each step starts from the computed position regardless of where the
	/// tween stopped.
	/// </summary>
	Vector3 pos_camera_fix;
	
	/// <summary>
	/// カメラオブジェクトのルート
	/// </summary>
	GameObject obj_camera_root;

	/// <summary>
	/// Looked up by name the first time an area is entered, then kept across areas.
	/// </summary>
	GameObject obj_light_dir;

	/// <summary>
	/// フィールド関係
	/// </summary>
	public DungeonMap dungeon_map = null;
	Layout_Quest.DungeonType type_dungeon;
	/// <summary>
	/// Counts turns taken in the current area and is passed to DungeonMap.UpdateRootObjBlock;
	/// SetDungeonArea resets it to 0.
	/// </summary>
	int bend_map_idx = 0;

	/// <summary>
	/// エリアデータ
	/// </summary>
	DungeonAreaList area_list;
	/// <summary>
	/// area_data is the entry of area_list at area_id. SuspensionLoad divides by its floor count,
	/// so it has to be assigned before that load runs, as SetDungeonArea does.
	/// </summary>
	DungeonAreaData area_data = null;

	/// <summary>
	/// current_floor counts moves made. Battle end compares it with area_data.floor to decide
	/// whether the area is cleared, and CameraOffset multiplies it by CAMERA_MOVE_UNIT.
	/// </summary>
	int current_floor = 0;
	/// <summary>
	/// Gates SuspensionSave: while this is false, only the enter and admission flags are written.
	/// It is set on entry and cleared when the area is cleared.
	/// </summary>
	bool isDungeonEnter = false;
	int current_exp = 0;
	int current_gold = 0;
	int area_id;
	int dungeon_id;
	
	/// <summary>
	/// Item ids gained this run, created in Awake. Drops and field pickups append to it, and
	/// SuspensionSave stores it as a comma list.
	/// </summary>
	List<int> list_current_item;

	/// <summary>
	/// ダンジョン名
	/// </summary>
	string current_dungeon_name;
	string current_area_name;

	bool is_drop_wait;		// ドロップ画面を経て、次への進行を待つ状態
	bool is_resume = false; // コンテニューかどうか
	/// <summary>
	/// True when the area's type is TUTORIAL. It opens navigator scenes at events and turns off
	/// suspension saving in CheckEvent and on entry.
	/// </summary>
	bool is_tutorial;

	// デバッグ用
	int debugDropNo = 0;

	#region プロパティ

	/// <summary>
	/// メインシーンで利用するルートオブジェクト（マップ物）
	/// </summary>
	public static GameObject RootMap {
		get{ return instance.obj_root_map;}
	}

	/// <summary>
	/// メインシーンで利用するルートオブジェクト（動的オブジェクト）
	/// </summary>
	public static GameObject RootDynamic {
		get{return instance.obj_root_dynamic;}
	}

	/// <summary>
	/// メインカメラの回転値
	/// </summary>
	/// <value>The camera main rot.</value>
	public static int CameraRot{
		// Not normalised: after one left turn from 0 it reads -90, because C# % keeps the sign.
		// GetMovedPos passes it through SystemCalc.FixRotateDeg before matching.
		get{return instance.camera_rot;}
	}

	public static bool CameraFilterMono{
		// Write-only, and it depends on SetUp having found the Grayscale component on the main
		// camera.
		set{ instance.camera_filter_grayscale.enabled = value;}
	}

	public static GameObject ObjRootCamera{
		get{ return instance.obj_camera_root;}
	}

	/// <summary>
	/// 現在の獲得経験値
	/// </summary>
	public static int CurrentExp{
		get{ return instance.current_exp;}
		set{ instance.current_exp = value;}
	}


	/// <summary>
	/// 現在の獲得金貨
	/// </summary>
	public static int CurrentGold{
		get{ return instance.current_gold;}
		set{ instance.current_gold = value;}
	}


	/// <summary>
	/// 現在の獲得アイテムリスト
	/// </summary>
	public static List<int> ListCurrentItem{
		get{ return instance.list_current_item;}
	}


	/// <summary>
	/// 現在参照しているエリアファイルデータ
	/// </summary>
	public static DungeonAreaData AreaData{
		get{ return instance.area_data;}
	}
	

	public static string CurrentDungeonName{
		get{ return instance.current_dungeon_name;}
	}

	/// <summary>
	/// 現在のダンジョンエリア名
	/// </summary>
	/// <value>The current area name.</value>
	public static string CurrentAreaName{
		get{ return instance.current_area_name;}
	}

	/// <summary>
	/// ダンジョンセグメント数
	/// </summary>
	public static int DungeonStepNum{
		get{ return instance.step_num;}
	}

	/// <summary>
	/// チュートリアル用のダンジョンかどうか
	/// </summary>
	public static bool IsTutorialDungeon{
		get{return instance.is_tutorial;}
	}

	/// <summary>
	/// クエスト結果
	/// </summary>
	/// <value>The quest result.</value>
	public static Result QuestResult{
		get{return instance.result;}
		set{instance.result = value;}
	}

	/// <summary>
	/// 戦闘状態かどうか
	/// </summary>
	public static bool IsBattleState{
		get{ return instance.state == State.Wait_Battle;}
	}

	/// <summary>
	/// ドロップ待ち時間かどうか
	/// </summary>
	public static bool IsDropWait{
		get {return instance.is_drop_wait;}
	}

	/// <summary>
	/// 入力状態かどうか
	/// </summary>
	public static bool IsInputState{
		// Also true during a drop wait whatever the state, so taps that collect a drop count as
		// input.
		get{ return instance.state == State.Wait_Input || instance.is_drop_wait;}
	}

	public static bool IsMoveWait{
		get{ return instance.state == State.Wait_Move;}
	}

	/// <summary>
	/// カメラオブジェクトのルート
	/// </summary>
	public static GameObject RootMainCamera{
		get{ return instance.obj_camera_root;}
	}

	/// <summary>
	/// 現在のフロアまでのカメラ移動量
	/// </summary>
	public static float CameraOffset{
		// Floor 3 gives 3 × 50 = 150; the door offsets and turns are not included.
		get{ return instance.current_floor * CAMERA_MOVE_UNIT;}
	}

	/// <summary>
	/// カメラのデフォルト位置から自由移動分を抜いた位置
	/// </summary>
	public static Vector3 MainCameraPos{
		// Sum of the root's and the camera's local positions, so it includes any offset the camera
		// has under the root.
		get{ return instance.obj_camera_root.LocalPos()  + instance.camera_main.gameObject.LocalPos() ;}
	}
	
	#endregion

	/// <summary>
	/// Starts an area. It stores the ids, puts the camera at the opening position, clears run
	/// totals and UI, and restores a suspended run when SAVE_IS_ENTER is 1. It then builds the map,
	/// resets battle and the weapon slot, and on a fresh run writes the first save. obj_camera_root
	/// must already be set by SetUp.
	/// </summary>
	public void SetDungeonArea(Layout_Quest.DungeonType _type, DungeonAreaList _data_list,int _dungeon_id,int _area_id)
	{
		dungeon_id = _dungeon_id;
		area_id = _area_id;
		isDungeonEnter = true;
		if (obj_light_dir == null) {
			obj_light_dir = GameObject.Find ("Light_Directional");
		}

		/// ダンジョン種別
		type_dungeon = _type;

		/// カメラ初期化
		obj_camera_root.transform.SetLocalPosition(MAIN_CAMERA_DEF.x,MAIN_CAMERA_DEF.y, MAIN_CAMERA_DEF.z - CAMERA_OPENING_UNIT );

		// The root was just placed CAMERA_OPENING_UNIT behind default (z = -25), so
		// CheckResumeCamera's opening tween walks it 25 forward to MAIN_CAMERA_DEF. Rotation
		// restarts at 0, so GetMovedPos moves along +z.
		camera_rot = 0;
		obj_camera_root.transform.SetLocalRotationY( camera_rot );

		/// ダンジョン名取得
		current_dungeon_name = _data_list.list_name;
		Debug.Log("ダンジョン名:" + current_dungeon_name);

		/// リセットデータ
		area_list  = _data_list;
		// _area_id indexes list_dungeon_area_data directly, so it must lie inside that list.
		area_data = _data_list.list_dungeon_area_data[_area_id];
		current_area_name = area_data.name;
		is_tutorial = area_data.type==ExcelData_DungeonArea.Type.TUTORIAL;
		current_floor = 0;

		current_exp = 0;
		current_gold = 0;
		step_num = -1;
		state = State.Default;
		// Cleared here, and SuspensionLoad clears it again before refilling it from the record.
		list_current_item.Clear();
		Layout_GetInfo.Instance.Reset();
		UiMainGame.Instance.ResetData();
		is_resume = false;

		// SuspensionLoad runs before dungeon_map.Create, which is told isSuspension. The load
		// hands the saved lists to SetEventList and SetEnemyList and reads area_data.floor, which
		// is why area_data is assigned above.
		bool isSuspension = PlayerPrefs.GetInt(SAVE_IS_ENTER) == 1;
		if (isSuspension)
		{
			SuspensionLoad();	
		}
	
		/// データ生成
		dungeon_map.Create(area_data,isSuspension);
		EnemyManager.SetArea (area_data);

		/// ステータス調整加減
		SkillManager.instance.SetSkillStatus();
		
		/// UIを表示
		Scene_Home.SetRoot(Scene_Home.Root.MainGame);
		UiMainGame.Instance.SetDefaultLayout();

		/// 戦闘を初期化
		BattleManager.Instance.ResetData();
		EnemyManager.instance.SetRandomVal();

		/// 武器スロット選択
		Window_WeaponSet.Instance.OnClick_Weapon_Slot_1();
		Window_WeaponSet.Instance.RefreshBattleAfter();
		is_drop_wait = false;

		Window_Log.Add(string.Empty,false);

		result = Result.Default;

		bend_map_idx = 0;

		// A fresh run outside TUTORIAL and SEARCH areas saves at once with _is_admission true. If
		// play stops before the first CheckEvent save, SuspensionLoad sees that flag and leaves
		// is_resume false, so the opening camera plays again.
		if(!isSuspension && area_data.type!=ExcelData_DungeonArea.Type.TUTORIAL && area_data.type != ExcelData_DungeonArea.Type.SEARCH ){
			SuspensionSave(true);
		}
	}

	/// <summary>
	/// Sets only the enter flag, the light and the dungeon type; no run data or UI is reset here.
	/// </summary>
	public void SetDungeonAreaSuspension(Layout_Quest.DungeonType _type, DungeonAreaList _data_list,int _dungeon_id,int _area_id)
	{
		isDungeonEnter = true;
		if (obj_light_dir == null) {
			obj_light_dir = GameObject.Find ("Light_Directional");
		}
		/// ダンジョン種別
		type_dungeon = _type;
	}

	public void CheckResumeCamera()
	{
		// Without a resume, the opening effect plays and the root tweens from its opening position
		// to MAIN_CAMERA_DEF over CAMERA_MOVE_WAIT.
		if (!is_resume) {
			/// 再開直後カメラ移動完了待ち
			EffectManager.Add_UI (EffectManager.Type.Dungeon_Opening, Vector3.zero);
			var tw_camera = TweenPosition.Begin (obj_camera_root, CAMERA_MOVE_WAIT, MAIN_CAMERA_DEF);
			tw_camera.ignoreTimeScale = false;
			/// カメラ移動
			animator_camera_main.Play ("WalkStraight");
		} else {
			// On a resume the camera moves one unit on from where SuspensionLoad put it. If the
			// entry after step_num is WARNING it moves 50 - 5 = 45, the same shortened step
			// _NextStraight takes before the boss door.
			float move = CAMERA_MOVE_UNIT;
			switch (area_data.type)
			{
			case ExcelData_DungeonArea.Type.SEARCH:
				break;

			default:
				// ドア決定 
				if (dungeon_map.eventList[step_num + OFFSET_DOOR] == DungeonMap.EventType.WARNING) 
				{
					move -= CAMERA_DOOR_OFFSET;
				}
				break;
			}
			pos_camera_fix = GetMovedPos (move);
			var tw_camera = TweenPosition.Begin (obj_camera_root, CAMERA_MOVE_WAIT, pos_camera_fix);
			tw_camera.ignoreTimeScale = false;
			/// カメラ移動
			animator_camera_main.Play ("MoveStraight");
		}
	}

	/// <summary>
	/// ローディング広告を閉じてクエストを開始する
	/// </summary>
	public void SetNativeLoadAd()
	{
		// Runs when the loading ad closes: screen fade, BGM by model type, then the camera move.
		// After CHECK_EVENT_WAIT it enables the back key, logs the start and calls CheckEvent.
		// That call opens input on a fresh run (state Default) or reads the next event on a resume
		// (state Wait_Move).
		Layout_LoadingAd.Instance.Close(()=>{
			ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);
			// Model types not listed here keep whatever BGM is already playing.
			switch ( area_data.model_type )
			{
			case ModelType.FOREST:
			case ModelType.TEMPLE:
			case ModelType.RIVER:
				AudioManager.Instance.PlayBgm(AudioManager.BGM.Quest,true);
				break;
			case ModelType.CAVE:
			case ModelType.DESERT:
			case ModelType.REMAINS:
			case ModelType.TOWER:
				AudioManager.Instance.PlayBgm(AudioManager.BGM.Quest_Suspense,true);
				break;
			}

			CheckResumeCamera();
			TaskManager.WaitAfterExec(CHECK_EVENT_WAIT,()=>{
				InputManager.IsBackKeyAccept = true;
				Window_Log.Add(StringTable.QUEST_START,false);

				if( PlayerManager.FriendData != null)
				{
					Window_Log.Add(StringTable.QUEST_FRIEND_START.Replace("<friend_name>",PlayerManager.FriendData.Name),false);
				}

				SkillManager.instance.SkillDisplay( LogDisplayTiming.DungeonEntry ,false);
				CheckEvent();
			});
		});
	}

	/// <summary>
	/// ローディングTipsを閉じてクエストを開始する
	/// </summary>
	public void SetTipsLoad()
	{
		// Keeps the tips screen up for a random 3 to 4 seconds, then follows the same start
		// sequence as SetNativeLoadAd.
		float waitTime = UnityEngine.Random.Range(3.0f,4.0f);
		TaskManager.WaitAfterExec(waitTime,()=>{
			ScreenManager.SetLoadTips(false, null);
			ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);
			switch ( area_data.model_type )
			{
			case ModelType.FOREST:
			case ModelType.TEMPLE:
			case ModelType.RIVER:
				AudioManager.Instance.PlayBgm(AudioManager.BGM.Quest,true);
				break;
			case ModelType.CAVE:
			case ModelType.DESERT:
			case ModelType.REMAINS:
			case ModelType.TOWER:
				AudioManager.Instance.PlayBgm(AudioManager.BGM.Quest_Suspense,true);
				break;
			}

			CheckResumeCamera();
			TaskManager.WaitAfterExec(CHECK_EVENT_WAIT,()=>{
				InputManager.IsBackKeyAccept = true;
				Window_Log.Add(StringTable.QUEST_START,false);

				if( PlayerManager.FriendData != null)
				{
					Window_Log.Add(StringTable.QUEST_FRIEND_START.Replace("<friend_name>",PlayerManager.FriendData.Name),false);
				}

				SkillManager.instance.SkillDisplay( LogDisplayTiming.DungeonEntry ,false);
				CheckEvent();
			});
		});
	}

	public void NextStraight()
	{
		// CheckTapObject runs before the coroutine's state guard, so it is called even when the
		// move is then refused.
		dungeon_map.CheckTapObject();
		StartCoroutine( _NextStraight() );
	}

	IEnumerator _NextStraight()
	{
		// Refuses the move unless input is awaited. Switching to Wait_Move at once also blocks a
		// second tap until CheckEvent sets a new state.
		if(state != State.Wait_Input){
			yield break;
		}
		state = State.Wait_Move;
		Window_WeaponSet.Instance.SetButtonCol(false);

		/// ボス手前なら開く
		if ( current_floor == area_data.floor-1)
		{

			// On the move from floor - 1 the door animation plays and the boss appears, and the
			// move waits DOOR_ANM_WAIT before the camera starts.
			AudioManager.Instance.PlaySe(AudioManager.SE.Wall,-1);
			dungeon_map.PlayAnim (DungeonMap.AnimType.DOOR);

			EnemyManager.Instance.BossApear();
			yield return new WaitForSeconds(DOOR_ANM_WAIT);
			EnemyManager.Instance.SetRenderQueue(3205);
		}
		AudioManager.Instance.PlaySe(AudioManager.SE.Dash,-1);
		// Door offsets with 5 floors: from floor 3 the move is 50 - 5 = 45, stopping short of the
		// door, and from floor 4 it is 50 + 5 = 55, so the two still cover 100. SEARCH areas
		// always move 50.
		float move = CAMERA_MOVE_UNIT;
		switch (area_data.type)
		{
		case ExcelData_DungeonArea.Type.SEARCH:
			break;

		default:				
			// ドア決定
			if ( current_floor == area_data.floor-2)
			{
				move -= CAMERA_DOOR_OFFSET;
			}
			if (current_floor == area_data.floor-1)
			{
				move += CAMERA_DOOR_OFFSET;
			}
			break;
		}

		pos_camera_fix = GetMovedPos( move );
		var tw_pos = TweenPosition.Begin(obj_camera_root,CAMERA_MOVE_WAIT,pos_camera_fix);
		tw_pos.ignoreTimeScale = false;
		/// カメラ移動
		animator_camera_main.Play( "MoveStraight" );
		// Incremented after the tween starts. The progress bar gets current_floor / floor, e.g. 2
		// / 5 = 0.4.
		current_floor++;
		UiMainGame.Instance.SetFloorValue((float)current_floor / area_data.floor);

		/// カメラ移動完了待ち
		TaskManager.WaitAfterExec(CHECK_EVENT_WAIT,()=>{
			// Sets the exact target in case the tween ended short. CheckEvent then advances
			// step_num and handles the next event.
			obj_camera_root.transform.SetLocalPosition(pos_camera_fix);
			
			/// ダンジョン離脱確認へ
			CheckEvent();
		});



	}

	/// <summary>
	/// On MAP_T_RIGHT the turn only rebuilds the map blocks. On MAP_T_LEFT it also rewrites the
	/// next two events as NONE then TREASURE_FALSE. On any other event reset_map stays false. In
	/// every case bend_map_idx advances, and the camera turns and moves one unit.
	/// </summary>
	public void NextRight()
	{
		bool reset_map = false;
		if ( dungeon_map.eventList[step_num] == DungeonMap.EventType.MAP_T_RIGHT ){
			reset_map = true;
		}
		if ( dungeon_map.eventList[step_num] == DungeonMap.EventType.MAP_T_LEFT ){
			dungeon_map.eventList[step_num+1] = DungeonMap.EventType.NONE;
			dungeon_map.eventList[step_num+2] = DungeonMap.EventType.TREASURE_FALSE;
			reset_map = true;
		}
		bend_map_idx++;
		dungeon_map.UpdateRootObjBlock (bend_map_idx,reset_map);


		// Turning right adds 90 modulo 360, so 270 becomes 0.
		camera_rot = (camera_rot + 90)%360;
		Window_WeaponSet.Instance.SetButtonCol(false);

		/// カメラ移動
		AudioManager.Instance.PlaySe(AudioManager.SE.Dash,-1);
		pos_camera_fix = GetMovedPos( CAMERA_MOVE_UNIT );
		var tw_pos = TweenPosition.Begin(obj_camera_root,CAMERA_TURN_MOVE_WAIT,pos_camera_fix);
		tw_pos.ignoreTimeScale = false;

		/// カメラ回転
		iTween.RotateTo(obj_camera_root,iTween.Hash( "y",(float)camera_rot,"time", CAMERA_TURN_MOVE_WAIT));
		animator_camera_main.Play( "MoveStraight_Turn" );
		current_floor++;
		UiMainGame.Instance.SetFloorValue((float)current_floor / area_data.floor);

		/// カメラ移動完了待ち
		TaskManager.WaitAfterExec(CHECK_EVNET_TURN_WAIT,()=>{
			obj_camera_root.transform.SetLocalPosition(pos_camera_fix);
			CheckEvent();
		});


	}

	/// <summary>
	/// Mirror of NextRight with the markers swapped: MAP_T_LEFT only rebuilds, while MAP_T_RIGHT
	/// also rewrites the next two events.
	/// </summary>
	public void NextLeft()
	{
		bool reset_map = false;
		if ( dungeon_map.eventList[step_num] == DungeonMap.EventType.MAP_T_LEFT ){
			reset_map = true;
		}
		if ( dungeon_map.eventList[step_num] == DungeonMap.EventType.MAP_T_RIGHT ){
			dungeon_map.eventList[step_num+1] = DungeonMap.EventType.NONE;
			dungeon_map.eventList[step_num+2] = DungeonMap.EventType.TREASURE_FALSE;
			reset_map = true;
		}
		bend_map_idx++;
		dungeon_map.UpdateRootObjBlock (bend_map_idx,reset_map);


		// Turning left subtracts 90 and can go negative (0 becomes -90); GetMovedPos normalises
		// the angle before matching.
		camera_rot = (camera_rot - 90)%360;
		Window_WeaponSet.Instance.SetButtonCol(false);

		/// カメラ移動
		AudioManager.Instance.PlaySe(AudioManager.SE.Dash,-1);
		pos_camera_fix = GetMovedPos( CAMERA_MOVE_UNIT );
		var tw_pos = TweenPosition.Begin(obj_camera_root,CAMERA_TURN_MOVE_WAIT,pos_camera_fix);
		tw_pos.ignoreTimeScale = false;

		/// カメラ回転
		iTween.RotateTo(obj_camera_root,iTween.Hash( "y",(float)camera_rot, "time", CAMERA_TURN_MOVE_WAIT));
		animator_camera_main.Play( "MoveStraight_Turn" );
		current_floor++;
		UiMainGame.Instance.SetFloorValue((float)current_floor / area_data.floor);


		
		/// カメラ移動完了待ち
		TaskManager.WaitAfterExec(CHECK_EVNET_TURN_WAIT,()=>{
			obj_camera_root.transform.SetLocalPosition(pos_camera_fix);
			CheckEvent();
		});

	}

	/// <summary>
	/// 指定した向きとそれに伴う座標を返す
	/// </summary>
	/// <returns>The moved position.</returns>
	/// <param name="_move">Move.</param>
	public Vector3 GetMovedPos( float _move )
	{
		// Adds _move along the axis the root faces: 0 is +z, 90 is +x, 180 is -z and 270 is -x. An
		// angle that FixRotateDeg does not turn into one of these returns the position unchanged.
		// For example, rot 90 from (0,0,100) with 50 gives (50,0,100).
		Vector3 pos = obj_camera_root.transform.localPosition;
		int camera_rot = SystemCalc.FixRotateDeg( this.camera_rot );
		switch (camera_rot)
		{
		case 0:
			pos = new Vector3(pos.x, pos.y, pos.z + _move );
			break;
		case 90:
			pos = new Vector3( pos.x + _move, pos.y, pos.z );
			break;
		case 180:
			pos = new Vector3(pos.x, pos.y, pos.z - _move );
			break;
		case 270:
			pos = new Vector3( pos.x - _move, pos.y, pos.z );
			break;
		}
		return pos;
	}

	/// <summary>
	/// 出現した物のタップ時の挙動
	/// </summary>
	/// <param name="_obj_name">Object name.</param>
	public void SetFieldEvent(string _obj_name,Vector3 _panel_pos,Vector3 _obj_pos)
	{

		// A random enemy from the area list is built at its level only to read its jewel value,
		// which the coin pickups scale from.
		int enemy_idx = UnityEngine.Random.Range(0,(area_data.list_enemy.Count-1));
		int id = area_data.list_enemy[enemy_idx].id;
		int lv = area_data.list_enemy[enemy_idx].lv;
		BattleEnemyData enemy_data = new BattleEnemyData();
		enemy_data.Set( DatabaseManager.Enemy.GetEnemyDataAtId (id) );
		enemy_data.CalcStatus( lv );

		switch (_obj_name)
		{
		case "coinGetEffect_Few":
			// The reward truncates toward zero, e.g. jewel 25 × 0.5 gives 12.
			int drop_gold1 = (int)(enemy_data.jewel * DROP_JW_RATE[0]);
			current_gold += drop_gold1;
			Window_Log.Add (StringTable.DUNGEON_FIELD_JW.Replace("<price>",drop_gold1.ToString()),false);
			break;
		// "Medium" uses rate index 1 (0.8) and "Many" uses index 2 (2.0), as SetDrop maps prefab
		// index 1 to Medium and 2 to Many.
		case "coinGetEffect_Many":
			int drop_gold2 = (int)(enemy_data.jewel * DROP_JW_RATE[2]);
			current_gold += drop_gold2;
			Window_Log.Add (StringTable.DUNGEON_FIELD_JW.Replace("<price>",drop_gold2.ToString()),false);
			break;
		case "coinGetEffect_Medium":
			int drop_gold3 = (int)(enemy_data.jewel * DROP_JW_RATE[1]);
			current_gold += drop_gold3;
			Window_Log.Add (StringTable.DUNGEON_FIELD_JW.Replace("<price>",drop_gold3.ToString()),false);
			break;
		case "coinBag":
			int drop_gold4 = (int)(enemy_data.jewel * DROP_JW_RATE[3]);
			current_gold += drop_gold4;
			Window_Log.Add (StringTable.DUNGEON_FIELD_JW.Replace("<price>",drop_gold4.ToString()),false);
			break;

		case "crystal":
			GameObject effectCrystal = EffectManager.Add_3D(EffectManager.Type.Crystal + dungeon_map.ElementIdx);
			effectCrystal.transform.position += _obj_pos;

			// Outside ORE areas a crystal gives the base id plus ElementIdx. ORE areas redraw the
			// tier from the row for area_data.id, and an id outside 0 to 4 keeps tier 0.
			int dropItem	= 7000 + dungeon_map.ElementIdx;
			if ( area_data.type == ExcelData_DungeonArea.Type.ORE)
			{
				int dropType = 0;
				switch( area_data.id )
				{
				case 0: dropType = SystemCalc.GetRandomIndex (ORE_SMALL_RATE);		break;
				case 1: dropType = SystemCalc.GetRandomIndex (ORE_MIDDLE_RATE);		break;
				case 2: dropType = SystemCalc.GetRandomIndex (ORE_HIGH_RATE);		break;
				case 3: dropType = SystemCalc.GetRandomIndex (ORE_VERY_HIGH_RATE);	break;
				case 4: dropType = SystemCalc.GetRandomIndex (ORE_MAX_RATE);		break;
				}
				switch(dropType)
				{
				case 0:		dropItem = 7000 + dungeon_map.ElementIdx;	break;
				case 1:		dropItem = 7005 + dungeon_map.ElementIdx;	break;
				case 2:		dropItem = 7010 + dungeon_map.ElementIdx;	break;
				case 3:		dropItem = 7015 + dungeon_map.ElementIdx;	break;
				}
			}
			var getObj1 = EffectManager.Add_UI(EffectManager.Type.Get_Item,Vector3.zero);
			getObj1.transform.SetLocalPosition(_panel_pos);
			getObj1.GetComponent<Effect_GetItem>().Set(dropItem,new Vector3(_panel_pos.x,_panel_pos.y + 70,_panel_pos.z));
			list_current_item.Add(dropItem);
			AudioManager.Instance.PlaySe(AudioManager.SE.MonsterCapture,-1);
			Window_Log.Add (StringTable.DUNGEON_FIELD_ITEM.Replace("<item>", DatabaseManager.Item.GetItemDataAtId(dropItem).name),false );
			AchievementManager.AddAchievementData(AchievementManager.Type.BreakOre, 1);
			break;
		case "pot":
			GameObject effectPot = EffectManager.Add_3D(EffectManager.Type.PotBreak);
			effectPot.transform.position += _obj_pos;
			
			int dropItem1	= 0;
			// Pot drops give the element-based id 80 times in 100, and otherwise one of two fixed
			// ids at 10 each.
			int[] dropProb = new int[]{ 80, 10, 10 };
			switch( SystemCalc.GetRandomIndex (dropProb) )
			{
			case 0:		dropItem1 = 7000 + dungeon_map.ElementIdx;		break;
			case 1:		dropItem1 = 6000;								break;
			case 2:		dropItem1 = 6010;								break;
			}

			var getObj2 = EffectManager.Add_UI(EffectManager.Type.Get_Item,Vector3.zero);
			getObj2.transform.SetLocalPosition(_panel_pos);
			getObj2.GetComponent<Effect_GetItem>().Set(dropItem1,new Vector3(_panel_pos.x,_panel_pos.y + 70,_panel_pos.z));
			list_current_item.Add(dropItem1);
			AudioManager.Instance.PlaySe(AudioManager.SE.MonsterCapture,-1);
			Window_Log.Add (StringTable.DUNGEON_FIELD_ITEM.Replace("<item>", DatabaseManager.Item.GetItemDataAtId(dropItem1).name),false );
			break;

		case "crystal_big":
			GameObject effectCrystalBig = EffectManager.Add_3D(EffectManager.Type.Crystal + dungeon_map.ElementIdx);
			effectCrystalBig.transform.position += _obj_pos;
			
			int dropItem2	= 7000 + dungeon_map.ElementIdx;
			if ( area_data.type == ExcelData_DungeonArea.Type.ORE)
			{
				int dropType = 0;
				switch( area_data.id )
				{
				case 0: dropType = SystemCalc.GetRandomIndex (ORE_SMALL_RATE);		break;
				case 1: dropType = SystemCalc.GetRandomIndex (ORE_MIDDLE_RATE);		break;
				case 2: dropType = SystemCalc.GetRandomIndex (ORE_HIGH_RATE);		break;
				case 3: dropType = SystemCalc.GetRandomIndex (ORE_VERY_HIGH_RATE);	break;
				case 4: dropType = SystemCalc.GetRandomIndex (ORE_MAX_RATE);		break;
				}
				switch(dropType)
				{
				case 0:		dropItem2 = 7000 + dungeon_map.ElementIdx;	break;
				case 1:		dropItem2 = 7005 + dungeon_map.ElementIdx;	break;
				case 2:		dropItem2 = 7010 + dungeon_map.ElementIdx;	break;
				case 3:		dropItem2 = 7015 + dungeon_map.ElementIdx;	break;
				}
			}
			var getObj3 = EffectManager.Add_UI(EffectManager.Type.Get_Item,Vector3.zero);
			getObj3.transform.SetLocalPosition(_panel_pos);
			getObj3.GetComponent<Effect_GetItem>().Set(dropItem2,new Vector3(_panel_pos.x,_panel_pos.y + 70,_panel_pos.z));
			list_current_item.Add(dropItem2);
			AudioManager.Instance.PlaySe(AudioManager.SE.MonsterCapture,-1);
			Window_Log.Add (StringTable.DUNGEON_FIELD_ITEM.Replace("<item>", DatabaseManager.Item.GetItemDataAtId(dropItem2).name),false );
			AchievementManager.AddAchievementData(AchievementManager.Type.BreakOre, 1);
			
			break;
		}
		// Field pickups hold Wait_Field_Obj for 0.2 seconds, then return to input with the plain
		// move layout.
		state = State.Wait_Field_Obj;
		Layout_GetInfo.Instance.RefreshData();
		UiMainGame.Instance.SetDefaultLayout();
		TaskManager.WaitAfterExec(0.2f,()=>{ 
			state = State.Wait_Input;
			UiMainGame.Instance.SetMoveLayout(DungeonMap.EventType.NONE);
		});
		UiMainGame.Instance.HideTapDisp();
	}

	/// <summary>
	/// ダンジョンクエストから出たら呼び出す
	/// </summary>
	public void DungeonQuit()
	{
		// Zeroing the enter flag makes the next SetDungeonArea start fresh instead of loading a
		// suspended run.
		Debug.Log("ダンジョンから脱出した");
		PlayerPrefs.SetInt(SAVE_IS_ENTER,0);
	}


	/// <summary>
	/// Called after each move or opening. In state Default it only opens input and leaves step_num
	/// at -1. Otherwise it saves, advances step_num by one and chooses the next state from that
	/// event.
	/// </summary>
	public void CheckEvent()
	{
		if(state == State.Default)
		{
			UiMainGame.Instance.SetMoveLayout(DungeonMap.EventType.NONE);
			state = State.Wait_Input;

			if( is_tutorial ){
				DialogManager.Instance.OpenNavigator( ()=>{} ,SceneType.TutorialIntro);
			}
			return;
		}


		// Clamp keeps the index at 0 while step_num is -1. The save runs before the increment, so
		// the record holds the step just finished. It is skipped on BOSS and WARNING steps, in
		// tutorials and in SEARCH areas.
		if (dungeon_map.eventList [ Mathf.Clamp(step_num,0,999) ] != DungeonMap.EventType.BOSS && dungeon_map.eventList [ Mathf.Clamp(step_num,0,999) ] != DungeonMap.EventType.WARNING && !is_tutorial && area_data.type != ExcelData_DungeonArea.Type.SEARCH) {
			SuspensionSave ();
		}

		step_num++;
		/// 演出、移動等の待ち合わせで画面下部メニューを消していた
		UiMainGame.Instance.SetDefaultLayout();

		switch (dungeon_map.eventList[step_num])
		{
		/// ボスを呼び出す
		case DungeonMap.EventType.BOSS:
			if( is_tutorial ){
				DialogManager.Instance.OpenNavigator( ()=>{} ,SceneType.TutorialDeathblow);
			}
			state = State.Wait_Battle;
			BattleManager.Instance.StartTurn();
			UiMainGame.Instance.SetBattleLayout();

			AudioManager.Instance.StopBgm(true);
			AudioManager.Instance.PlayBgm(AudioManager.BGM.Battle_Boss,true);


			break;
		case DungeonMap.EventType.WARNING:
			// Calls SetEncounter(true) and SetBossStandby and logs the warning, then reopens input
			// after 1 second.
			BattleManager.Instance.SetEncounter(true);
			EnemyManager.Instance.SetBossStandby();
			Window_Log.Add (StringTable.DUNGEON_BOSS_CATION,false);





			StartCoroutine(CommonLib.Method.WaitAfterExec(1.0f,()=>{ 
				state = State.Wait_Input;
				UiMainGame.Instance.SetMoveLayout(DungeonMap.EventType.NONE);
			}));
			break;
		/// 敵を呼び出す
		case DungeonMap.EventType.ENEMY:
			if( is_tutorial ){
				DialogManager.Instance.OpenNavigator( ()=>{} ,SceneType.TutorialBattle);
			}
			// DoUpdate leaves the battle state once BattleManager.IsEnd is true and no drop is
			// pending.
			state = State.Wait_Battle;
			SkillManager.instance.SkillDisplay( LogDisplayTiming.EncountEnemy ,false);
			BattleManager.Instance.SetEncounter(false);
			UiMainGame.Instance.SetBattleLayout();
			AudioManager.Instance.StopBgm(true);
			AudioManager.Instance.PlayBgm(AudioManager.BGM.Battle_Normal,true);
			break;

		/// 何もないマス
		case DungeonMap.EventType.NONE:
		case DungeonMap.EventType.HIT_TRAP:
		case DungeonMap.EventType.GET_ITEM:
		case DungeonMap.EventType.GET_GOLD:
			state = State.Wait_Input;
			UiMainGame.Instance.SetMoveLayout(DungeonMap.EventType.NONE);
			break;
		/// 曲がった
		case DungeonMap.EventType.MAP_BEND:
			state = State.Wait_Input;
			UiMainGame.Instance.SetMoveLayout(DungeonMap.EventType.MAP_BEND);
			break;
		/// T字路
		case DungeonMap.EventType.MAP_T:
		case DungeonMap.EventType.MAP_T_RIGHT:
		case DungeonMap.EventType.MAP_T_LEFT:

			state = State.Wait_Input;
			UiMainGame.Instance.SetMoveLayout(DungeonMap.EventType.MAP_T);
			break;

		case DungeonMap.EventType.TREASURE_FALSE:
			Window_Log.Add (StringTable.QUEST_LOG_TREASURE_FALSE,false);
			// Both treasure outcomes wait in Wait_Treasure with is_drop_wait set. OpenTreasure
			// clears the flag, and DoUpdate then moves on to the clear screen.
			is_drop_wait = true;
			state = State.Wait_Treasure;
			UiMainGame.Instance.SetDropWaitLayout();
			UiMainGame.Instance.ShowTapDisp(1.0f);
			break;
		case DungeonMap.EventType.TREASURE_TRUE:
			Window_Log.Add (StringTable.QUEST_LOG_TREASURE_TRUE,false);
			is_drop_wait = true;
			state = State.Wait_Treasure;
			UiMainGame.Instance.SetDropWaitLayout();
			UiMainGame.Instance.ShowTapDisp(1.0f);
			break;

		}
	}

	public void SetRetry()
	{
		PlayerManager.Instance.RetryRecovery();
		Window_Log.Add (PlayerManager.Name + StringTable.DUNGEON_DP_RETRY,false);

		UiMainGame.Instance.SetBattleLayout();
		BattleManager.Instance.ActionEnemyAttackEnd(true);
		Window_WeaponSet.Instance.RefreshData();
	}

	/// <summary>
	/// ステージからの離脱時、ステージ解放時処理
	/// </summary>
	public void Clear()
	{
		// Leaving an area clears the map and returns state to Default, so the next CheckEvent
		// opens input afresh. It also drops friend and weapon-set data.
		dungeon_map.Clear();
		state = State.Default;
		BattleManager.Instance.ResetData();
		PlayerManager.instance.FriendDataDelete();
		Window_WeaponSet.Instance.ResetData();
	}

	/// <summary>
	/// MainGameが、シーン開始時に必要とするメンバを取得する
	/// </summary>
	public void SetUp()
	{
		//アタッチされているカメラを取得
		camera_main = Camera.main;

		//カメラルートの取得
		obj_camera_root = GameObject.Find ("Root_MainCamera");

		//アタッチされているアニメーターを取得
		animator_camera_main = camera_main.gameObject.GetComponent<Animator> ();

		//グレースケール加工のフィルターをカメラから探しだして取得
		camera_filter_grayscale = camera_main.gameObject.GetComponent<UnityStandardAssets.ImageEffects.Grayscale> ();
	}

	#region Get/Set

	/// <summary>
	/// ドロップを決める
	/// </summary>
	public void SetDrop()
	{
		// Decides the drop for the enemy at step_num. It adds experience and sets is_drop_wait at
		// once, and spawns the drop after 0.2 seconds. A drop id of 0 gives coins; any other id
		// gives an item.
		int jw_type = 0;
		DungeonMap.DungeonEnemyInfo enemy_data = MainGameManager.instance.dungeon_map.enemyInfoList[MainGameManager.instance.step_num];
		int idx_drop = enemy_data.dropItemID;
		//プレイデータ更新
		TaskManager.WaitAfterExec (0.2f, () => {

			GameObject prefab = null;
			GameObject goItem = null;

			switch (idx_drop)
			{
			
			case 0:		/// 銀
				// With a skill offset of 0,0,0,0 the weights stay 60,20,15,5, so GetRandomIndex
				// returns 0 most often.
				DROP_JW_TYPE_TABLE_OFFSET = SkillManager.instance.GetGoldRate();
				int[] jw_type_table = new int[DROP_JW_TYPE_TABLE.Length];
				for (int i = 0; i < DROP_JW_TYPE_TABLE.Length; i++ )
				{
					jw_type_table[i] = DROP_JW_TYPE_TABLE[i] + DROP_JW_TYPE_TABLE_OFFSET[i];
				}
				jw_type = SystemCalc.GetRandomIndex (jw_type_table);
				switch (jw_type)
				{
				case 0:prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/coinGetEffect_Few"); 	break;
				case 1:prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/coinGetEffect_Medium");break;
				case 2:prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/coinGetEffect_Many");	break;
				case 3:prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/coinBag");				break;
				}
				// The coin bag sets its own animator flag and plays a sound after 0.3 seconds; the
				// other coin prefabs start CoinAnimationScript after 0.5 seconds.
				goItem = (GameObject)Instantiate (prefab,Vector3.zero,Quaternion.identity);
				if (jw_type == 3)
				{
					var coin_bag_anim = goItem.GetComponent<Animator>();
					coin_bag_anim.SetBool("GetCoinBag",true);
					TaskManager.WaitAfterExec(0.3f,()=>{
						AudioManager.Instance.PlaySe(AudioManager.SE.CoinTap,-1);
					});
				}
				else{
					TaskManager.WaitAfterExec(0.5f,()=>{
						CoinAnimationScript coin_anim = goItem.GetComponent<CoinAnimationScript>();
						coin_anim.DoInit();
						coin_anim.animationStart();
					});
				}

				/// 獲得ジュエルを装飾してウィンドウに表示
				int add_gold = (int)(EnemyManager.Data.jewel * DROP_JW_RATE[jw_type]);
				// Uses the rate at jw_type, e.g. jewel 40 with the coinBag rate 3.0 adds 120. The
				// log line follows at 0.6 seconds and the drop wait ends at 1.25 seconds.
				current_gold += add_gold;
				TaskManager.WaitAfterExec(0.6f,()=>{					
					Window_Log.Add (StringTable.DUNGEON_FIELD_JW.Replace("<price>",add_gold.ToString()),false);
				});
				TaskManager.WaitAfterExec(1.25f,()=>{ is_drop_wait = false; });
				
				break;
			default:

				// A MONSTER item becomes a sphere coloured by the enemy's element, and any other
				// type becomes a treasure chest. An element not listed leaves prefab null.
				var item_data = DatabaseManager.Item.GetItemDataAtId (idx_drop);
				switch(item_data.type)
				{
				/// モンスターならスフィアにして入手
				case ExcelData_Item.Type.MONSTER:

					switch (EnemyManager.Instance.EnemyData.element)
					{
					case ExcelData_Enemy.Element.FIRE:  	prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/monsterSphere_fire");	break;
					case ExcelData_Enemy.Element.WATER: 	prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/monsterSphere_water");	break;
					case ExcelData_Enemy.Element.WIND:  	prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/monsterSphere_wind");	break;
					case ExcelData_Enemy.Element.DARK:	prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/monsterSphere_dark");	break;
					case ExcelData_Enemy.Element.LIGHT:	prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/monsterSphere_light");break;
					}
					goItem = (GameObject)Instantiate (prefab,Vector3.zero,Quaternion.identity);
					goItem.name = "monsterSphere";
					goItem.GetComponent<MonsterSphere> ().SetData(idx_drop );
					AudioManager.Instance.PlaySe(AudioManager.SE.MonsterCapture,-1);


					GameObject effctObj = NGUITools.AddChild(UiMainGame.Instance.gameObject, Resources.Load("Effect/Effect_Sphere_Get") as GameObject);
					Effect_SphereGet effctClass = effctObj.GetComponent<Effect_SphereGet>();
					effctClass.Set(EnemyManager.Instance.EnemyData.element);



					break;
					
				/// それ以外なら宝箱を出力する
				default:
					prefab = (GameObject)Resources.Load ("Dungeon/FieldObject/treasureChest");
					goItem = (GameObject)Instantiate (prefab,Vector3.zero,Quaternion.identity);

					goItem.GetComponent<TreasureChest> ().SetData(idx_drop );
					goItem.name = "treasureChest";

					break;
				}
				// Item drops keep is_drop_wait set, and only OpenTreasure clears it, so battle end
				// waits for the player to collect.
				list_current_item.Add (idx_drop);
				UiMainGame.Instance.SetDropWaitLayout();		// この時点で次のStepへ進行可能
				break;
			}

			// Every drop goes under RootDynamic two units above the camera root, faces the
			// camera's angle, and bounces down two units in 0.3 seconds.
			goItem.transform.parent = RootDynamic.transform;
			goItem.transform.SetLocalPosition (new Vector3(
				RootMainCamera.LocalPos().x,
				RootMainCamera.LocalPos().y + 2.0f,
				RootMainCamera.LocalPos().z)
			);
			goItem.transform.SetLocalRotationY( camera_rot );
			goItem.name += "[Drop]";

			var down_view = TweenPosition.Begin(goItem,0.3f,new Vector3(
				goItem.LocalPos().x,
				goItem.LocalPos().y - 2.0f,
				goItem.LocalPos().z)
			);

			down_view.method = UITweener.Method.BounceIn;
			down_view.ignoreTimeScale = false;
		});

		// Experience is added at once with the skill multiplier and truncated, e.g. 30 × 1.5 = 45.
		// is_drop_wait is set here, before the delayed spawn, so DoUpdate cannot end the battle in
		// the gap.
		current_exp += (int)(EnemyManager.Data.exp * SkillManager.instance.UpExpRate() );
		is_drop_wait = true; 

	}


	/// <summary>
	/// 宝箱を開けてドロップした
	/// </summary>
	public void OpenTreasure()
	{
		// Clears the drop wait, which lets DoUpdate finish a battle or move a treasure step to the
		// clear screen.
		is_drop_wait = false;
	}
		

	public void DebugDropSet(int dropNo = 0){
		debugDropNo = dropNo;
	}

	#endregion

	#region Update
	/// <summary>
	/// Polls the state each frame. Opening, input and move states update the UI and map. Battle
	/// waits for the battle end and the drop wait, and treasure waits for the drop wait to clear.
	/// </summary>
	public override void DoUpdate()
	{
		switch (state)
		{

		case State.Default:
	 		/// 基本ステート
			break;
		case State.Wait_Opening:
		case State.Wait_Input:
		case State.Wait_Move:
			UiMainGame.Instance.DoUpdate();
			dungeon_map.DoUpdate();
			break;

		/// 戦闘中
		case State.Wait_Battle:

			UiMainGame.Instance.DoUpdate();
			// Nothing happens until BattleManager reports the end and no drop is pending.
			if( !BattleManager.IsEnd || is_drop_wait )
			{
				/// 戦闘処理中
			} 
			else 
			{
				/// 戦闘終了
				Layout_GetInfo.Instance.RefreshData();
				AudioManager.Instance.StopBgm( false );

				/// クリアしてたら
				if ( current_floor == area_data.floor )
				{
					// Reaching area_data.floor clears the area. The enter flag and SAVE_IS_ENTER
					// are zeroed so no suspended run remains, clear music plays, and the clear
					// layout follows after 0.5 seconds.
					state = State.Wait_Clear;
					isDungeonEnter = false; /// [中断復帰] [再開フラグ]
					PlayerPrefs.SetInt( SAVE_IS_ENTER , 0 );	/// [中断復帰] [保存解放]
					AudioManager.Instance.StopBgm(true);
					AudioManager.Instance.PlayBgm(AudioManager.BGM.Clear,false);
					if( is_tutorial ){
						SaveDataManager.Instance.SetTutorialData(0,(int)TutorialState.DisplayStatus.CLEAR);
					}

					// Quest data is recorded when the clear layout appears. For the last area in
					// area_list, one specific dungeon name also sets IsReleseBossArea.
					TaskManager.WaitAfterExec (0.5f,()=>{
						UiMainGame.Instance.SetClearLayout(current_exp,current_gold);

						// クリアデータガチャ解放　一度だけ通る処理
						if(SaveDataManager.Instance.SetQuestData(current_dungeon_name,area_data.id))
						{
							// ボスエリアクリアしたら
							if(area_list.list_dungeon_area_data[area_list.list_dungeon_area_data.Count-1].id==AreaData.id)
							{
								bool isTower = DatabaseManager.DungeonArea.IsTowerDataAtName(current_dungeon_name);
								if(SystemCalc.CheckMatch(current_dungeon_name,"嵐の塔"))
								{
									Scene_Home.Instance.IsReleseBossArea = true;
								}
							}
						}
					});
				} 
				else 
				{
					// Any other floor means the battle was on the way: input returns with the
					// model type's field BGM.
					AudioManager.Instance.StopBgm(false);
					state = State.Wait_Input;	
					UiMainGame.Instance.SetMoveLayout(DungeonMap.EventType.NONE);
					switch ( area_data.model_type )
					{
					case ModelType.FOREST:
					case ModelType.TEMPLE:
					case ModelType.RIVER:
						AudioManager.Instance.PlayBgm(AudioManager.BGM.Quest,true);
						break;
					case ModelType.CAVE:
					case ModelType.DESERT:
					case ModelType.REMAINS:
					case ModelType.TOWER:
						AudioManager.Instance.PlayBgm(AudioManager.BGM.Quest_Suspense,true);
						break;
					}
				}
			}

			break;
		case State.Wait_Field_Obj:
		case State.Wait_Drop:

			break;
		case State.Wait_Clear:
			UiMainGame.Instance.DoUpdate();
			break;

		case State.Wait_Treasure:
			if ( !is_drop_wait  ) {
				state = State.Wait_Clear;
				AudioManager.Instance.StopBgm(true);
				AudioManager.Instance.PlayBgm(AudioManager.BGM.Clear,false);
				TaskManager.WaitAfterExec (0.5f,()=>{
					UiMainGame.Instance.SetClearLayout(current_exp, current_gold);
					// Only a TREASURE_TRUE step calls SetQuestData; TREASURE_FALSE reaches the
					// clear screen without it.
					if(dungeon_map.eventList[step_num] == DungeonMap.EventType.TREASURE_TRUE){
						SaveDataManager.Instance.SetQuestData(current_dungeon_name,area_data.id);
					}
				});
			}
			break;
		}
	}
	#endregion

	#region Save_Data

	/// <summary>
	/// 中断セーブ
	/// </summary>
	public void SuspensionSave(bool _is_admission = false)
	{
		// The enter and admission flags are written first even when no run is active, so a save
		// outside a dungeon leaves SAVE_IS_ENTER at 0.
		PlayerPrefs.SetInt( SAVE_IS_ENTER , ( isDungeonEnter ? 1 : 0 ) );
		PlayerPrefs.SetInt( SAVE_IS_ADMISSION , ( _is_admission ? 1 : 0 ) );
		if( !isDungeonEnter){
			return;
		}

		Debug.Log("保存");

		/// [イベントの保存]
		string str_dungeon_event = string.Empty;
		for (int j = 0; j < dungeon_map.eventList.Length; j++) {
			string load_cell_event = string.Empty;
			// Gold and item pickups already passed (index up to step_num) are stored as NONE, so
			// they are not offered again after a load.
			if (j<=step_num && (dungeon_map.eventList[j] == DungeonMap.EventType.GET_GOLD || dungeon_map.eventList[j] == DungeonMap.EventType.GET_ITEM)) {
				// タップ済み物質のイベントなし情報で保存。勝利報酬で取得したアイテム/銀は、ここに入らない。
				load_cell_event = ((int)DungeonMap.EventType.NONE).ToString();
			}
			else{
				load_cell_event = ((int)dungeon_map.eventList[j]).ToString();
			}
			str_dungeon_event += load_cell_event;
			str_dungeon_event += (j != dungeon_map.eventList.Length - 1) ? ",": string.Empty;
		}

		/// [敵データの保存]
		string str_dungeon_enemy = string.Empty;
		for (int i = 0; i < dungeon_map.enemyInfoList.Length; i++) {
			DungeonMap.DungeonEnemyInfo enemy_data = dungeon_map.enemyInfoList[i];
			// Each enemy is stored as id:lv:drop with entries joined by commas, e.g. 3:5:0,4:6:2
			// for two enemies.
			str_dungeon_enemy += 
				enemy_data.enemyId.ToString() 		+ ":" +	/// エネミーの種類
					enemy_data.enemyLv.ToString() 	+ ":" +	/// エネミーのレベル
					enemy_data.dropItemID.ToString();		/// エネミーのドロップ
			str_dungeon_enemy += (i != dungeon_map.enemyInfoList.Length - 1) ? ",": string.Empty;
		}

		/// [武器ゲージ]
		string str_weapon_gage = string.Empty;
		for (int i = 0; i < PlayerManager.instance.array_weapon_sp.Length; i++) {
			// F3 keeps three decimals per gauge, with a point whatever the device's culture, so the
			// commas between them stay the only ones. SuspensionLoad parses these in order into an
			// array sized by array_weapon_sp, so the saved count must not exceed that length.
			str_weapon_gage     += PlayerManager.instance.array_weapon_sp [i].ToString("F3", CultureInfo.InvariantCulture);
			str_weapon_gage     += (i != PlayerManager.instance.array_weapon_sp.Length - 1) ? ",": string.Empty;
		}

		/// [採取アイテム]
		string str_get_item = string.Empty;
		for (int i = 0; i < list_current_item.Count; i++) {
			str_get_item += list_current_item[i].ToString();
			str_get_item += (i != list_current_item.Count - 1) ? ",": string.Empty;
		}

		/// [フレンドデータ]
		string str_friend_data = string.Empty;
		if (PlayerManager.FriendData != null) {
			str_friend_data = FileConv.ToString<FriendData>(PlayerManager.FriendData);
		}
		
		/// 文字列でセーブ
		PlayerPrefs.SetString (SAVE_DUNGEON_EVENT,str_dungeon_event);
		PlayerPrefs.SetString (SAVE_DUNGEON_ENEMY,str_dungeon_enemy);
		PlayerPrefs.SetString (SAVE_WEPON_GAGE,str_weapon_gage);
		PlayerPrefs.SetString (SAVE_GET_ITEM,str_get_item);
		PlayerPrefs.SetString ( SAVE_AILMENT , PlayerManager.instance.status_ailment.ToString() );
		// Area id comes before dungeon id in this pair.
		PlayerPrefs.SetString( SAVE_AREA_STAGE , area_id.ToString() +","+ dungeon_id.ToString() );
		PlayerPrefs.SetString( SAVE_HP_MP , PlayerManager.HpCurrent.ToString() + "," + PlayerManager.MpCurrent.ToString() );
		PlayerPrefs.SetString( SAVE_DUNGEON_NAME , current_dungeon_name );
		PlayerPrefs.SetString(SAVE_FRIEND_DATA,str_friend_data);

		/// INTでセーブ
		PlayerPrefs.SetInt( SAVE_STEP_NUM , step_num );
		// step_num is the step CheckEvent had just finished when it saved; after SuspensionLoad
		// restores it, the next CheckEvent advances from there.
		PlayerPrefs.SetInt( SAVE_GET_GOLD , current_gold );
		PlayerPrefs.SetInt( SAVE_GET_EXP , current_exp );
		PlayerPrefs.SetInt(SAVE_CURRENT_FLOOR , current_floor );
		PlayerPrefs.SetInt ( SAVE_AILMENT , (int)PlayerManager.instance.status_ailment );

		// Save writes the values to storage immediately rather than waiting for the application to
		// quit.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 中断データ復帰
	/// </summary>
	public void SuspensionLoad(){
		Debug.Log("中断ロード");

		// is_resume is true unless the record came from the entry save made with _is_admission
		// true. A resumed run places the camera at its step and starts in Wait_Move.
		is_resume = (PlayerPrefs.GetInt(SAVE_IS_ADMISSION,0) == 0);

		/// [武器ゲージの状態]
		string[] write_data_weapon = PlayerPrefs.GetString ( SAVE_WEPON_GAGE , "0,0,0" ).Split(',');
		// The array is sized by the player's gauge count and filled from the saved list in order.
		// With no saved gauges the default string gives three zeros.
		float[] load_data_weapon = new float[PlayerManager.instance.array_weapon_sp.Length];
		for (int i = 0; i < write_data_weapon.Length; i++) {
			load_data_weapon [i] = float.Parse (write_data_weapon [i], CultureInfo.InvariantCulture);
		}
		PlayerManager.instance.SetWeponSp (load_data_weapon);

		/// [HP/MPの状態]
		string[] write_data_hp_mp = PlayerPrefs.GetString (SAVE_HP_MP,"300,150").Split(',');
		// Without a saved value, HP and MP default to 300 and 150.
		int load_data_hp = int.Parse(write_data_hp_mp[0]);
		int load_data_mp = int.Parse(write_data_hp_mp[1]);
		PlayerManager.instance.SetHpCurrent(load_data_hp);
		PlayerManager.instance.SetMpCurrent(load_data_mp);

		/// [ステップ]
		step_num = PlayerPrefs.GetInt(SAVE_STEP_NUM,0);

		/// [獲得した経験値]
		current_exp = PlayerPrefs.GetInt(SAVE_GET_EXP,0);

		/// [獲得した銀貨]
		current_gold = PlayerPrefs.GetInt(SAVE_GET_GOLD,0);

		/// [前回のフロアまでの区間数]
		current_floor = PlayerPrefs.GetInt(SAVE_CURRENT_FLOOR,0);

		/// [敵イベント列走査]
		string[] write_data_event = PlayerPrefs.GetString ( SAVE_DUNGEON_EVENT ).Split (','); // カンマで区切られたデータをスライス
		// Each saved integer is cast back to EventType, so the enum's numeric values must stay as
		// they were when the record was written.
		DungeonMap.EventType[] data_event_type = new DungeonMap.EventType[write_data_event.Length]; // マップの進行切り替え用配列
		for (int i = 0; i < write_data_event.Length; i++) {
			data_event_type[i] = (DungeonMap.EventType)int.Parse( write_data_event[i] ); // 文字列をEnumとして取得配列へ入れる
		}
		dungeon_map.SetEventList ( data_event_type ); // ダンジョンクラスへイベント帳をセット
	
		/// [敵情報走査]
		string[] write_data_enemy = PlayerPrefs.GetString ( SAVE_DUNGEON_ENEMY ).Split (',');
		DungeonMap.DungeonEnemyInfo[] data_enemy_info = new DungeonMap.DungeonEnemyInfo[write_data_enemy.Length];
		// Each id:lv:drop entry is split on colons into a new DungeonEnemyInfo, kept in saved
		// order.
		for (int i = 0; i < write_data_enemy.Length; i++) {
			DungeonMap.DungeonEnemyInfo enemy_info = new DungeonMap.DungeonEnemyInfo ();
			string[] write_data_enemy_info = write_data_enemy [i].Split (':');
			enemy_info.enemyId = int.Parse (write_data_enemy_info [0]);
			enemy_info.enemyLv = int.Parse (write_data_enemy_info [1]);
			enemy_info.dropItemID = int.Parse (write_data_enemy_info [2]);

			data_enemy_info [i] = enemy_info;

			Debug.Log(enemy_info.dropItemID);
		}
		dungeon_map.SetEnemyList (data_enemy_info);
	
		/// [取得アイテムデータの走査]
		string[] write_data_get_item = PlayerPrefs.GetString ( SAVE_GET_ITEM ).Split (',');
		list_current_item.Clear();
		// An empty saved list splits into one empty string, which this test skips so no parse is
		// attempted.
		if (write_data_get_item [0] != string.Empty) {
			for (int i = 0; i < write_data_get_item.Length; i++) {
				list_current_item.Add (int.Parse (write_data_get_item [i]));
			}
		}
		
		/// [異常状態の復帰]
		int write_status_ailment = PlayerPrefs.GetInt(SAVE_AILMENT,0);
		PlayerManager.instance.status_ailment = (BattleManager.StatusAilment)write_status_ailment;

		/// [コンテニュー時再開時]
		if (is_resume) {
			// Step 3 puts the camera root at z = 4 × 50 = 200 on the default x and y, and
			// CheckResumeCamera then moves it on from there.
			obj_camera_root.transform.SetLocalPosition (new Vector3 (MAIN_CAMERA_DEF.x, MAIN_CAMERA_DEF.y, (step_num + 1) * CAMERA_MOVE_UNIT));
			state = State.Wait_Move;
		}

		/// [フレンドシステム]
		string write_friend_data = PlayerPrefs.GetString(SAVE_FRIEND_DATA);
		// An empty string means no friend was saved; otherwise FileConv rebuilds the friend data.
		if(write_friend_data == string.Empty){
			PlayerManager.FriendData = null;
		}
		else{
			FriendData frienddata = FileConv.ToObject<FriendData>(write_friend_data);
			PlayerManager.FriendData = frienddata;
		}
		
		/// [フレンドシステムの使用]
		UiMainGame.Instance.ResumeSetFriend();

		/// [進捗率とボタンの配置]
		UiMainGame.instance.SetSliderValue ((float)current_floor / area_data.floor);
		Layout_GetInfo.Instance.RefreshData();
	}
	#endregion
}
