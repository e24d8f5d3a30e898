/*
 * Builds a corridor-shaped dungeon area from one area record and keeps its objects updated during
 * play. Create sets fog and a map effect, then fills eventList and enemyInfoList with one slot per
 * floor unless isSuspension is true, in which case SetEventList and SetEnemyList must run first.
 * It then lays out decorations through SetAreaObject, floor tiles through SetBaseMap and pickups
 * through SetFieldObject. Each builder steps its position one 50-unit block with GetModelPos and
 * recurses into side branches at bends and junctions. Objects go under MainGameManager.RootMap or
 * RootDynamic. DoUpdate, UpdateDynamicObj and UpdateRootObjBlock switch them on and off by camera
 * distance or block, and Clear destroys them.
 */
using UnityEngine;


using System.Collections.Generic;

using CommonLib;



/// <summary>
/// The builders share eventList, current_area_data, res_path and element_idx, all of which Create
/// sets before any builder runs; DoUpdate overrides the BaseTask per-frame method.
/// </summary>
public class DungeonMap : BaseTask
{

	/// <summary>角度タイプ</summary>
	public enum AngleType
	{
		/// <summary>
		/// The values are degrees. GetModelPos casts the normalized rotation straight to this enum,
		/// so each member must keep its exact angle or blocks stop moving in that direction.
		/// </summary>
		FRONT = 0,			// 正面
		RIGHT = 90,			// 右
		BACK = 180,			// 後ろ
		LEFT = 270,			// 左
	}


	/// <summary>イベントタイプ</summary>
	public enum EventType
	{
		/// <summary>
		/// Order matters for the first eight members. Create casts the index chosen from an
		/// eight-entry weight array straight to EventType, so index 0 is NONE, 6 is GET_ITEM and 7
		/// is GET_GOLD, and the slots labelled as roads map to START, MAP_BEND and MAP_T.
		/// </summary>
		NONE,				// ナシ
		START,				// スタート
		/// <summary>
		/// A bend at slot i turns tile i+1 into a bend piece, and SetBaseMap and the area builders
		/// spawn two side branches from it.
		/// </summary>
		MAP_BEND,			// マップが曲がっている
		MAP_T,				// マップがT字になっている
		ENEMY,				// 敵が出る
		HIT_TRAP,			// トラップ
		GET_ITEM,			// アイテム取得
		GET_GOLD,			// ゴールド取得
		/// <summary>
		/// In SEARCH areas these sit at even slots. In SetBaseMap the named side gets the
		/// continuing corridor, and the other side gets a two-tile dead end with a false chest.
		/// </summary>
		MAP_T_RIGHT,		// 分かれ道(右)
		MAP_T_LEFT,			// 分かれ道(左)
		/// <summary>
		/// Create never writes this value; SetBaseMap puts it only into a copied list for the
		/// dead-end side of a junction.
		/// </summary>
		TREASURE_FALSE,		// 宝箱(偽)
		TREASURE_TRUE,		// 宝箱(本物)
		/// <summary>
		/// Placed at floor-2, just before the boss. The area builders put the boss door at this
		/// slot, and in most area types its enemy info copies the last list_enemy entry.
		/// </summary>
		WARNING,
		/// <summary>
		/// The value 99 lies outside the 0 to 7 range that the weighted fill casts from, so only
		/// explicit writes in Create place it.
		/// </summary>
		BOSS = 99			// ボス
	}


	/// <summary>敵情報</summary>
	public class DungeonEnemyInfo
	{
		// ダンジョンでは事前にエネミーファイルを作らない
		// 乱数による無地獄な階層対策にゲーム上でエネミーを生成した時点で生成したエネミーをこちらに登録し再現性を高める
		public int enemyId;				// エネミーID
		/// <summary>
		/// Create stores an entry for every slot except in SEARCH areas, so enemyId and enemyLv
		/// stay 0 on slots that are neither ENEMY nor WARNING.
		/// </summary>
		public int enemyLv;				// エネミーレベル
		/// <summary>
		/// 0 means no drop. Create writes 0 when the weighted roll lands on the no-drop slot, and
		/// otherwise writes the item_id of the chosen drop entry.
		/// </summary>
		public int dropItemID;		    // 敵をたおしたら出るアイテム
	}


	/// <summary>モデルアニメ</summary>
	public enum AnimType
	{
		/// <summary>
		/// PlayAnim handles only this value and opens every door collected during the last Create.
		/// </summary>
		DOOR,		// ドア
	}



	/// <summary>敵情報のリスト</summary>
	public DungeonEnemyInfo[] enemyInfoList;

	/// <summary>イベント情報のリスト</summary>
	public EventType[] eventList;


	// 初期位置用の定義
	private readonly Vector3	POS_START			= Vector3.zero;		// 開始位置
	/// <summary>
	/// Length of one corridor block. GetModelPos moves exactly this far per step, IsHitCheckEnemy
	/// spaces block centres 50 apart on z, and decoration offsets stay within ±OFFSET_MODEL/2 so
	/// they remain inside one block.
	/// </summary>
	private readonly float		OFFSET_MODEL		= 50.0f;			// 微調整値

	// 余分に床を敷き詰める値
	private readonly int		DEPTH_MOCK_FLOOR	= 2;

	// 配置物用の定義
	private readonly int		OBS_TRY_MAX			= 5;				// 配置試行回数
	/// <summary>
	/// This is a const, unlike its readonly neighbours, because IsHitCheckEnemy uses it as a
	/// default parameter value, which must be a compile-time constant.
	/// </summary>
	private const float			CHECK_ENEMY_RAD		= 10.0f;			// 敵判定の半径
	/// <summary>
	/// Radius for keeping decorations apart in IsHitCheckObs. Field pickups use the smaller
	/// CHECK_FIELD_OBJ_RAD, so they can sit closer to other objects.
	/// </summary>
	private readonly float		CHECK_OBS_RAD		= 3.0f;				// 配置物判定の半径
	private readonly float		CHECK_FIELD_OBJ_RAD	= 0.5f;				// フィールド物判定の半径
	/// <summary>
	/// Passed with a second radius of 1.0 when UpdateDynamicObj and DoUpdate decide whether a
	/// hidden dynamic object is near enough to the camera to switch on.
	/// </summary>
	private readonly float		CHECK_FAR_RAD		= 200.0f;			// フィールド物を生成し始める距離
	/// <summary>
	/// Used to auto-collect [Drop] objects, and with second radii of 30 and 25 to mark or show
	/// tappable pickups near the camera.
	/// </summary>
	private readonly float		CHECK_DELETE_RAD	= 5.0f;				// ドロップ物を取れる距離

	// 宝箱の倍率
	private readonly float TREASURE_TRUE_GOLD_MAG = 30.0f;
	/// <summary>
	/// Chest values scale with player level. A true chest passes level*28*TREASURE_TRUE_GOLD_MAG
	/// and level*TREASURE_EXP_BASE*1.06*TREASURE_TRUE_EXP_MAG as the third and fourth SetData
	/// arguments, and a false chest passes the same terms without the two MAG factors. At level 10
	/// the third argument is 8400 for a true chest against 280 for a false one.
	/// </summary>
	private readonly float TREASURE_EXP_BASE = 50.0f;
	private readonly float TREASURE_TRUE_EXP_MAG = 10.0f;

	/// <summary>
	/// Passed to SkillManager.AddApend in Create. The returned x and y become the upper roll limits
	/// for the enemy-id ranges 10 to 14 and 5 to 9.
	/// </summary>
	private readonly float ENEMY_MUNIMUNI = 0.01f;
	private readonly float ENEMY_MUNIRIN = 0.008f;

	/// <summary>
	/// Constant roll limits in Create. A roll below 0.001 picks enemy id 146, and a roll from 0.001
	/// up to 0.005 picks 145, both at player level and never in TUTORIAL areas.
	/// </summary>
	private readonly float METAL_KESERAN = 0.005f;
	private readonly float GOLD_KESERAN = 0.001f;




	// private変数
	private ExcelData_DungeonArea.DungeonAreaData current_area_data;		// 現在のダンジョンエリアデータ
	/// <summary>
	/// Filled by the WARNING case of each area builder and emptied at the start of Create, so
	/// PlayAnim only reaches doors of the current build.
	/// </summary>
	private List<Animator>	list_anim_door;									// ドアのアニメーション

	/// <summary>
	/// Running position of the main corridor in Create. Each SetBaseMap call returns the next block
	/// position, which is stored back here.
	/// </summary>
	private Vector3 pos_base;

	/// <summary>
	/// Resource folder chosen by model type in Create and prefixed to every map-piece
	/// Resources.Load. A model type with no case leaves the previous value in place.
	/// </summary>
	private string res_path;
	private readonly float POS_MAP_EFFECT_Z = 40f;
	/// <summary>
	/// Created under the camera root in Create, and destroyed both before a rebuild and in Clear,
	/// so only the latest effect stays referenced.
	/// </summary>
	private GameObject obj_map_effect;
	/// <summary>
	/// Element of the reference enemy minus one. It indexes every ColorTable array, so element 1
	/// maps to entry 0.
	/// </summary>
	private int element_idx;

    /// <summary>
    /// Rolled again on each Create. Only SetObject_Tower reads it, to choose which way pillars,
    /// windows and torches face.
    /// </summary>
    private bool is_base_flip;

	/// <summary>
	/// 属性のインデックス
	/// </summary>
	public int ElementIdx{
		get{return element_idx;}
	}



	/// <summary>
	/// アニメの再生
	/// </summary>
	/// <param name="_type">アニメタイプ</param>
	public void PlayAnim(AnimType _type)
	{
		// Sets the doorOpen parameter on each Animator gathered from the WARNING doors.
		switch(_type)
		{
		case AnimType.DOOR:
			foreach(Animator anim in list_anim_door){
				anim.SetBool("doorOpen",true);
			}
			break;
		}
	}


	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="_area_data">エリアデータ</param>
	public void Create(ExcelData_DungeonArea.DungeonAreaData _area_data, bool isSuspension = false)
	{
		
		// リスト生成
		if(list_anim_door == null)
			list_anim_door = new List<Animator>();

		// すでにディクショナリに登録されていた場合は削除
		list_anim_door.Clear();

		// カレントのエリアデータ
		current_area_data = _area_data;



		// エネミーのデータを知る --------------------------
		Color ifog = new Color();

		// The last list_enemy entry is the reference enemy. Its element picks the fog and effect
		// colours here, and it later fills the WARNING slot, so list_enemy must not be empty.
		ExcelData_DungeonArea.EnemyData enemy_info = current_area_data.list_enemy[current_area_data.list_enemy.Count-1];
		int id = enemy_info.id;

		// エネミーのデータを取得
		ExcelData_Enemy.EnemyData dataEnemy = DatabaseManager.Enemy.GetEnemyDataAtId(id);
		// Elements start at 1, so element 3 becomes index 2 for every ColorTable lookup.
		element_idx = (int)dataEnemy.element - 1;



		// リソースのディレクトリを決定
		switch(current_area_data.model_type)
		{
		// Each model type sets the resource folder and takes the fog colour from its own table
		// with the same element index. A type with no case keeps the old res_path and leaves ifog
		// at the default Color.
		case ExcelData_DungeonArea.ModelType.CAVE:
			this.res_path = "Dungeon/Cave/";
			ifog = ColorTable.Fog_Cave_Color[(int)dataEnemy.element-1];
			break;
		case ExcelData_DungeonArea.ModelType.FOREST:
			this.res_path = "Dungeon/Forest/";
			ifog = ColorTable.Fog_Forest_Color[(int)dataEnemy.element-1];
			break;
		case ExcelData_DungeonArea.ModelType.TEMPLE:
			this.res_path = "Dungeon/Temple/";
			ifog = ColorTable.Fog_Temple_Color[(int)dataEnemy.element-1];
			break;
		case ExcelData_DungeonArea.ModelType.DESERT:
			this.res_path = "Dungeon/Desert/";
			ifog = ColorTable.Fog_Desert_Color[(int)dataEnemy.element-1];
			break;
		case ExcelData_DungeonArea.ModelType.TOWER:
			this.res_path = "Dungeon/Tower/";
			ifog = ColorTable.Fog_Tower_Color[(int)dataEnemy.element-1];
			break;
		case ExcelData_DungeonArea.ModelType.REMAINS:
			this.res_path = "Dungeon/Remains/";
			ifog = ColorTable.Fog_Remain_Color[(int)dataEnemy.element-1];
			break;
		case ExcelData_DungeonArea.ModelType.RIVER:
			this.res_path = "Dungeon/River/";
			ifog = ColorTable.Fog_River_Color[(int)dataEnemy.element-1];
			break;
		}

		// Fog and camera background share one colour, so geometry fading into the fog matches the
		// cleared background.
		RenderSettings.fogColor = ifog;							// 霧色の指定
		RenderSettings.fogDensity = 0.008f;						// 霧濃度(百:1.0, 千:0.1, 万:0.01, 十万:0.001)
		Camera.main.backgroundColor = ifog;						// 背景色


		// マップエフェクトの設定
		if(obj_map_effect != null){
			// Removing the old effect first keeps repeated Create calls from stacking effects
			// under the camera root.
			GameObject.Destroy(obj_map_effect);
		}
		// Every model folder needs a mapEffect prefab. The prefab's local x and y are kept, and
		// only z is forced to POS_MAP_EFFECT_Z.
		GameObject framework = (GameObject)Resources.Load(res_path + "mapEffect");
		obj_map_effect = NGUITools.AddChild(MainGameManager.ObjRootCamera, framework);
		// Tinted per element with the same element_idx that chose the fog.
		obj_map_effect.GetComponent<ParticleSystem>().startColor = ColorTable.Map_Effect_Color[element_idx];
		obj_map_effect.transform.SetLocalPosition(framework.LocalPos());
		obj_map_effect.transform.SetLocalPositionZ(POS_MAP_EFFECT_Z);
		// The _3D layer must exist in the project; LayerMask.NameToLayer returns -1 for an unknown
		// name.
		obj_map_effect.layer = LayerMask.NameToLayer ("_3D");

		// With isSuspension true, the generation below is skipped and the eventList and
		// enemyInfoList already held are reused, so SetEventList and SetEnemyList or an earlier
		// Create must have filled them. The layout after this block reads eventList either way.
		if(!isSuspension){
			// イベントリストを作る
			int num_event = current_area_data.floor;
			// Slot i describes block i of the main corridor. The layout loops later run
			// DEPTH_MOCK_FLOOR blocks past the last slot, and those extra blocks have no event.
			eventList = new EventType[num_event];
			// いったん未定で埋める
			for(int i=0; i<eventList.Length; i++){
				eventList[i] = EventType.NONE;
			}

			// エリアタイプごとにイベント数を調整する
			switch(current_area_data.type)
			{
			// These thirteen types share one recipe: a weight table for the gaps, random enemies
			// in the first floor-3 slots, WARNING and BOSS at the end, at most one bend, and then
			// items, gold or nothing in the remaining gaps.
			case ExcelData_DungeonArea.Type.NORMAL:
			case ExcelData_DungeonArea.Type.WEEK_ORE:
			case ExcelData_DungeonArea.Type.WEEK_GOLD:
			case ExcelData_DungeonArea.Type.MUNI_VILLAGE:
			case ExcelData_DungeonArea.Type.EXPERIENCE:
			case ExcelData_DungeonArea.Type.ORE:
			case ExcelData_DungeonArea.Type.REINBOW_ORE:
			case ExcelData_DungeonArea.Type.FIX_WEPON_SWORD:
			case ExcelData_DungeonArea.Type.FIX_WEPON_LARGESWORD:
			case ExcelData_DungeonArea.Type.FIX_WEPON_DAGGER:
			case ExcelData_DungeonArea.Type.FIX_WEPON_SPEAR:
			case ExcelData_DungeonArea.Type.FIX_WEPON_AX:
			case ExcelData_DungeonArea.Type.FIX_WEPON_MAGIC:
				// ゴールド・アイテム出現率を計算する
				float gold_rate = SkillManager.Instance.GetGoldEncountRate() + SkillManager.Instance.GetItemEncountRate();
				float null_rate = 3 - gold_rate;

				// Eight weights indexed like EventType 0 to 7. Every outer type here has an inner
				// case that replaces this array before the fill uses it.
				int[] ratio_of_map = new int[8];
				switch(current_area_data.type){
				case ExcelData_DungeonArea.Type.NORMAL:
				case ExcelData_DungeonArea.Type.EXPERIENCE:
				case ExcelData_DungeonArea.Type.FIX_WEPON_SWORD:
				case ExcelData_DungeonArea.Type.FIX_WEPON_LARGESWORD:
				case ExcelData_DungeonArea.Type.FIX_WEPON_DAGGER:
				case ExcelData_DungeonArea.Type.FIX_WEPON_SPEAR:
				case ExcelData_DungeonArea.Type.FIX_WEPON_AX:
				case ExcelData_DungeonArea.Type.FIX_WEPON_MAGIC:
					ratio_of_map = new int[]{ (int)(null_rate / 3.0f * 100.0f),	// ナシ
						0,																		// 道
						0,																		// 道
						0,																		// 道
						0,																		// エネミー
						0,																		// トラップ
						(int)(SkillManager.Instance.GetItemEncountRate() / 3.0f * 100.0f),		// アイテム
						(int)(SkillManager.Instance.GetGoldEncountRate() / 3.0f * 100.0f),		// ゴールド
					};
					break;
				case ExcelData_DungeonArea.Type.WEEK_ORE:
					// Halves the NONE weight, doubles items and cuts gold to a fifth. With both
					// rates at 1.0 the table is {16,0,0,0,0,0,66,6}.
					ratio_of_map = new int[]{ (int)(null_rate / 3.0f * 50.0f),					// ナシ
						0,														// 道
						0,														// 道
						0,														// 道
						0,														// エネミー
						0,	
						(int)(SkillManager.Instance.GetItemEncountRate() / 3.0f * 200.0f),		// アイテム
						(int)(SkillManager.Instance.GetGoldEncountRate() / 3.0f * 20.0f),		// ゴールド
					};
					break;
				case ExcelData_DungeonArea.Type.WEEK_GOLD:
					// The mirror of WEEK_ORE: with both rates at 1.0 it gives {16,0,0,0,0,0,6,66}.
					ratio_of_map = new int[]{ (int)(null_rate / 3.0f * 50.0f),					// ナシ
						0,														// 道
						0,														// 道
						0,														// 道
						0,														// エネミー
						0,														// トラップ
						(int)(SkillManager.Instance.GetItemEncountRate() / 3.0f * 20.0f),		// アイテム
						(int)(SkillManager.Instance.GetGoldEncountRate() / 3.0f * 200.0f),		// ゴールド
					};
					break;
				case ExcelData_DungeonArea.Type.MUNI_VILLAGE:		// むにむにの里です
					// Slot 0 (NONE) carries the only nonzero weight, so skill rates have no effect
					// on the fill in this area.
					ratio_of_map = new int[]{20,	// ナシ
						0,														// 道
						0,														// 道
						0,														// 道
						0,														// エネミー
						0,														// トラップ
						0,		// アイテム
						0,		// ゴールド
					};
					break;
				case ExcelData_DungeonArea.Type.ORE:
					// Constant weights that ignore skill rates: 10 for NONE against 90 for
					// GET_ITEM.
					ratio_of_map = new int[]{10,	// ナシ
													0,	// 道
													0,	// 道
													0,	// 道
													0,	// エネミー
													0,	// トラップ
													90,		// アイテム
													0,		// ゴールド
					};
					break;
				case ExcelData_DungeonArea.Type.REINBOW_ORE:
					// Same shape as ORE with a lower item weight: 50 against 10 for NONE.
					ratio_of_map = new int[]{10,	// ナシ
						0,	// 道
						0,	// 道
						0,	// 道
						0,	// エネミー
						0,	// トラップ
						50,		// アイテム
						0,		// ゴールド
					};
					break;
				}



		


				// 道の数
				int path_num = 3;
				// 道の配置値を知る
				int event_num = current_area_data.floor;
				event_num -= path_num;

				// 配置状況管理用の変数
				int[] ratio = new int[event_num];

				for(int i = 0; i < event_num; i++)
				{
					// 999 marks a slot that has no rank yet; assigned ranks run from 0 to
					// event_num-1.
					ratio[i] = 999;
				}


				// ランダムに配置の順番を決める
				int count = 0;
				// Draws random slots until it finds an unranked one and gives it the next rank,
				// which ends in a random permutation of 0 to event_num-1. The int overload of
				// Random.Range excludes its upper bound, so every draw is a valid slot.
				while(count < event_num)
				{
					int rand = UnityEngine.Random.Range(0, event_num);
					if(ratio[rand] == 999){
						ratio[rand] = count;
						count ++;
					}
				}


				// エネミーを配置する
				int enemy_num = current_area_data.enemy_num;
				// The area's enemy count is scaled by the skill rate and truncated: 4 enemies at
				// rate 1.5 give 6, and at rate 0.8 give 3.
				enemy_num = (int)( SkillManager.Instance.GetEnemyEncountRate() * enemy_num );

				// Slots whose rank is below enemy_num become ENEMY. When enemy_num is not
				// negative, exactly min(enemy_num, event_num) randomly chosen slots hold enemies.
				for(int i=0; i<ratio.Length; i++){
					if( ratio[i] < enemy_num ){
						eventList[i] = EventType.ENEMY;
					}
				}
				// Written after the enemy pass. These two slots lie outside the ranked range, so
				// no enemy is overwritten.
				eventList[current_area_data.floor - 2] = EventType.WARNING;				// ボスの手前で警告
				eventList[current_area_data.floor - 1] = EventType.BOSS;				// ボスを配置
				// 道の曲がりを配置する
				for(int i=2; i<eventList.Length-5; i++){
					if( eventList[i] == EventType.NONE)
					{
						if( UnityEngine.Random.value <= 0.5f)
						{
							eventList[i] = EventType.MAP_BEND;
							break;
						}
					}
				}

				// 空の部分にアイテム・ナシ・ゴールドを配置する
				for(int i=0; i<eventList.Length; i++){
					if( eventList[i] == EventType.NONE){
						// ランダムなアイテム系オブジェクト
						int rand = SystemCalc.GetRandomIndex( ratio_of_map );
						eventList[i] = (EventType)rand;
					}
				}							
					
				break;
			// Set layout: with floor 4 the list is GET_ITEM, ENEMY, WARNING, BOSS. The writes to
			// slots 0 and 1 come last, so with floor 3 or less they replace WARNING or BOSS.
			case ExcelData_DungeonArea.Type.TUTORIAL:
				eventList[current_area_data.floor - 2] = EventType.WARNING;				// ボスの手前で警告
				eventList[current_area_data.floor - 1] = EventType.BOSS;				// ボスを配置
				eventList[1] = EventType.ENEMY;
				eventList[0] = EventType.GET_ITEM;
				break;
			// Every slot except the last two becomes ENEMY. The enemy-info pass reads
			// list_enemy[i] for these slots, so the table needs at least floor-1 rows, in slot
			// order.
			case ExcelData_DungeonArea.Type.BOSS:
				eventList[current_area_data.floor - 2] = EventType.WARNING;				// ボスの手前で警告

				eventList[current_area_data.floor - 1] = EventType.BOSS;				// ボスを配置
				// 空の部分をエネミーで埋める
				for(int i=0; i<eventList.Length; i++){
					if( eventList[i] == EventType.NONE){
						eventList[i] = EventType.ENEMY;
					}
				}
				break;
			// No boss here: the true chest sits at floor-2 and the final slot stays NONE. Even
			// slots from 2 to Length-5 become a random left or right junction, such as slots 2, 4
			// and 6 when floor is 12, and all other slots stay NONE.
			case ExcelData_DungeonArea.Type.SEARCH:
				eventList[current_area_data.floor - 2] = EventType.TREASURE_TRUE;		// 本物宝箱をこのタイミングで配置
				eventList[current_area_data.floor - 1] = EventType.NONE;				// ボスは配置しない

				// 分かれ道をランダムに配置
				for(int i=2; i<eventList.Length-4; i++)
				{
					if( i % 2 == 0 ){
						eventList[i] = UnityEngine.Random.Range(0,2) == 1? EventType.MAP_T_LEFT: EventType.MAP_T_RIGHT;
					}
				}
				break;
			}




			// 「敵予告する為のデータ作成する為の工程01」
			enemyInfoList = new DungeonEnemyInfo[eventList.Length];

			// Index into list_enemy of the previous normal enemy. Starting at 0 also steers the
			// first pick away from entry 0.
			int last_enemy_idx = 0;
			int enemy_idx = 0;
			Vector2 addVector2 = SkillManager.Instance.AddApend(ENEMY_MUNIRIN, ENEMY_MUNIMUNI);
			float munirin_rate = addVector2.x;
			float munimuni_rate = addVector2.y;

			for( int i = 0; i < eventList.Length; i++){
				DungeonEnemyInfo new_enemy_info = new DungeonEnemyInfo();

				switch(current_area_data.type)
				{
				case ExcelData_DungeonArea.Type.NORMAL:
				case ExcelData_DungeonArea.Type.WEEK_ORE:
				case ExcelData_DungeonArea.Type.WEEK_GOLD:
				case ExcelData_DungeonArea.Type.MUNI_VILLAGE:
				case ExcelData_DungeonArea.Type.EXPERIENCE:
				case ExcelData_DungeonArea.Type.ORE:	
				case ExcelData_DungeonArea.Type.REINBOW_ORE:
				case ExcelData_DungeonArea.Type.FIX_WEPON_SWORD:
				case ExcelData_DungeonArea.Type.FIX_WEPON_LARGESWORD:
				case ExcelData_DungeonArea.Type.FIX_WEPON_DAGGER:
				case ExcelData_DungeonArea.Type.FIX_WEPON_SPEAR:
				case ExcelData_DungeonArea.Type.FIX_WEPON_AX:
				case ExcelData_DungeonArea.Type.FIX_WEPON_MAGIC:
				case ExcelData_DungeonArea.Type.TUTORIAL:


					// One roll per ENEMY slot. Every special branch excludes TUTORIAL, so tutorial
					// enemies always come from the area table.
					if( eventList[i] == EventType.ENEMY)
					{
						float rand = UnityEngine.Random.value;

						// The thresholds are tested in rising order on one roll: 0.001, then
						// 0.005, then munimuni_rate, then munirin_rate. Each branch therefore takes only the band
						// above the previous limit, and reordering the checks changes the odds.
						if(rand < GOLD_KESERAN && current_area_data.type != ExcelData_DungeonArea.Type.TUTORIAL)
						{
							new_enemy_info.enemyId = 146;		// これ暗黙知
							new_enemy_info.enemyLv = PlayerManager.BaseStatus.level;	// 味方と同じレベルを設定することにした
						}
						else if (rand < METAL_KESERAN && current_area_data.type != ExcelData_DungeonArea.Type.TUTORIAL)
						{
							new_enemy_info.enemyId = 145;		// これ暗黙知
							new_enemy_info.enemyLv = PlayerManager.BaseStatus.level;	// 味方と同じレベルを設定することにした
						}
						else if (rand < munimuni_rate && current_area_data.type != ExcelData_DungeonArea.Type.TUTORIAL)
						{
							// Random.Range(5,10) yields ids 5 to 9, and Random.Range(10,15) in the
							// next branch yields 10 to 14.
							new_enemy_info.enemyId = UnityEngine.Random.Range(5,10);		// むにむに
							new_enemy_info.enemyLv = PlayerManager.BaseStatus.level;	// 味方と同じレベルを設定することにした
						}
						else if (rand < munirin_rate && current_area_data.type != ExcelData_DungeonArea.Type.TUTORIAL)
						{
							new_enemy_info.enemyId = UnityEngine.Random.Range(10,15);		// むにむに
							new_enemy_info.enemyLv = PlayerManager.BaseStatus.level;	// 味方と同じレベルを設定することにした
						}
						else{

							// 敵の登場するエネミーIDをランダムに設定
							int _loop = 0;
							// Draws from indices 0 to Count-2 because the int overload excludes
							// its upper bound, so the last entry, the reference enemy, never
							// appears as a normal enemy. Up to 10 draws try to avoid repeating the
							// previous pick, after which a repeat is kept. With Count 4 the
							// choices are 0, 1 and 2.
							do{
								_loop ++;
								enemy_idx = UnityEngine.Random.Range(0, current_area_data.list_enemy.Count - 1);
							}while(enemy_idx == last_enemy_idx && _loop < 10);

							// 敵をたおしたら出るものを決める
							List<ExcelData_Enemy.DropData> drop_list = new List<ExcelData_Enemy.DropData>();


							// The drop pool is the enemy's own drops followed by each field-drop
							// group it lists. Field drops are looked up with
							// EnemyManager.Instance.Enemy_Lv, not with the level this slot will
							// use.
							ExcelData_Enemy.EnemyData dataEnemy1 = DatabaseManager.Enemy.GetEnemyDataAtId(current_area_data.list_enemy[enemy_idx].id);
							foreach(ExcelData_Enemy.DropData data in dataEnemy1.list_drop){
								drop_list.Add(data);
							}

							foreach(int n in dataEnemy1.list_dropfield_id){
								List<ExcelData_Enemy.DropData> field_drops = DatabaseManager.DropField.GetDropFieldId(EnemyManager.Instance.Enemy_Lv, n);
								foreach(ExcelData_Enemy.DropData data1 in field_drops){
									drop_list.Add(data1);
								}
							}



							// Logging only: the loop prints each drop id and collects item names
							// without changing drop_list.
							string debugStr1 = string.Empty;

							for(int drop_idx =0; drop_idx < drop_list.Count; drop_idx ++)
							{
								Debug.Log("ドロップID" + drop_list[drop_idx].item_id);
								debugStr1 += DatabaseManager.Item.GetItemDataAtId(drop_list[drop_idx].item_id).name;
							}
							Debug.Log(debugStr1);


							// ドロップ率の計算
							float calc_drop_rate = 0;
							// Slot 0 holds the weight for no drop, and slot k holds drop_list[k-1].
							// For drop rates of 10 and 5, the array becomes {85, 10, 5}.
							float[] drop_rate = new float[drop_list.Count+1];

							for(int drop_num = 1; drop_num < drop_list.Count+1; drop_num ++)
							{
								drop_rate[drop_num] = drop_list[drop_num - 1].rate_drop;	// ドロップ率
								calc_drop_rate += drop_list[drop_num - 1].rate_drop;		// ドロップ率
							}


							// 何も出ない割合
							float null_rate = 100f - calc_drop_rate;

							drop_rate[0] = null_rate;

							// ドロップを決める
							int random_result;
							random_result = SystemCalc.GetRandomIndex(drop_rate);

							Debug.Log("選ばれたのは" + random_result);

							// Index k maps back to drop_list[k-1] because slot 0 is reserved for
							// no drop.
							if(random_result != 0){
								new_enemy_info.dropItemID = drop_list[random_result - 1].item_id;
							}else{
								new_enemy_info.dropItemID = 0;
							}

							// Updated only on this branch, so special enemies do not take part in
							// the repeat check.
							last_enemy_idx = enemy_idx;

							// Normal enemies take id and level from the area table row. The
							// special branches above use the player level instead.
							new_enemy_info.enemyId = current_area_data.list_enemy[enemy_idx].id;		// これ暗黙知
							new_enemy_info.enemyLv = current_area_data.list_enemy[enemy_idx].lv;	    // これ暗黙しち

						}
					}
					else if(eventList[i] == EventType.WARNING)
					{
						// The WARNING slot copies the reference enemy from the last row. The BOSS
						// slot gets no id in this pass and keeps the zero defaults.
						new_enemy_info.enemyId = current_area_data.list_enemy[current_area_data.list_enemy.Count-1].id;		// これ暗黙知
						new_enemy_info.enemyLv = current_area_data.list_enemy[current_area_data.list_enemy.Count-1].lv;	    // これ暗黙しち
					}


					// 「敵予告する為のデータ作成する為の工程03」
					Debug.Log("Add→    id:" + new_enemy_info.enemyId + "    lv:" + new_enemy_info.enemyLv);

					// 作成したエネミー情報をディクショナリに登録
					enemyInfoList[i] = new_enemy_info;
					break;

				case ExcelData_DungeonArea.Type.BOSS:


					// Rows are read by slot index, so in BOSS areas list_enemy row i belongs to
					// slot i, including the WARNING slot at floor-2.
					if(eventList[i]==EventType.ENEMY || eventList[i] == EventType.WARNING){
						new_enemy_info.enemyId = current_area_data.list_enemy[i].id;		// これ暗黙知
						new_enemy_info.enemyLv = current_area_data.list_enemy[i].lv;	    // これ暗黙しち
					}

					// 作成したエネミー情報をディクショナリに登録
					// Every slot gets one, as in the other area types; the boss's drop reads its own.
					enemyInfoList[i] = new_enemy_info;
					break;
				}

			}
		}


		// Starts two blocks behind the origin because the loop below begins at index -1 and
		// SetBaseMap steps one block before placing. Tile -1 lands at z -50, tile 0 at z 0 and
		// tile i at z 50*i.
		pos_base = new Vector3(POS_START.x, POS_START.y, POS_START.z-OFFSET_MODEL*2);
		// Random.Range(0,2) returns 0 or 1, so each build has an even chance of either tower
		// orientation.
		is_base_flip = UnityEngine.Random.Range(0,2)==1 ? true: false;

		// マップオブジェクトを生成
		SetAreaObject(current_area_data.model_type);


		// フィールドのオブジェクトを生成

		bool kabe_ok = false;
		// Runs from one block before the start to DEPTH_MOCK_FLOOR blocks after the last slot, so
		// indices -1 to 11 for floor 10, all at rotation 0 and block index 0. It stops right after
		// the tile that follows the first junction, and the branches that SetBaseMap built for
		// that junction continue from there.
		for(int i=-1; i<current_area_data.floor+DEPTH_MOCK_FLOOR; i++)
		{
			pos_base = SetBaseMap(eventList, i, pos_base, 0, 0);
			// i > 0 keeps eventList[i-1] in range, and tiles past the end of the list cannot stop
			// the loop early.
			if(i > 0 && i < eventList.Length){
				EventType dataKabeCheck = eventList[i-1];
				if(dataKabeCheck  == EventType.MAP_T_RIGHT || dataKabeCheck  == EventType.MAP_T_LEFT ||  dataKabeCheck == EventType.MAP_T){
					kabe_ok = true;
				}
			}
			// SetFieldObject steps its own copy one more block, so pickups for slot i sit one
			// block ahead of tile i. For slot 3 the tile is at z 150 and the pickup root at z 200,
			// the same place SetAreaObject uses for index 3.
			SetFieldObject(i, pos_base, 0, 0);
			if(kabe_ok)break;
		}
			

			

			
		
		// 床タイルをスタティック
		StaticBatchingUtility.Combine(MainGameManager.RootMap);

		// 動的生成オブジェクトを全て非表示
		foreach(Transform child in MainGameManager.RootDynamic.transform){
			// Hides every dynamic object except roots tagged [Fix], which are the WARNING door
			// roots. The cave BOSS torch root has no tag, so it is hidden too, and
			// UpdateDynamicObj right after turns on whatever is within range of the camera.
			if(child.name.IndexOf("[Fix]")<0)
				child.gameObject.SetActive(false);
		}

		// 不要なアセットを解放
		Resources.UnloadUnusedAssets();

		UpdateDynamicObj();
		// Shows the terrain tiles of blocks -1, 0 and 1. With the treasure flag it also shows only
		// the chests tagged for block 0, the main corridor.
		UpdateRootObjBlock(0, true);

		// 「敵予告する為のデータ作成する為の工程04」
		string results = "【" + current_area_data.name + "】 イベントの順番" + '\n';  
		// Debug summary only. It walks the first floor slots, so a resumed build must also hold at
		// least floor entries in both lists.
		results += "START" ;


		for(int i = 0; i < current_area_data.floor; i ++)
		{
			results +=  "→" + eventList[i];
			if(eventList[i] == EventType.ENEMY || eventList[i] == EventType.BOSS)
			{
				results += "(" + DatabaseManager.Enemy.GetEnemyDataAtId(enemyInfoList[i].enemyId).name + "  D:" + DatabaseManager.Item.GetItemDataAtId(enemyInfoList[i].dropItemID).name + ")";
			}

		}

		Debug.Log(results);	
	}
		
		
		
		

	/// <summary>
	/// イベントリストを設定
	/// </summary>
	/// <param name="_eventType">イベントタイプ</param>
	public void SetEventList(EventType[] _eventType)
	{
		// Copies into a new array, so later changes to the caller's array do not reach the map;
		// its length sets how many slots the layout uses.
		eventList = new EventType[_eventType.Length];
		for(int i=0; i<eventList.Length; i++){
			eventList[i] = _eventType[i];
		}
	}

	/// <summary>
	/// エネミーリストを設定
	/// </summary>
	/// <param name="_enemyInfo">エネミーリスト</param>
	public void SetEnemyList(DungeonEnemyInfo[] _enemyInfo)
	{
		// Only the array is new. DungeonEnemyInfo is a class, so the entries are the caller's
		// objects, and edits to them are shared.
		enemyInfoList = new DungeonEnemyInfo[_enemyInfo.Length];
		for(int i=0; i<enemyInfoList.Length; i++){
			enemyInfoList[i] = _enemyInfo[i];
		}
	}

	/// <summary>
	/// 地形のマップを作る
	/// </summary>
	/// <param name="_event_list"></param>
	/// <param name="_idx"></param>
	/// <param name="_pos"></param>
	/// <returns></returns>
	private Vector3 SetBaseMap(EventType[] _event_list, int _idx, Vector3 _pos, int _rot, int _block_idx)
	{
		// 初期位置を修正
		_pos = GetModelPos(_pos, _rot);

		// 基本設定は直線
		string str_bend = "straight";

		// 曲がった
		if( _idx > 0 && _idx < _event_list.Length-1 && _event_list[_idx-1] == EventType.MAP_BEND){
			// The tile shape comes from the previous slot: a bend or junction at slot i-1 turns
			// tile i into the piece that opens sideways. These checks need _idx below Length-1,
			// and each later match in this method overwrites str_bend, so the boss check has the
			// last word.
			str_bend = "bend";
			
		}

		// T字
		if( _idx > 0 && _idx < _event_list.Length-1 && _event_list[_idx-1] == EventType.MAP_T){
			// Plain, right and left junctions all use the same T piece; only the branch building
			// further down differs.
			str_bend = "T";
		}
		if( _idx > 0 && _idx < _event_list.Length-1 && _event_list[_idx-1] == EventType.MAP_T_RIGHT){
			str_bend = "T";
		}
		if( _idx > 0 && _idx < _event_list.Length-1 && _event_list[_idx-1] == EventType.MAP_T_LEFT){
			str_bend = "T";
		}


		// 本物宝箱
		if( _idx > 0 && _idx < _event_list.Length && _event_list[_idx-1] == EventType.TREASURE_TRUE){
			// A true chest slot puts the chest on this tile and turns the tile into a dead end.
			// The chest goes under RootDynamic, named with the block index, so UpdateRootObjBlock
			// can show it only for its own block.
			GameObject framework = (GameObject)Resources.Load("Dungeon/FieldObject/treasureChest");
			GameObject asset = (GameObject)Instantiate(
				framework,
				Vector3.zero,
				Quaternion.identity);

			TreasureChest data = asset.GetComponent<TreasureChest>();
			data.SetData(50000, false, (int)(PlayerManager.BaseStatus.level * 28.0f * TREASURE_TRUE_GOLD_MAG),(int)(PlayerManager.BaseStatus.level * TREASURE_EXP_BASE * 1.06f * TREASURE_TRUE_EXP_MAG));

			asset.name = "treasureChest[Treasure]" + _block_idx;
			asset.transform.parent = MainGameManager.RootDynamic.transform;	// 所属を親
			asset.transform.SetLocalPosition(_pos);
			asset.transform.SetLocalRotationY(_rot);

			str_bend = "NoPasage";
		}

		// 偽宝箱行き止まり
		if( _idx > 0 && _idx < _event_list.Length && _event_list[_idx-1] == EventType.TREASURE_FALSE){
			// On the copied list built for a junction's dead-end side, this turns the second
			// branch tile into the dead-end piece.
			str_bend = "NoPasage";
		}

		// The tile two after the boss slot uses a T piece. With floor 10 the boss is slot 9, so
		// tile 11, the last extra tile, becomes T.
		if( _idx > DEPTH_MOCK_FLOOR && (_idx - DEPTH_MOCK_FLOOR) < _event_list.Length && _event_list[_idx-DEPTH_MOCK_FLOOR] == EventType.BOSS){
			str_bend = "T";
		}


		// 床タイル本体
		GameObject obj_terrain1 = (GameObject)Resources.Load(res_path+str_bend);
		// Tiles go under RootMap so static batching covers them. The _terrain_Block suffix lets
		// IsHitCheckObs skip tiles and lets UpdateRootObjBlock switch them per block.
		GameObject asset_terrain1 = NGUITools.AddChild(MainGameManager.RootMap, obj_terrain1);
		asset_terrain1.name += "_terrain_Block"+_block_idx;

		asset_terrain1.transform.SetLocalPosition(_pos);
		// In C#, -90 % 360 is -90, so left turns keep a negative angle; the modulo only wraps
		// positive turns past 360.
		asset_terrain1.transform.SetLocalRotationY(_rot%360);


		// エネミーカラーを適応する
		if(DebugManager.is_dungeon_color)
		{
			switch(current_area_data.model_type)
			{
			case ExcelData_DungeonArea.ModelType.CAVE:
				asset_terrain1.GetComponentInChildren<MeshRenderer> ().sharedMaterial.color = ColorTable.Map_Cave_Color [element_idx];
				break;
			case ExcelData_DungeonArea.ModelType.FOREST:
				asset_terrain1.GetComponentInChildren<MeshRenderer> ().sharedMaterial.color = ColorTable.Map_Forest_Color [element_idx];
				break;
			case ExcelData_DungeonArea.ModelType.TEMPLE:
				asset_terrain1.GetComponentInChildren<MeshRenderer> ().sharedMaterial.color = ColorTable.Map_Temple_Color [element_idx];
				break;
			case ExcelData_DungeonArea.ModelType.DESERT:
				asset_terrain1.GetComponentInChildren<MeshRenderer> ().sharedMaterial.color = ColorTable.Map_Desert_Color [element_idx];
				break;
			case ExcelData_DungeonArea.ModelType.REMAINS:
				asset_terrain1.GetComponentInChildren<MeshRenderer> ().sharedMaterial.color = ColorTable.Map_Remain_Color [element_idx];
				break;
			case ExcelData_DungeonArea.ModelType.TOWER:
				asset_terrain1.GetComponentInChildren<MeshRenderer> ().sharedMaterial.color = ColorTable.Map_Tower_Color [element_idx];
				break;
			case ExcelData_DungeonArea.ModelType.RIVER:
				asset_terrain1.GetComponentInChildren<MeshRenderer> ().sharedMaterial.color = ColorTable.Map_River_Color [element_idx];
				// River tiles carry a separate River_river child, whose material gets its own
				// water tint.
				asset_terrain1.transform.FindChild("River_river").GetComponent<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Water_Color [element_idx];
				break;
			}
		}
		else{
			asset_terrain1.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = Color.white;
		}


		// 曲がり
		if( _idx > 0 && _idx < _event_list.Length-1 && _event_list[_idx-1] == EventType.MAP_BEND){
			Vector3 temp_pos1 = _pos;
			Vector3 temp_pos2 = _pos;
			for(int j=_idx+1; j<current_area_data.floor + DEPTH_MOCK_FLOOR; j++)
			{
				temp_pos1 = SetBaseMap(_event_list, j, temp_pos1, _rot + 90, _block_idx + 1);
				temp_pos2 = SetBaseMap(_event_list, j, temp_pos2, _rot - 90, _block_idx + 1);
			}
		}



		// 枝分かれ右
		if( _idx > 0 && _idx < _event_list.Length-1 && _event_list[_idx-1] == EventType.MAP_T_RIGHT){


			// The named side gets the real corridor. It keeps placing tiles until the tile after
			// the next junction, where the nested call has already started that junction's own
			// branches.
			Vector3 temp_pos1 = _pos;
			bool kabe_ok = false;
			for(int j=_idx+1; j<current_area_data.floor + DEPTH_MOCK_FLOOR; j++){
				temp_pos1 = SetBaseMap(_event_list, j, temp_pos1, _rot + 90, _block_idx+1);
				if((j-1) < _event_list.Length){
					EventType dataKabeCheck = _event_list[j-1];
					if(dataKabeCheck  == EventType.MAP_T_RIGHT || dataKabeCheck  == EventType.MAP_T_LEFT || dataKabeCheck == EventType.MAP_T){
						kabe_ok = true;
					}
				}
				if(kabe_ok)break;
			}

			kabe_ok = false;
			// The dead-end side reads a copy in which this slot is NONE and the next is
			// TREASURE_FALSE, so its first tile is straight and its second is a dead end. The
			// guard _idx < Length-1 keeps _idx+1 in range.
			EventType[] fake_event_list = new EventType[_event_list.Length];
			for(int j=0; j<fake_event_list.Length; j++){
				fake_event_list[j] = _event_list[j];
			}
			// 偽の宝箱(1マス)を配置
			fake_event_list[_idx] = EventType.NONE;
			fake_event_list[_idx+1] = EventType.TREASURE_FALSE;

			Vector3 temp_pos2 = _pos;
			for(int j=_idx+1; j<current_area_data.floor + DEPTH_MOCK_FLOOR; j++)
			{
				temp_pos2 = SetBaseMap(fake_event_list, j, temp_pos2, _rot - 90, _block_idx+1);
				if((j-1) < fake_event_list.Length){
					EventType dataTreasureCheck = fake_event_list[j-1];
					// Spawns the false chest on the dead-end tile and stops, so this side is
					// always two tiles long.
					if(dataTreasureCheck == EventType.TREASURE_FALSE){
						GameObject framework = (GameObject)Resources.Load("Dungeon/FieldObject/treasureChest");
						GameObject asset = (GameObject)Instantiate(
							framework,
							Vector3.zero,
							Quaternion.identity);

						TreasureChest data = asset.GetComponent<TreasureChest>();
						data.SetData(7020, true, (int)(PlayerManager.BaseStatus.level * 28.0f),(int)(PlayerManager.BaseStatus.level * TREASURE_EXP_BASE * 1.06f ));

						asset.name = "treasureChest[Treasure]" + (_block_idx+1);
						asset.transform.parent = MainGameManager.RootDynamic.transform;	// 所属を親
						asset.transform.SetLocalPosition(temp_pos2);
						asset.transform.SetLocalRotationY(_rot - 90);

						kabe_ok = true;
					}
				}
				if(kabe_ok)break;
			}
		}


		// 枝分かれ左
		if( _idx > 0 && _idx < _event_list.Length-1 && _event_list[_idx-1] == EventType.MAP_T_LEFT){

			// Mirror of the right junction: the real corridor turns -90 and the false-chest branch
			// turns +90.
			Vector3 new_pos = _pos;
			bool kabe_ok = false;
			for(int j=_idx+1; j<current_area_data.floor + DEPTH_MOCK_FLOOR; j++){
				new_pos = SetBaseMap(_event_list, j, new_pos, _rot - 90, _block_idx+1);
				if((j-1) < _event_list.Length){
					EventType dataKabeCheck = _event_list[j-1];
					if(dataKabeCheck  == EventType.MAP_T_RIGHT || dataKabeCheck  == EventType.MAP_T_LEFT || dataKabeCheck == EventType.MAP_T){
						kabe_ok = true;
					}
				}
				if(kabe_ok)break;
			}


			kabe_ok = false;
			EventType[] fake_event_list = new EventType[_event_list.Length];
			for(int j=0; j<fake_event_list.Length; j++){
				fake_event_list[j] = _event_list[j];
			}
			// 偽の宝箱(1マス)を配置
			fake_event_list[_idx] = EventType.NONE;
			fake_event_list[_idx+1] = EventType.TREASURE_FALSE;


			Vector3 temp_pos2 = _pos;
			for(int j=_idx+1; j<current_area_data.floor+DEPTH_MOCK_FLOOR; j++)
			{
				temp_pos2 = SetBaseMap(fake_event_list, j, temp_pos2, _rot + 90, _block_idx+1);
				if((j-1) < fake_event_list.Length){
					EventType dataTreasureCheck = fake_event_list[j-1];
					if(dataTreasureCheck == EventType.TREASURE_FALSE){
						GameObject framework = (GameObject)Resources.Load("Dungeon/FieldObject/treasureChest");
						GameObject asset = (GameObject)Instantiate(
							framework,
							Vector3.zero,
							Quaternion.identity);

						TreasureChest data = asset.GetComponent<TreasureChest>();
						data.SetData(7020, true, (int)(PlayerManager.BaseStatus.level * 28.0f),(int)(PlayerManager.BaseStatus.level * TREASURE_EXP_BASE * 1.06f ));

						asset.name = "treasureChest[Treasure]" + (_block_idx+1);
						asset.transform.parent = MainGameManager.RootDynamic.transform;	// 所属を親
						asset.transform.SetLocalPosition(temp_pos2);
						asset.transform.SetLocalRotationY(_rot + 90);

						kabe_ok = true;
					}
				}
				if(kabe_ok)break;
			}
		}



		// Returns the stepped position, which the caller passes into the next call to chain blocks
		// together.
		return _pos;
	}


	/// <summary>
	/// Lays decorations for indices 0 to floor, which is floor+1 blocks, starting from POS_START,
	/// so index i sits at z 50*(i+1). checkCollider counts the junctions passed so far; only the
	/// cave builder receives it, as _block_idx, which it merely passes on raised by one.
	/// </summary>
	private void SetAreaObject(ExcelData_DungeonArea.ModelType _type)
	{
		Vector3 _pos = POS_START;
		int checkCollider = 0;

		// 地形を順番に配置
		for(int i=0; i<current_area_data.floor+DEPTH_MOCK_FLOOR-1; i++)
		{
			switch(_type)
			{
			case ExcelData_DungeonArea.ModelType.CAVE:
				_pos = SetObject_Cave(i, _pos, 0, checkCollider);
				break;
			case ExcelData_DungeonArea.ModelType.FOREST:
				_pos = SetObject_Forest(i, _pos, 0);
				break;
			case ExcelData_DungeonArea.ModelType.TEMPLE:
				_pos = SetObject_Temple(i, _pos, 0);
				break;
			case ExcelData_DungeonArea.ModelType.TOWER:
				_pos = SetObject_Tower(i, _pos, 0);
				break;
			case ExcelData_DungeonArea.ModelType.REMAINS:
				_pos = SetObject_Remains(i, _pos, 0);
				break;
			case ExcelData_DungeonArea.ModelType.DESERT:
				_pos = SetObject_Desert(i, _pos, 0);
				break;
			case ExcelData_DungeonArea.ModelType.RIVER:
				_pos = SetObject_River(i, _pos, 0);
				break;

			}

			// The loop reaches one index past a list of floor entries, so the slot lookup is
			// guarded.
			if(i<eventList.Length){
				switch(eventList[i])
				{
				case EventType.MAP_BEND:
				case EventType.MAP_T:
				case EventType.MAP_T_RIGHT:
				case EventType.MAP_T_LEFT:
					checkCollider += 1;	
					break;
				}
			}

		}
	}


	/// <summary>
	/// 洞窟エリアオブジェクト
	/// </summary>
	/// <param name="_idx">インデックス</param>
	/// <param name="_pos">座標</param>
	/// <param name="_rot">回転</param>
	/// <param name="_block_idx">ブロックインデックス</param>
	/// <returns></returns>
	private Vector3 SetObject_Cave(int _idx, Vector3 _pos, int _rot, int _block_idx)
	{
		// 初期位置を修正
		_pos = GetModelPos(_pos, _rot);


		// 臨時イベントを見る
		if(_idx < eventList.Length)
		{
			// WARNING and BOSS add their objects and then still fall through to the rock
			// decoration. Bends and junctions build only their branches and return, so those
			// blocks get no rocks.
			switch(eventList[_idx])
			{

			case EventType.WARNING:
				// The [Fix] tag keeps this door root from being hidden at the end of Create, and
				// the door's Animator is collected for PlayAnim.
				GameObject res_framework1 = new GameObject("root_cave_fix_objs[Fix]");
				res_framework1.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework1.transform.SetLocalPosition(_pos);


				// あいてbossroom
				GameObject res_door1 = (GameObject)Resources.Load(res_path+"door");
				GameObject door1 = (GameObject)Instantiate(
					res_door1,
					Vector3.zero,
					Quaternion.identity);

				door1.transform.parent = res_framework1.transform;
				door1.transform.SetLocalPosition(Vector3.zero);
				list_anim_door.Add(door1.GetComponent<Animator>());

				door1.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Cave_Color[element_idx];

				res_framework1.transform.SetLocalRotationY(_rot);
				break;

			case EventType.BOSS:
				// This root has no [Fix] tag, so Create hides it. The torches appear only once
				// UpdateDynamicObj or DoUpdate finds the root within range of the camera.
				GameObject res_framework = new GameObject("root_cave_fix_objs");
				res_framework.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework.transform.SetLocalPosition(_pos);


				// 灯り
				GameObject res_torch = (GameObject)Resources.Load("Dungeon/FieldObject/torch");
				GameObject asset_left_torch = (GameObject)Instantiate(
					res_torch,
					Vector3.zero,
					Quaternion.identity);

				asset_left_torch.transform.parent = res_framework.transform;
				asset_left_torch.transform.SetLocalPosition(-5.0f,0.0f, 10.0f);
				// Torches are created inactive and switched on through TaskManager.WaitAfterExec
				// with zero delay rather than within this call.
				asset_left_torch.SetActive(false);
				// トーチに火を入れる処理
				TaskManager.WaitAfterExec(0.0f, ()=>{ asset_left_torch.SetActive(true); });

				// 灯り
				GameObject asset_right_torch = (GameObject)Instantiate(
					res_torch,
					Vector3.zero,
					Quaternion.identity);

				asset_right_torch.transform.parent = res_framework.transform;
				asset_right_torch.transform.SetLocalPosition(5.0f,0.0f, 10.0f);
				asset_right_torch.SetActive(false);
				// トーチに火を入れる処理
				TaskManager.WaitAfterExec(0.0f, ()=>{ asset_right_torch.SetActive(true); });

				res_framework.transform.SetLocalRotationY(_rot);
				break;

			case EventType.MAP_BEND:
			case EventType.MAP_T:
				// A plain MAP_T is decorated like a bend, with both sides running to the last
				// extra index.
				Vector3 temp_pos = _pos;
				Vector3 temp_pos1 = _pos;
				for(int j=_idx+1; j<current_area_data.floor + DEPTH_MOCK_FLOOR; j++)
				{
					temp_pos = SetObject_Cave(j, temp_pos, _rot + 90, _block_idx+1);
					temp_pos1 = SetObject_Cave(j, temp_pos1, _rot - 90, _block_idx+1);
				}
				return _pos;
			// A junction decorates only the open side, turned -90 for left and +90 for right, and
			// stops after the tile that follows the next junction. The dead-end side with the
			// false chest gets no rocks.
			case EventType.MAP_T_LEFT:

				Vector3 new_pos = _pos;
				bool kabe_ok = false;
				for(int j=_idx+1; j<current_area_data.floor+DEPTH_MOCK_FLOOR; j++)
				{
					new_pos = SetObject_Cave(j, new_pos, _rot - 90, _block_idx+1);
					kabe_ok = false;
					if((j-1) < eventList.Length){
						EventType dataKabeCheck = eventList[j-1];
						if(dataKabeCheck  == EventType.MAP_T_RIGHT || dataKabeCheck  == EventType.MAP_T_LEFT || dataKabeCheck == EventType.MAP_T){
							kabe_ok = true;
						}
					}
					if(kabe_ok)break;
				}
				return _pos;

			case EventType.MAP_T_RIGHT:

				Vector3 new_pos1 = _pos;
				bool kabe_ok1 = false;
				for(int j=_idx+1; j<current_area_data.floor + DEPTH_MOCK_FLOOR; j++)
				{
					new_pos1 = SetObject_Cave(j, new_pos1, _rot + 90, _block_idx+1);
					kabe_ok1 = false;
					if((j-1) < eventList.Length){
						EventType dataKabeCheck = eventList[j-1];
						if(dataKabeCheck  == EventType.MAP_T_RIGHT || dataKabeCheck  == EventType.MAP_T_LEFT || dataKabeCheck == EventType.MAP_T){
							kabe_ok1 = true;
						}
					}
					if(kabe_ok1)break;
				}
				return _pos;
			}
		}




		// ----------------------------------------------
		//    				オブジェクトを配置
		// ----------------------------------------------
		GameObject res_framework2 = new GameObject("root_cave_objs");
		// Decoration root under RootMap at the block position. It is rotated by _rot only after
		// all rocks are set, so the local offsets turn with the branch.
		res_framework2.transform.parent = MainGameManager.RootMap.transform;
		res_framework2.transform.SetLocalPosition(_pos);

		// 配置物(岩系)ループ
		for(int i=0; i<4; i++)
		{
			int rand_size;
			GameObject res_obs;
			GameObject asset_obs;

			// 天井
			int r = UnityEngine.Random.Range(0, 2);

			switch (r)
			{
			case 0:
				// Range(1,3) gives rock_top01 or 02. x stays within ±5.5, y comes from the prefab
				// and z stays within half a block, and the position is redrawn until IsHitCheckObs
				// finds nothing within CHECK_OBS_RAD, with no try limit.
				rand_size = UnityEngine.Random.Range(1, 3);
				res_obs = (GameObject)Resources.Load(res_path + "rock_top0" + rand_size);
				Vector3 obs_pos = new Vector3(UnityEngine.Random.Range(-5.5f, 5.5f), res_obs.LocalPos().y, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
				while(IsHitCheckObs(_pos + obs_pos, CHECK_OBS_RAD))
				{
					obs_pos = new Vector3(UnityEngine.Random.Range(-5.5f, 5.5f), res_obs.LocalPos().y, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
				}
				asset_obs = (GameObject)Instantiate(
					res_obs,
					Vector3.zero,
					Quaternion.identity);
				asset_obs.transform.parent = res_framework2.transform;
				asset_obs.transform.SetLocalPosition(obs_pos);
				asset_obs.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Cave_Color[element_idx];
				break;
			case 1:
				// Range(1,5) gives rock_under01 to 04. Size 1 sits at x ±7, while the others reuse
				// the prefab's own x mirrored by negative_flag, so only z varies between tries.
				rand_size = UnityEngine.Random.Range(1,5);
				res_obs = (GameObject)Resources.Load(res_path+"rock_under0" + rand_size);
				int obs_try = 0;
				Vector3 obs_pos1 = Vector3.zero;
				bool negative_flag = UnityEngine.Random.Range(0, 2) == 1;
				switch (rand_size)
				{
				case 1:
					obs_pos1 = new Vector3(negative_flag ? -7f : 7f, res_obs.LocalPos().y, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
					break;
				default:
					obs_pos1 = new Vector3(negative_flag ? -res_obs.LocalPos().x : res_obs.LocalPos().x, res_obs.LocalPos().y, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
					break;
				}
				// Both checks are given the world position. After OBS_TRY_MAX failed tries the rock
				// is skipped.
				while( ( IsHitCheckEnemy(_pos + obs_pos1, CHECK_ENEMY_RAD) ||  IsHitCheckObs(_pos + obs_pos1, CHECK_OBS_RAD)) && obs_try < OBS_TRY_MAX)
				{
					switch (rand_size)
					{
					case 1:
						obs_pos1 = new Vector3(negative_flag ? -7f : 7f, res_obs.LocalPos().y, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
						break;
					default:
						obs_pos1 = new Vector3(negative_flag ? -res_obs.LocalPos().x : res_obs.LocalPos().x, res_obs.LocalPos().y, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
						break;
					}
					obs_try++;
				}

				// 試行やりなおしたらスキップ
				if(obs_try >= OBS_TRY_MAX)continue;

				// 配置
				asset_obs = (GameObject)Instantiate(
					res_obs,
					Vector3.zero,
					Quaternion.identity);
				asset_obs.transform.parent = res_framework2.transform;
				asset_obs.transform.SetLocalPosition(obs_pos1);
				asset_obs.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Cave_Color[element_idx];
				break;
			}

		}

		res_framework2.transform.SetLocalRotationY(_rot);

		return _pos;
	}

	/// <summary>
	/// 森エリアオブジェクト
	/// @param _idx インデックス
	/// @param _pos 座標
	/// @param _rot 回転値
	/// </summary>
	private Vector3 SetObject_Forest(int _idx, Vector3 _pos, int _rot)
	{
		// 初期位置を修正
		_pos = GetModelPos(_pos, _rot);


		// 臨時イベントを見る
		if(_idx < eventList.Length)
		{
			// Only WARNING, BOSS and MAP_BEND are handled here; junction events get plain forest
			// decoration. WARNING and BOSS also receive the normal decoration below.
			switch(eventList[_idx])
			{
			case EventType.WARNING:
				GameObject res_framework3 = new GameObject("root_forest_fix_objs[Fix]");
				res_framework3.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework3.transform.SetLocalPosition(_pos);


				// あいてbossroom
				GameObject res_door1 = (GameObject)Resources.Load(res_path+"door");
				GameObject door1 = (GameObject)Instantiate(
					res_door1,
					Vector3.zero,
					Quaternion.identity);

				door1.transform.parent = res_framework3.transform;
				door1.transform.SetLocalPosition(Vector3.zero);
				list_anim_door.Add(door1.GetComponent<Animator>());

				door1.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Cave_Color[element_idx];

				res_framework3.transform.SetLocalRotationY(_rot);
				break;
			case EventType.BOSS:
				// The boss room sits one block further on, at z +50 in this root's space, under
				// RootMap. Create's hiding loop only walks RootDynamic, so this root stays
				// visible.
				GameObject res_framework2 = new GameObject("root_forest_fix_objs[Fix]");
				res_framework2.transform.parent = MainGameManager.RootMap.transform;
				res_framework2.transform.SetLocalPosition(_pos);


				GameObject res_room = (GameObject)Resources.Load(res_path+"boss_room");

				// ボス部屋
				GameObject asset_room = (GameObject)Instantiate(
					res_room,
					Vector3.zero,
					Quaternion.identity);

				asset_room.transform.parent = res_framework2.transform;
				asset_room.transform.SetLocalPosition(new Vector3(0.0f,0.0f, 50.0f) );
				asset_room.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];

				res_framework2.transform.SetLocalRotationY(_rot);
				break;
			// After building both branches the bend block still gets its tree, then returns before
			// the grass.
			case EventType.MAP_BEND:
				Vector3 temp_pos = _pos;
				Vector3 temp_pos1 = _pos;
				for(int j=_idx+1; j<current_area_data.floor+DEPTH_MOCK_FLOOR; j++)
				{
					temp_pos = SetObject_Forest(j, temp_pos, _rot + 90);
					temp_pos1 = SetObject_Forest(j, temp_pos1, _rot - 90);
				}
				break;
	
			}
		}


		// ----------------------------------------------
		//    				オブジェクトを配置
		// ----------------------------------------------
		GameObject res_framework = new GameObject("root_forest_objs");
		res_framework.transform.parent = MainGameManager.RootMap.transform;
		res_framework.transform.SetLocalPosition(_pos);

		// ツリー配置物
		GameObject res_tree2_obs = (GameObject)Resources.Load(res_path+"tree05");
		GameObject asset_tree2_obs = (GameObject)Instantiate(
			res_tree2_obs,
			Vector3.zero,
			Quaternion.identity);
		asset_tree2_obs.transform.parent = res_framework.transform;
		asset_tree2_obs.transform.SetLocalPosition(Vector3.zero);
		asset_tree2_obs.transform.SetLocalRotationY(180);
		asset_tree2_obs.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Forest_Tree_Color[element_idx];



		//分岐した時には配置物がいらない
		if(_idx < eventList.Length && eventList[_idx] == EventType.MAP_BEND ){
			res_framework.transform.SetLocalRotationY(_rot);
			return _pos;	// 地形を微調整して返却
		}


		// 配置物(森特有)ループ
		for(int i=0; i<2; i++)
		{
			int rand_size;
			GameObject res_obs;
			GameObject asset_obs;

			// よこの壁1
			rand_size = UnityEngine.Random.Range(1, 6);
			res_obs = (GameObject)Resources.Load(res_path + "grass0"+rand_size);

			bool negative_flag = UnityEngine.Random.Range(0, 2) == 1;
			Vector3 obs_pos = new Vector3(negative_flag ? -7.5f : 7.5f, 0f, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
			while(IsHitCheckEnemy(_pos + obs_pos, CHECK_ENEMY_RAD) || IsHitCheckObs(_pos + obs_pos, CHECK_OBS_RAD))
			{
				negative_flag = UnityEngine.Random.Range(0, 2) == 1;
				obs_pos = new Vector3(negative_flag ? -7.5f : 7.5f, 0f, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
			}

			// Instantiated with the prefab's own rotation and then given a set yaw: grass02 faces
			// 130 or -50, and the others face 180 or 0, depending on the wall.
			asset_obs = (GameObject)Instantiate(
				res_obs,
				Vector3.zero,
                res_obs.transform.localRotation);
			asset_obs.transform.parent = res_framework.transform;
			asset_obs.transform.SetLocalPosition(obs_pos);
			asset_obs.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Forest_Tree_Color[element_idx];

			switch(rand_size){
			case 2:
				asset_obs.transform.SetLocalRotationY(negative_flag ? 130 : -50);
				break;
			default:
				asset_obs.transform.SetLocalRotationY(negative_flag ? 180 : 0);
				break;
			}
		}
		res_framework.transform.SetLocalRotationY(_rot);

		return _pos;
	}

	private Vector3 SetObject_Temple(int _idx, Vector3 _pos, int _rot)
	{
		// 初期位置を修正
		_pos = GetModelPos(_pos, _rot);


		// 臨時イベントを見る
		if(_idx < eventList.Length)
		{
			// WARNING adds the door plus two candlesticks and then also gets the pillars below.
			// The root name uses the remains prefix but still carries [Fix].
			switch(eventList[_idx])
			{
			case EventType.WARNING:
				GameObject res_framework3 = new GameObject("root_remains_fix_objs[Fix]");
				res_framework3.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework3.transform.SetLocalPosition(_pos);


				// あいてbossroom
				GameObject res_door1 = (GameObject)Resources.Load(res_path+"door");
				GameObject door1 = (GameObject)Instantiate(
					res_door1,
					Vector3.zero,
					Quaternion.identity);

				door1.transform.parent = res_framework3.transform;
				door1.transform.SetLocalPosition(Vector3.zero);
				list_anim_door.Add(door1.GetComponent<Animator>());

				door1.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Temple_Color[element_idx];

				GameObject res_candlesticks = (GameObject)Resources.Load(res_path+"candlestick");
				GameObject candlesticks1 = (GameObject)Instantiate(
					res_candlesticks,
					Vector3.zero,
					Quaternion.identity);
				candlesticks1.transform.parent = res_framework3.transform;
				candlesticks1.transform.SetLocalPosition(-8F, 0.9F, -5F);
				candlesticks1.SetActive(false);
				// 燭台に火を入れる処理
				TaskManager.WaitAfterExec(0.0f, ()=>{ candlesticks1.SetActive(true); });
				// The includeInactive argument is needed because the candlestick was just
				// deactivated, and GetComponentInChildren without it skips inactive objects.
				candlesticks1.GetComponentInChildren<MeshRenderer>(true).sharedMaterial.color = ColorTable.Map_Temple_Color[element_idx];


				GameObject candlesticks2 = (GameObject)Instantiate(
					res_candlesticks,
					Vector3.zero,
					Quaternion.identity);
				candlesticks2.transform.parent = res_framework3.transform;
				candlesticks2.transform.SetLocalPosition(8F, 0.9F, -5F);
				candlesticks2.SetActive(false);
				// 燭台に火を入れる処理
				TaskManager.WaitAfterExec(0.0f, ()=>{ candlesticks2.SetActive(true); });
				candlesticks2.GetComponentInChildren<MeshRenderer>(true).sharedMaterial.color = ColorTable.Map_Temple_Color[element_idx];



				res_framework3.transform.SetLocalRotationY(_rot);
				break;

			case EventType.BOSS:
				GameObject res_framework2 = new GameObject("root_remain_fix_objs");
				res_framework2.transform.parent = MainGameManager.RootMap.transform;
				res_framework2.transform.SetLocalPosition(_pos);

				GameObject res_anibis = (GameObject)Resources.Load(res_path+"anubisStatue");

				GameObject anubis1 = (GameObject)Instantiate(
					res_anibis,
					Vector3.zero,
					Quaternion.identity);

				anubis1.transform.parent = res_framework2.transform;
				// Two statues at x ±10, 24 units ahead in the block, tinted with the temple
				// colour.
				anubis1.transform.SetLocalPosition(-10.0f, 1.55f, 24.0f);
				anubis1.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Temple_Color[element_idx];



				GameObject anubis2 = (GameObject)Instantiate(
					res_anibis,
					Vector3.zero,
					Quaternion.identity);

				anubis2.transform.parent = res_framework2.transform;
				anubis2.transform.SetLocalPosition(10.0f, 1.55f, 24.0f);
				anubis2.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Temple_Color[element_idx];


				res_framework2.transform.SetLocalRotationY(_rot);
				break;
			// The bend branches are built, and the bend block keeps its own pillars.
			case EventType.MAP_BEND:
				Vector3 temp_pos = _pos;
				Vector3 temp_pos1 = _pos;
				for(int j=_idx+1; j<current_area_data.floor+DEPTH_MOCK_FLOOR; j++)
				{
					temp_pos = SetObject_Temple(j, temp_pos, _rot + 90);
					temp_pos1 = SetObject_Temple(j, temp_pos1, _rot - 90);
				}
				break;

			}
		}

		// With a list of floor entries, index floor, the last one SetAreaObject asks for, gets no
		// pillars. Branch calls that reach floor+1 pass this check and still get them.
		if(_idx == eventList.Length){
			return _pos;
		}

		// ----------------------------------------------
		//    				オブジェクトを配置
		// ----------------------------------------------
		GameObject res_framework = new GameObject("root_remains_objs");
		res_framework.transform.parent = MainGameManager.RootMap.transform;
		res_framework.transform.SetLocalPosition(_pos);

		// 配置物1(インデックスが5の倍数か数で判断)
		int pillar_size = 0;

		// Every fifth index from 5 on loads pillar_1 and the rest load pillar_0, so index 10 gets
		// pillar_1 while indices 0 and 7 get pillar_0.
		if(_idx > 0 && _idx % 5 == 0){
			pillar_size = 1;
		}

		// キレイな柱の配置物を定義する
		GameObject res_pillar1 = (GameObject)Resources.Load(res_path+"pillar_"+pillar_size);
		GameObject pillar1_left = (GameObject)Instantiate(
			res_pillar1,
			Vector3.zero,
			Quaternion.identity);
		pillar1_left.transform.parent = res_framework.transform;
		pillar1_left.transform.SetLocalPosition(new Vector3(9.5f, 0.9f, -25f));
		pillar1_left.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Temple_Color[element_idx];

		GameObject pillar1_right = (GameObject)Instantiate(
			res_pillar1,
			Vector3.zero,
			Quaternion.identity);
		pillar1_right.transform.parent = res_framework.transform;
		pillar1_right.transform.SetLocalPosition(new Vector3(-9.5f, 0.9f, -25f));
		pillar1_right.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Temple_Color[element_idx];

		res_framework.transform.SetLocalRotationY(_rot);

		return _pos;
	}

	private Vector3 SetObject_Tower(int _idx, Vector3 _pos, int _rot)
	{
		// 初期位置を修正
		_pos = GetModelPos(_pos, _rot);

		// 臨時イベントを見る
		if(_idx < eventList.Length)
		{
			switch(eventList[_idx])
			{
			// WARNING places only the door and returns, so that block has no pillar, window or
			// torch.
			case EventType.WARNING:

				// 扉後のボスまで空いた
				GameObject res_framework3 = new GameObject("root_tower_fix_objs[Fix]");
				res_framework3.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework3.transform.SetLocalPosition(_pos);

				// あいてbossroom
				GameObject res_door1 = (GameObject)Resources.Load(res_path+"door");
				GameObject door1 = (GameObject)Instantiate(
					res_door1,
					Vector3.zero,
					Quaternion.identity);

				door1.transform.parent = res_framework3.transform;
				door1.transform.SetLocalPosition(Vector3.zero);
				list_anim_door.Add(door1.GetComponent<Animator>());
				// 扉を開く処理
				TaskManager.WaitAfterExec(0.0f, ()=>{ door1.SetActive(true); });

				MeshRenderer[] obj1_mesh_list = door1.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mesh in obj1_mesh_list){
					mesh.sharedMaterial.color = ColorTable.Map_Tower_Color[element_idx];
				}

				res_framework3.transform.SetLocalRotationY(_rot);
				return _pos;

			// BOSS adds nothing of its own, so the block falls through to the normal tower pieces.
			case EventType.BOSS:
				break;

			case EventType.MAP_BEND:
				Vector3 temp_pos = _pos;
				Vector3 temp_pos1 = _pos;
				for(int j=_idx+1; j<current_area_data.floor + DEPTH_MOCK_FLOOR; j++)
				{
					temp_pos = SetObject_Tower(j, temp_pos, _rot + 90);
					temp_pos1 = SetObject_Tower(j, temp_pos1, _rot - 90);
				}
				return _pos;

			}
		}

		// Indices past the event list get no tower pieces at all.
		if(_idx<eventList.Length){

			// ----------------------------------------------
			//    				オブジェクトを配置
			// ----------------------------------------------
			GameObject res_framework4 = new GameObject ("root_tower_objs");
			res_framework4.transform.parent = MainGameManager.RootMap.transform;
			res_framework4.transform.SetLocalPosition (_pos);


			// マップ床に一定間隔で柱を配置する
			if (_idx % 3 == 0) {

				GameObject res_pillar = (GameObject)Resources.Load (res_path + "pillar");
				GameObject asset_pillar = (GameObject)Instantiate (
					res_pillar,
					Vector3.zero,
					Quaternion.identity);

				asset_pillar.transform.parent = res_framework4.transform;
				asset_pillar.transform.SetLocalPosition(Vector3.zero);

				asset_pillar.transform.SetLocalRotationY (is_base_flip ? 0f : 180f);

				asset_pillar.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Tower_Color[element_idx];
			}

			// 窓を配置する
			if (_idx % 3 == 0) {
				GameObject res_window = (GameObject)Resources.Load (res_path + "window");
				GameObject asset_window = (GameObject)Instantiate (
					res_window,
					Vector3.zero,
					Quaternion.identity);
				asset_window.transform.parent = res_framework4.transform;
				asset_window.transform.SetLocalPosition(Vector3.zero);
				asset_window.transform.SetLocalRotationY (is_base_flip ? 180f : 0f);

				asset_window.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Tower_Color[element_idx];
			}


			// インデックスを間隔をおいて松明を配置する
			if ((_idx + 1) % 3 == 0) {

				GameObject res_torch = (is_base_flip) ?
					(GameObject)Resources.Load (res_path + "TorchRight") :
					(GameObject)Resources.Load (res_path + "TorchLeft");

				GameObject obs_torch = (GameObject)Instantiate (
					res_torch,
					Vector3.zero,
					Quaternion.identity);

				obs_torch.transform.parent = res_framework4.transform;
				obs_torch.transform.SetLocalPosition(Vector3.zero);

				obs_torch.transform.SetLocalRotationY (is_base_flip ? 0f : -180f);

				obs_torch.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Tower_Color[element_idx];

				// モデル単位でOFFにしておく
				obs_torch.SetActive(false);

				// 松明に火を入れる処理
				TaskManager.WaitAfterExec(0.0f, ()=>{ obs_torch.SetActive(true); });
			}


			res_framework4.transform.SetLocalRotationY (_rot);
		}
		return _pos;	// 地形を微調整して返却
	}

	/// <summary>
	/// 遺跡エリアオブジェクト
	/// @param _idx インデックス
	/// @param _pos 座標
	/// @param _rot 回転値
	/// </summary>
	private Vector3 SetObject_Remains(int _idx, Vector3 _pos, int _rot)
	{
		// 初期位置を修正
		_pos = GetModelPos(_pos, _rot);


		// 臨時イベントを見る
		if(_idx < eventList.Length)
		{
			switch(eventList[_idx])
			{
			// WARNING places only the door and returns. The BOSS block gets the boss room and
			// still receives the full decoration below.
			case EventType.WARNING:
				GameObject res_framework6 = new GameObject("root_remains_fix_objs[Fix]");
				res_framework6.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework6.transform.SetLocalPosition(_pos);


				// あいてbossroom
				GameObject res_door1 = (GameObject)Resources.Load(res_path+"door");
				GameObject door1 = (GameObject)Instantiate(
					res_door1,
					Vector3.zero,
					Quaternion.identity);

				door1.transform.parent = res_framework6.transform;
				door1.transform.SetLocalPosition(Vector3.zero);
				list_anim_door.Add(door1.GetComponent<Animator>());
				// 扉を開く処理
				TaskManager.WaitAfterExec(0.0f, ()=>{ door1.SetActive(true); });

				MeshRenderer[] obj1_mesh_list = door1.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mesh in obj1_mesh_list){
					// Meshes with ivy in their name take the plant colour, and the rest take the
					// stone colour.
					if(mesh.gameObject.name.IndexOf("ivy") >= 0){
						mesh.sharedMaterial.color = ColorTable.Map_Remain_Tree_Color[element_idx];
					}else{
						mesh.sharedMaterial.color = ColorTable.Map_Remain_Color[element_idx];
					}
				}

				res_framework6.transform.SetLocalRotationY(_rot);
				return _pos;
			case EventType.BOSS:
				GameObject res_framework5 = new GameObject("root_remain_fix_objs[Fix]");
				res_framework5.transform.parent = MainGameManager.RootMap.transform;
				res_framework5.transform.SetLocalPosition(_pos);

				// ボスフロア
				GameObject res_floor = (GameObject)Resources.Load(res_path+"boss_room");


				GameObject asset_floor = (GameObject)Instantiate(
					res_floor,
					Vector3.zero,
					Quaternion.identity);

				asset_floor.transform.parent = res_framework5.transform;
				asset_floor.transform.SetLocalPosition(new Vector3(0.0f, 0.0f, 0.0f) );
				asset_floor.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];

				res_framework5.transform.SetLocalRotationY(_rot);
				break;
			case EventType.MAP_BEND:
				Vector3 temp_pos = _pos;
				Vector3 temp_pos1 = _pos;
				for(int j=_idx+1; j<current_area_data.floor+DEPTH_MOCK_FLOOR; j++)
				{
					temp_pos = SetObject_Remains(j, temp_pos, _rot + 90);
					temp_pos1 = SetObject_Remains(j, temp_pos1, _rot - 90);
				}
				return _pos;
			}
		}


		//      	配置物を入れ込むＰｒｉｆａｂを作るベース	
		GameObject res_framework4 = new GameObject("root_remains_objs");
		res_framework4.transform.parent = MainGameManager.RootMap.transform;
		res_framework4.transform.SetLocalPosition(_pos);

		// Every block gets two trees at x ±27 and two pillars at x ±15, 25 ahead, with the second
		// of each pair turned 180.
		GameObject res_tree = (GameObject)Resources.Load(res_path+"tree");

		// 木の配置
		GameObject tree1 = (GameObject)Instantiate(
			res_tree,
			Vector3.zero,
			Quaternion.identity);
		tree1.transform.parent = res_framework4.transform;
		tree1.transform.SetLocalPosition(new Vector3(27f, 0f, 0f));
		tree1.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Remain_Tree_Color[element_idx];

		GameObject tree2 = (GameObject)Instantiate(
			res_tree,
			Vector3.zero,
			Quaternion.identity);
		tree2.transform.parent = res_framework4.transform;
		tree2.transform.SetLocalRotationY(180);
		tree2.transform.SetLocalPosition(new Vector3(-27f, 0f, 0f));
		tree2.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Remain_Tree_Color[element_idx];

		//柱の左右配置
		GameObject res_pillar1 = (GameObject)Resources.Load(res_path+"pillar0"+UnityEngine.Random.Range(1,3) +(UnityEngine.Random.Range(0,2)==1 ? "_ivy" : string.Empty ));
		GameObject pillar1_left = (GameObject)Instantiate(
			res_pillar1,
			Vector3.zero,
			Quaternion.identity);
		pillar1_left.transform.parent = res_framework4.transform;
		pillar1_left.transform.SetLocalPosition(new Vector3(15f, 0f, 25f));
		pillar1_left.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Remain_Color[element_idx];

		GameObject res_pillar2 = (GameObject)Resources.Load(res_path+"pillar0"+UnityEngine.Random.Range(1,3) + (UnityEngine.Random.Range(0,2)==1 ? "_ivy" : string.Empty ));
		GameObject pillar1_right = (GameObject)Instantiate(
			res_pillar2,
			Vector3.zero,
			Quaternion.identity);
		pillar1_right.transform.parent = res_framework4.transform;
		pillar1_right.transform.SetLocalRotationY(180);
		pillar1_right.transform.SetLocalPosition(new Vector3(-15f, 0f, 25f));
		pillar1_right.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Remain_Color[element_idx];





		// 配置物(ランダム値による配置追加)
		int rand_size;
		GameObject res_obs;
		GameObject asset_obs;
		// Range(1,3) only yields 1 or 2, and both are cases, so every block gets block01 or
		// block02 on one side at x ±10.
		rand_size = UnityEngine.Random.Range(1, 3);
		bool negative_flag = UnityEngine.Random.Range(0, 2) == 1;
		switch (rand_size)
		{
		case 1:
		case 2:
			res_obs = (GameObject)Resources.Load(res_path+"block0"+rand_size);
			asset_obs = (GameObject)Instantiate(
				res_obs,
				Vector3.zero,
				Quaternion.identity);
			asset_obs.transform.parent = res_framework4.transform;
			asset_obs.transform.SetLocalPosition(new Vector3(negative_flag? 10.0f : -10.0f, 0f, 0f));
			asset_obs.transform.SetLocalRotationY(negative_flag? 180 : 0);
			asset_obs.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Remain_Color[element_idx];
			break;
		}

		// 配置物2(草あり)

		// 草
		rand_size = UnityEngine.Random.Range(1, 6);
		res_obs = (GameObject)Resources.Load(res_path + "grass0"+rand_size);

		// Grass as in the forest builder: wall side and z are redrawn without a limit until the
		// spot is clear.
		negative_flag = UnityEngine.Random.Range(0, 2) == 1;			// 逆側判定
		Vector3 obs_pos = new Vector3(negative_flag ? -7.5f : 7.5f, 0f, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
		while(IsHitCheckEnemy(_pos + obs_pos, CHECK_ENEMY_RAD) || IsHitCheckObs(_pos + obs_pos, CHECK_OBS_RAD))
		{
			negative_flag = UnityEngine.Random.Range(0, 2) == 1;				// 逆側判定
			obs_pos = new Vector3(negative_flag ? -7.5f : 7.5f, 0f, UnityEngine.Random.Range(-OFFSET_MODEL/2, OFFSET_MODEL/2));		// 配置位置
		}

		asset_obs = (GameObject)Instantiate(
			res_obs,
			Vector3.zero,
            res_obs.transform.localRotation);
		asset_obs.transform.parent = res_framework4.transform;
		asset_obs.transform.SetLocalPosition(obs_pos);
		asset_obs.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Remain_Tree_Color[element_idx];

		switch(rand_size){
		case 2:
			asset_obs.transform.SetLocalRotationY(negative_flag ? 130 : -50);
			break;
		default:
			asset_obs.transform.SetLocalRotationY(negative_flag ? 180 : 0 );
			break;
		}




		// 配置物4(太陽)
		if( _idx > 0 && _idx%4 == 0)
		{
			GameObject framework = (GameObject)Resources.Load(res_path + "sun");
			GameObject asset = (GameObject)Instantiate(
				framework,
				Vector3.zero,
				Quaternion.identity);
			asset.transform.parent = res_framework4.transform;
			asset.transform.SetLocalPosition(new Vector3(-3f, 0f, 0f));
			asset.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Remain_Color[element_idx];
		}

		res_framework4.transform.SetLocalRotationY(_rot);


		return _pos;
	}


	/// <summary>
	/// 砂漠エリアオブジェクト
	/// @param _idx インデックス
	/// @param _pos 座標
	/// @param _rot 回転値
	/// </summary>
	private Vector3 SetObject_Desert(int _idx, Vector3 _pos, int _rot)
	{
		// 初期位置を修正
		_pos = GetModelPos(_pos, _rot);


		// 臨時イベントを見る
		if(_idx < eventList.Length)
		{
			switch(eventList[_idx])
			{
			// WARNING places only the door and returns. BOSS adds the boss room one block ahead
			// and keeps the decoration.
			case EventType.WARNING:
				GameObject res_framework6 = new GameObject("root_desert_fix_objs[Fix]");
				res_framework6.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework6.transform.SetLocalPosition(_pos);


				// あいてbossroom
				GameObject res_door1 = (GameObject)Resources.Load(res_path+"door");
				GameObject door1 = (GameObject)Instantiate(
					res_door1,
					Vector3.zero,
					Quaternion.identity);

				door1.transform.parent = res_framework6.transform;
				door1.transform.SetLocalPosition(Vector3.zero);
				list_anim_door.Add(door1.GetComponent<Animator>());

				// 扉を開く処理
				TaskManager.WaitAfterExec(0.0f, ()=>{ door1.SetActive(true); });

				MeshRenderer[] obj1_mesh_list = door1.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mesh in obj1_mesh_list){
					mesh.sharedMaterial.color = ColorTable.Map_Desert_Color[element_idx];
				}


				res_framework6.transform.SetLocalRotationY(_rot);
				return _pos;
			case EventType.BOSS:
				GameObject res_framework5 = new GameObject("root_remain_fix_objs[Fix]");
				res_framework5.transform.parent = MainGameManager.RootMap.transform;
				res_framework5.transform.SetLocalPosition(_pos);

				// ボスフロア
				GameObject res_floor = (GameObject)Resources.Load(res_path+"boss_room");


				GameObject asset_floor = (GameObject)Instantiate(
					res_floor,
					Vector3.zero,
					Quaternion.identity);

				asset_floor.transform.parent = res_framework5.transform;
				asset_floor.transform.SetLocalPosition(new Vector3(0.0f, 0.0f, 50.0f));
				asset_floor.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];

				res_framework5.transform.SetLocalRotationY(_rot);
				break;
			case EventType.MAP_BEND:
				Vector3 temp_pos = _pos;
				Vector3 temp_pos1 = _pos;
				for(int j=_idx+1; j<current_area_data.floor+DEPTH_MOCK_FLOOR; j++)
				{
					temp_pos = SetObject_Desert(j, temp_pos, _rot + 90);
					temp_pos1 = SetObject_Desert(j, temp_pos1, _rot - 90);
				}
				return _pos;
			}
		}


		//      	配置物を入れ込むＰｒｉｆａｂを作るベース	
		GameObject res_framework4 = new GameObject("root_desert_objs");
		res_framework4.transform.parent = MainGameManager.RootMap.transform;
		res_framework4.transform.SetLocalPosition(_pos);


		// インデックスが4の倍数か数で判断

		//砂の岩
		if( _idx > 0 && _idx%4 == 0)
		{
			GameObject res_framework0 = (GameObject)Resources.Load(res_path+"rockframe");
			GameObject asset0 = (GameObject)Instantiate(
				res_framework0,
				Vector3.zero,
				Quaternion.identity);
			asset0.transform.parent = res_framework4.transform;
			asset0.transform.SetLocalPosition(new Vector3(0f, 0f, -25f));
			asset0.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Desert_Color[element_idx];
		}

		// 砂漠の木
		else if(_idx > 0 && _idx%3 == 0)
		{
			GameObject res_framework0 = (GameObject)Resources.Load(res_path+"tree");
			GameObject asset0 = (GameObject)Instantiate(
				res_framework0,
				Vector3.zero,
				Quaternion.identity);
			asset0.transform.parent = res_framework4.transform;
			// ランダムに木の位置と向きを左右どちらかに決める
			if(SystemCalc.IsRandFlg()){
				asset0.transform.SetLocalPosition(new Vector3(8f, 0f, -25f));
				asset0.transform.SetLocalRotationY(130.0f);
			}else{
				asset0.transform.SetLocalPosition(new Vector3(-8f, 0f, -25f));
				asset0.transform.SetLocalRotationY(18.0f);
			}

			asset0.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Desert_Tree_Color[element_idx];
		}else{
			int rand_size;
			GameObject res_obs;
			GameObject asset_obs;
			int count = 1;
			for(int i=0; i<count; i++)
			{
				// Range(1,4) yields rock01 to rock03, each at its own distance from the centre,
				// and a rock on the + side is turned -180.
				rand_size = UnityEngine.Random.Range(1, 4);
				res_obs = (GameObject)Resources.Load(res_path+"rock0" + rand_size);
				asset_obs = (GameObject)Instantiate(
					res_obs,
					Vector3.zero,
					Quaternion.identity);

				asset_obs.transform.parent = res_framework4.transform;

				// 配置位置ゆるふわ可変
				bool res = SystemCalc.IsRandFlg();
				switch (rand_size){
				case 1:
					asset_obs.transform.SetLocalPosition(res ? 9f : -9f, 0f, -25f);
					asset_obs.transform.SetLocalRotationY(res ? -180f : 0f);
					break;
				case 2:
					asset_obs.transform.SetLocalPosition(res ? 12f : -12f, 0f, -25f);
					asset_obs.transform.SetLocalRotationY(res ? -180f : 0f);
					break;
				case 3:
					asset_obs.transform.SetLocalPosition(res ? 13f : -13f, 0f, -25f);
					asset_obs.transform.SetLocalRotationY(res ? -180f : 0f);
					break;
				}
				asset_obs.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_Desert_Color[element_idx];
			}
		}

		res_framework4.transform.SetLocalRotationY(_rot);

		return _pos;
	}
	/// <summary>
	/// 川エリアオブジェクト
	/// @param _idx インデックス
	/// @param _pos 座標
	/// @param _rot 回転値
	/// </summary>
	private Vector3 SetObject_River(int _idx, Vector3 _pos, int _rot)
	{
		// 初期位置を修正
		_pos = GetModelPos(_pos, _rot);


		// 臨時イベントを見る
		if(_idx < eventList.Length)
		{
			switch(eventList[_idx])
			{
			// WARNING here breaks instead of returning, so the door block also gets trees and
			// rocks; the door sits 3 units forward.
			case EventType.WARNING:
				GameObject res_framework6 = new GameObject("root_river_fix_objs[Fix]");
				res_framework6.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework6.transform.SetLocalPosition(_pos);


				// あいてbossroom
				GameObject res_door1 = (GameObject)Resources.Load(res_path+"door");
				GameObject door1 = (GameObject)Instantiate(
					res_door1,
					Vector3.zero,
					Quaternion.identity);

				door1.transform.parent = res_framework6.transform;
				door1.transform.SetLocalPosition(new Vector3(0f,0f,3f));
				list_anim_door.Add(door1.GetComponent<Animator>());
				// 扉を開く処理
				TaskManager.WaitAfterExec(0.0f, ()=>{ door1.SetActive(true); });

				MeshRenderer[] obj1_mesh_list = door1.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mesh in obj1_mesh_list){
					mesh.sharedMaterial.color = ColorTable.Map_River_Color[element_idx];
				}


				res_framework6.transform.SetLocalRotationY(_rot);
				break;
			case EventType.BOSS:

				// ボスフロア
				GameObject res_framework5 = new GameObject("root_river_fix_objs[Fix]");
				res_framework5.transform.parent = MainGameManager.RootMap.transform;
				res_framework5.transform.SetLocalPosition(_pos);

				// The boss tree sits far ahead and low, at z 104 and y -21, in the boss block's
				// space.
				GameObject res_boss_tree = (GameObject)Resources.Load(res_path+"tree");


				GameObject asset_floor = (GameObject)Instantiate(
					res_boss_tree,
					Vector3.zero,
					Quaternion.identity);

				asset_floor.transform.parent = res_framework5.transform;
				asset_floor.transform.SetLocalPosition(new Vector3(0.0f, -21.0f, 104f));
				asset_floor.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];

				res_framework5.transform.SetLocalRotationY(_rot);
				break;
			// The branches are built, and the bend block itself then goes on to the check below.
			case EventType.MAP_BEND:
				Vector3 temp_pos = _pos;
				Vector3 temp_pos1 = _pos;
				for(int j=_idx+1; j<current_area_data.floor+DEPTH_MOCK_FLOOR; j++)
				{
					temp_pos = SetObject_River(j, temp_pos, _rot + 90);
					temp_pos1 = SetObject_River(j, temp_pos1, _rot - 90);
				}
				break;
			}
		}


		//      	配置物を入れ込むＰｒｉｆａｂを作るベース	
		GameObject res_framework4 = new GameObject("root_river_objs");
		res_framework4.transform.parent = MainGameManager.RootMap.transform;
		res_framework4.transform.SetLocalPosition(_pos);


		GameObject res_tree = (GameObject)Resources.Load(res_path+"tree");

		// On the main corridor, at rotation 0, a bend block gets two trees at x ±47.5 and nothing
		// else.
		if(_idx>0 && _idx < eventList.Length && eventList[_idx] == EventType.MAP_BEND  && _rot == 0)
		{
			GameObject asset_asset_tree = (GameObject)Instantiate(
				res_tree,
				Vector3.zero,
				Quaternion.identity);
			asset_asset_tree.transform.parent = res_framework4.transform;
			asset_asset_tree.transform.SetLocalPosition(new Vector3(-47.5f, -13f, 42));
			asset_asset_tree.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];


			GameObject asset_asset_tree1 = (GameObject)Instantiate(
				res_tree,
				Vector3.zero,
				Quaternion.identity);
			asset_asset_tree1.transform.parent = res_framework4.transform;
			asset_asset_tree1.transform.SetLocalPosition(new Vector3(47.5f, -13f, 42));
			asset_asset_tree1.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];

			res_framework4.transform.SetLocalRotationY(_rot);
			return _pos;
		}



		//   間にしか木を配置しない
		GameObject res_asset_tree1 = (GameObject)Instantiate(
			res_tree,
			Vector3.zero,
			Quaternion.identity);
		res_asset_tree1.transform.parent = res_framework4.transform;
		res_asset_tree1.transform.SetLocalPosition(new Vector3(0f, -8f, 0f));
		res_asset_tree1.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];



		// 次が曲がり角でなければ左右にも木を配置する
		if(_idx >0 )
		{
			// Side trees at x ±40 are left out on the block just before a bend, and they get a
			// random height offset of up to 0.5.
			if(!(_idx + 1 < eventList.Length && eventList[_idx + 1] == EventType.MAP_BEND))
			{
				GameObject res_asset_tree = (GameObject)Instantiate(
					res_tree,
					Vector3.zero,
					Quaternion.identity);
				res_asset_tree.transform.parent = res_framework4.transform;
				res_asset_tree.transform.SetLocalPosition(new Vector3(-40f, -7.5f + UnityEngine.Random.value * 0.5f, 0f));
				res_asset_tree.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];

				GameObject res_asset_tree2 = (GameObject)Instantiate(
					res_tree,
					Vector3.zero,
					Quaternion.identity);
				res_asset_tree2.transform.parent = res_framework4.transform;
				res_asset_tree2.transform.SetLocalPosition(new Vector3(40f, -7.5f + UnityEngine.Random.value * 0.5f, 0f));
				res_asset_tree2.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];
			}
		}






		// 配置物ループ
		bool negative_flag = SystemCalc.IsRandFlg();
		// Weights 45, 45 and 10 choose grass with rock04, the rock02 and rock03 pair, or rock01
		// alone, and negative_flag mirrors the chosen set.
		int[] ratio = { 45, 45, 10 };
		// 配置物をばらまく


		switch(SystemCalc.GetRandomIndex(ratio))
		{
		case 0:
			// 雑草
			GameObject res_asset_tree4 = (GameObject)Instantiate(
				Resources.Load(res_path+"grass2"),
				Vector3.zero,
				Quaternion.identity);
			res_asset_tree4.transform.parent = res_framework4.transform;
			res_asset_tree4.transform.SetLocalPosition(new Vector3(negative_flag ? 7 : -7, 0f, -25f));
			res_asset_tree4.transform.SetLocalRotationY(33);
			res_asset_tree4.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Tree_Color[element_idx];
			// 岩
			GameObject res_asset_rock = (GameObject)Instantiate(	Resources.Load(res_path+"rock04"), Vector3.zero, Quaternion.identity);
			res_asset_rock.transform.parent = res_framework4.transform;
			res_asset_rock.transform.SetLocalPosition(new Vector3(negative_flag ? -6.5f : 6.5f, 0f, -25f));
			res_asset_rock.transform.SetLocalRotationY(negative_flag ? 180 : 0);
			res_asset_rock.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Color[element_idx];

			break;
		case 1:
			// 岩
			GameObject res_asset_rock1 = (GameObject)Instantiate(
				Resources.Load(res_path+"rock02"),
				Vector3.zero,
				Quaternion.identity);
			res_asset_rock1.transform.parent = res_framework4.transform;
			res_asset_rock1.transform.SetLocalPosition(new Vector3(negative_flag ? -6.5f : 6.5f, 0f, -25f));
			res_asset_rock1.transform.SetLocalRotationY(negative_flag ? 180 : 0);
			res_asset_rock1.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Color[element_idx];

			GameObject res_asset_rock2 = (GameObject)Instantiate(
				Resources.Load(res_path+"rock03"),
				Vector3.zero,
				Quaternion.identity);
			res_asset_rock2.transform.parent = res_framework4.transform;
			res_asset_rock2.transform.SetLocalPosition(new Vector3(negative_flag ? 6.5f : -6.5f, 0f, -25f));
			res_asset_rock2.transform.SetLocalRotationY(negative_flag ? 0 : 180);
			res_asset_rock2.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Color[element_idx];

			break;
		case 2:
			GameObject res_asset_rock3 = (GameObject)Instantiate(
				Resources.Load(res_path+"rock01"),
				Vector3.zero,
				Quaternion.identity);
			res_asset_rock3.transform.parent = res_framework4.transform;
			res_asset_rock3.transform.SetLocalPosition(new Vector3(negative_flag ? -5.95f : 5.95f, 0f, -25f));
			res_asset_rock3.transform.SetLocalRotationY(negative_flag ? 180 : 0);
			res_asset_rock3.GetComponentInChildren<MeshRenderer>().sharedMaterial.color = ColorTable.Map_River_Color[element_idx];
			break;
		}

		res_framework4.transform.SetLocalRotationY(_rot);

		return _pos;
	}



	/// <summary>
	/// アイテム・魔石オブジェクト
	/// @param _idx インデックス
	/// @param _pos 座標
	/// @param _rot 回転値
	/// </summary>
	private Vector3 SetFieldObject(int _idx, Vector3 _pos, int _rot, int _block_idx)
	{
		// 初期位置を修正
		_pos = GetModelPos(_pos, _rot);


		// 分岐先は生成しない
		if(_idx >= 0 && _idx < eventList.Length)
		{
			// A bend slot places nothing itself and repeats the field objects along both branches
			// with the same block index.
			if( eventList[_idx] == EventType.MAP_BEND)
			{
				Vector3 temp_pos = _pos;
				Vector3 temp_pos1 = _pos;
				for(int j=_idx+1; j<current_area_data.floor+DEPTH_MOCK_FLOOR; j++)
				{
					temp_pos = SetFieldObject(j, temp_pos, _rot + 90, _block_idx);
					temp_pos1 = SetFieldObject(j, temp_pos1, _rot - 90, _block_idx);
				}
				return _pos;
			}
		}


		// ----------------------------------------------
		//    				オブジェクトを配置
		// ----------------------------------------------
		if(_idx >= 0 && _idx < eventList.Length)
		{
			switch(eventList[_idx])
			{
			// Gold gets up to OBS_TRY_MAX redraws of x within ±3 against a 0.5 radius. If every
			// try collides, the coin is skipped with a log line.
			case EventType.GET_GOLD:


				Vector3 obj_pos = Vector3.zero;
				GameObject res_coin = (GameObject)Resources.Load("Dungeon/FieldObject/coinGetEffect_Few");

				bool negative_flag = UnityEngine.Random.Range(0, 2) == 1;
				obj_pos = new Vector3(UnityEngine.Random.Range(-3.0f, 3.0f), 0f, 0f);
				int try_idx = 0;
				while(IsHitCheckObs(_pos + obj_pos, CHECK_FIELD_OBJ_RAD) && try_idx < OBS_TRY_MAX)
				{
					obj_pos = new Vector3(UnityEngine.Random.Range(-3.0f, 3.0f), 0f, 0f);
					try_idx ++;
				}

				if(try_idx >= OBS_TRY_MAX)
				{
					Debug.Log("はいちできなかったGET_GOLD");
					break;
				}

				GameObject res_framework1 = new GameObject("root_field_objs");
				res_framework1.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework1.transform.SetLocalPosition(_pos);

				GameObject asset_asset1 = (GameObject)Instantiate(
					res_coin,
					Vector3.zero,
					Quaternion.identity);
				asset_asset1.transform.parent = res_framework1.transform;
				asset_asset1.transform.SetLocalPosition(obj_pos);
				asset_asset1.transform.SetLocalRotationY(negative_flag ? 180f : 0f);

				// Instantiate appends (Clone) to names, so the prefab name is restored for the
				// name checks in DoUpdate and CheckTapObject.
				asset_asset1.name = res_coin.name;
				asset_asset1.SetActive(false);
				res_framework1.transform.SetLocalRotationY(_rot);

				// Created inactive and switched on through WaitAfterExec. The root has no [Fix]
				// tag, so it is hidden at the end of Create and shown again by the range checks.
				TaskManager.WaitAfterExec(0.0f, ()=>{ asset_asset1.SetActive(true); });

				break;
			case EventType.GET_ITEM:
				// The resource name carries the element, such as crystal2 for element index 2,
				// while the object name stays generic, so the tap checks only need crystal, pot or
				// crystal_big. Temple and tower use pot, and ORE areas with id 2 or more use
				// crystal_big.
				string dat_name = "crystal" + element_idx;
				string res_name = "crystal"; 
				switch(current_area_data.model_type)
				{
				case ExcelData_DungeonArea.ModelType.TEMPLE:
				case ExcelData_DungeonArea.ModelType.TOWER:
					dat_name = "pot";
					res_name = "pot";
					break;
				}

				switch(current_area_data.type)
				{
				case ExcelData_DungeonArea.Type.ORE:
					if(current_area_data.id >= 2){
						dat_name = "crystal_big" + element_idx;
						res_name = "crystal_big";
					}
				break;
				}

				Vector3 obj_pos1 = Vector3.zero;
				GameObject res_crystal = (GameObject)Resources.Load("Dungeon/FieldObject/" + dat_name);
				negative_flag = UnityEngine.Random.Range(0, 2) == 1;
				// Items go against a wall at x ±4, and the side is redrawn up to OBS_TRY_MAX
				// times.
				obj_pos1 = new Vector3(negative_flag ? 4.0f : -4.0f, 0f, 0f);
				try_idx = 0;
				while(IsHitCheckObs(_pos + obj_pos1, CHECK_FIELD_OBJ_RAD) && try_idx < OBS_TRY_MAX)
				{
					negative_flag = UnityEngine.Random.Range(0, 2) == 1;
					obj_pos1 = new Vector3(negative_flag ? 4.0f : -4.0f, 0f, 0f);
					try_idx ++;
				}
				if(try_idx >= OBS_TRY_MAX)
				{
					Debug.Log("はいちできなかったGET_ITEM");
					break;
				}

				GameObject res_framework2 = new GameObject("root_field_objs");
				res_framework2.transform.parent = MainGameManager.RootDynamic.transform;
				res_framework2.transform.SetLocalPosition(_pos);


				GameObject asset_asset = (GameObject)Instantiate(
					res_crystal,
					Vector3.zero,
					Quaternion.identity);
				asset_asset.transform.parent = res_framework2.transform;
				asset_asset.transform.SetLocalPosition(obj_pos1);

				// crystal_big has its own pair of angles, 37 or -143, while the other items face
				// 180 or 0.
				if(SystemCalc.CheckMatch(res_name, "crystal_big")){
					Debug.Log("rotate:");
					asset_asset.transform.SetLocalRotationY(negative_flag ? 37f : -143f);
				}else{
					asset_asset.transform.SetLocalRotationY(negative_flag ? 180f : 0f);
				}
				asset_asset.name = res_name;
				asset_asset.SetActive(false);
				 
				res_framework2.transform.SetLocalRotationY(_rot);
				TaskManager.WaitAfterExec(0.0f, ()=>{ asset_asset.SetActive(true); });
						
				break;
			}
		}


		return _pos;
	}

	/// <summary>
	/// 配置されている配置物を調べる
	/// </summary>
	/// <returns><c>true</c>, if hit check obs was ised, <c>false</c> otherwise.</returns>
	/// <param name="_pos">位置</param>
	/// <param name="_rad">半径</param>
	private bool IsHitCheckObs(Vector3 _pos, float _rad)
	{
		// まんなか
		foreach(Transform child in MainGameManager.RootMap.transform){
			// Compares against the positions of RootMap's direct children, which are block roots
			// rather than the pieces inside them, skipping terrain tiles. It then checks
			// RootDynamic's children and their children, and returns on the first hit.
			if(child.name.IndexOf("_terrain") >= 0)continue;
			if(SystemCalc.IsHitCheckSphere(_pos, child.gameObject.LocalPos(), _rad, _rad)){
				// 真ん中です
				return true;
			}
		}

		// そと
		foreach(Transform child in MainGameManager.RootDynamic.transform){
			if(child.name.IndexOf("_terrain") >= 0)continue;
			if(SystemCalc.IsHitCheckSphere(_pos, child.gameObject.LocalPos(), _rad, _rad)){
				// 真ん中です
				return true;
			}
			// 子もチェック
			if(child.childCount>0){
				foreach(Transform cchild in child){
					if(child.name.IndexOf("_terrain") >= 0)continue;
					if(SystemCalc.IsHitCheckSphere(_pos, cchild.gameObject.LocalPos(), _rad, _rad)){
						// 真ん中です
						return true;
					}
				}
			}
		}
					
		return false;
	}


	/// <summary>
	/// エネミーと干渉しているかチェックする
	/// </summary>
	/// <returns><c>true</c>, if hit check enemy was used, <c>false</c> otherwise.</returns>
	/// <param name="_pos">判定開始位置</param>
	/// <param name="_rad">判定半径</param>
	private bool IsHitCheckEnemy(Vector3 _pos, float _rad = CHECK_ENEMY_RAD)
	{
		// すべてのブロックを調べる
		for(int i=0; i<current_area_data.floor+DEPTH_MOCK_FLOOR; i++)
		{
			// 地形の座標を求める
			Vector3 pos = new Vector3(POS_START.x, POS_START.y, POS_START.z + OFFSET_MODEL * i);
			// 干渉を判定
			if(SystemCalc.IsHitCheckSphere(pos, _pos, _rad, _rad)){
				// Block centres cover the main corridor only: x 0 and z 50*i for i from 0 to
				// floor+1. For floor 10 that is 12 centres from z 0 to 550, and branch blocks are
				// never checked.
				return true;
			}
		}

		// 干渉はなし
		return false;
	}
		

	/// <summary>
	/// 指定角度から次のオブジェクト位置を算出する
	/// </summary>
	/// <returns>オブジェクトのポジション</returns>
	/// <param name="_pos">基準位置</param>
	/// <param name="_rot">回転値</param>
	private Vector3 GetModelPos(Vector3 _pos, int _rot)
	{
		// Normalizes through SystemCalc.FixRotateDeg and steps one block: 0 adds 50 to z, 90 adds
		// 50 to x, 180 subtracts 50 from z and 270 subtracts 50 from x. Any other result leaves
		// the position unchanged, and (0,0,100) at 90 becomes (50,0,100).
		int _rot_val = SystemCalc.FixRotateDeg(_rot);
		switch((AngleType)_rot_val)
		{
		case AngleType.FRONT:
			_pos = new Vector3(_pos.x, _pos.y, _pos.z + OFFSET_MODEL);
			break;
		case AngleType.RIGHT:
			_pos = new Vector3(_pos.x + OFFSET_MODEL, _pos.y, _pos.z);
			break;
		case AngleType.BACK:
			_pos = new Vector3(_pos.x, _pos.y, _pos.z - OFFSET_MODEL);
			break;
		case AngleType.LEFT:
			_pos = new Vector3(_pos.x - OFFSET_MODEL, _pos.y, _pos.z);
			break;
		}
		return _pos;
	}




	/// <summary>
	/// クリア処理
	/// </summary>
	public void Clear()
	{
		// Destroys the effect and every child of both roots. Destroy takes effect at the end of
		// the frame, so the objects stay present until then, and list_anim_door and the event
		// lists are left as they are.
		if(obj_map_effect != null){
			GameObject.Destroy(obj_map_effect);
		}

		foreach (Transform child in MainGameManager.RootMap.transform) {
			GameObject.Destroy (child.gameObject);
		} 
		foreach (Transform child in MainGameManager.RootDynamic.transform) {
			GameObject.Destroy (child.gameObject);
		}
		Camera.main.backgroundColor = Color.black;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// カーソル下にオブジェクトがあるか調べる
	/// </summary>
	public void CheckTapObject()
	{
		// For each root under RootDynamic, pickup children matched by name get [Throw] appended
		// when the root, not the child, is in range of the camera. Nothing happens while the tap
		// display is shown.
		foreach(Transform child1 in MainGameManager.RootDynamic.transform){
			if (!UiMainGame.IsTapDisp) {
				foreach (Transform child0 in child1) {
					// 金取得を対象に加える
					if(		SystemCalc.CheckMatch(child0.name,"coinGetEffect_Few")
						|| 	SystemCalc.CheckMatch(child0.name,"coinGetEffect_Many")
						|| 	SystemCalc.CheckMatch(child0.name,"coinGetEffect_Medium") 
						|| 	SystemCalc.CheckMatch(child0.name,"coinBag") ||
						    SystemCalc.CheckMatch(child0.name, "crystal") ||
						    SystemCalc.CheckMatch(child0.name, "pot") ||
						    SystemCalc.CheckMatch(child0.name, "crystal_big")
					  ){
						// このオブジェクトは処理の対象
						// ドロップ物との位置を比較して判別する
						if (SystemCalc.IsHitCheckSphere(child1.localPosition, MainGameManager.MainCameraPos, CHECK_DELETE_RAD, 30.0f)) {
							child0.name += "[Throw]";
						}
					}
				}
			}

		}
	}


	/// <summary>
	/// 動的生成オブジェクトのＯＮＯＦＦを更新
	/// </summary>
	public void UpdateDynamicObj()
	{
		// 範囲外のオブジェクトは見えなくする
		foreach(Transform child1 in MainGameManager.RootDynamic.transform){
			// アクティブじゃなかったらスキップ
			if(	child1.gameObject.activeSelf == false)
				child1.gameObject.SetActive(SystemCalc.IsHitCheckSphere(child1.localPosition, MainGameManager.MainCameraPos, CHECK_FAR_RAD, 1.0f));
		}
	}


	/// <summary>
	/// ルートオブジェクトのＯＮＯＦＦをブロック単位で切り替え
	/// </summary>
	public void UpdateRootObjBlock(int _block_idx, bool _is_treasure = false)
	{
		// 範囲外のオブジェクトは見えなくする
		foreach(Transform child1 in MainGameManager.RootMap.transform){
			// ブロック名がなかったらスキップ
			if(child1.name.IndexOf("Block")>=0){
				// 境界ブロック分は表示しとく↓
				if(child1.name.Contains("Block"+(_block_idx-1)) || child1.name.Contains("Block"+(_block_idx)) || child1.name.Contains("Block"+(_block_idx+1))){
					// Only names containing Block are switched, which under RootMap are the tiles
					// named by SetBaseMap, and block _block_idx stays on with its two neighbours.
					// Contains also matches longer numbers, so Block1 matches Block12 as well.
					child1.gameObject.SetActive(true);
				}else{
					child1.gameObject.SetActive(false);
				}
			}
		}

		// 宝箱専用OFF処理
		if(_is_treasure){
			foreach(Transform child1 in MainGameManager.RootDynamic.transform){
				// ブロック名がなかったらスキップ
				Debug.Log("check");
				// A matching chest is renamed without its block number, so any later call with the
				// flag no longer matches it and hides it. Chests of other blocks are hidden.
				if(child1.name.IndexOf("treasureChest[Treasure]")>=0){
					Debug.Log("あるわ");
					if(child1.name.Contains("treasureChest[Treasure]" + (_block_idx))){
						child1.name = "treasureChest[Treasure]";
						child1.gameObject.SetActive(true);
						Debug.Log("active");
					}else{
						child1.gameObject.SetActive(false);
						Debug.Log("non^active");
					}
				}
			}
		}
	}



	/// <summary>
	/// 毎フレーム呼ばれる処理
	/// </summary>
	public override void DoUpdate()
	{
		// 範囲外のオブジェクトは見えなくする
		foreach(Transform child1 in MainGameManager.RootDynamic.transform){
			// ドロップアイテム保護
			if(child1.name.IndexOf("[Drop]") < 0 && child1.name.IndexOf("[Treasure]") < 0){
				// アクティブじゃなかったらスキップ
				if(	child1.gameObject.activeSelf == false)
					child1.gameObject.SetActive(SystemCalc.IsHitCheckSphere(child1.localPosition, MainGameManager.MainCameraPos, CHECK_FAR_RAD, 1.0f));
			}

			// ドロップアイテムの処理
			if(child1.name.IndexOf("[Drop]")>=0){
				// ドロップアイテムはプレイヤー座標と近いか調べて自動取得
				if(SystemCalc.IsHitCheckSphere(child1.localPosition, MainGameManager.MainCameraPos, CHECK_DELETE_RAD, 1.0f)){
					// [Drop] and [Treasure] roots are skipped by the activation check above, so
					// chests depend on UpdateRootObjBlock alone. A [Drop] object is destroyed once
					// it is within CHECK_DELETE_RAD of the camera, and since Destroy is deferred
					// to the end of the frame, the walk over RootDynamic is not disturbed.
					GameObject.Destroy(child1.gameObject);
				}
			}else{
				// ドロップアイテム以外かつ
				if (!UiMainGame.IsTapDisp) {
					// For other roots, while the tap display is hidden, a pickup child whose root
					// is within range shows the tap display at the child's local x. The second
					// radius here is 25, against 30 in CheckTapObject.
					foreach (Transform child0 in child1) {
						// 金取得を対象に加える 
						if(		SystemCalc.CheckMatch(child0.name,"coinGetEffect_Few") 
							|| 	SystemCalc.CheckMatch(child0.name,"coinGetEffect_Many") 
							|| 	SystemCalc.CheckMatch(child0.name,"coinGetEffect_Medium") 
							|| 	SystemCalc.CheckMatch(child0.name,"coinBag") ||
							    SystemCalc.CheckMatch(child0.name, "crystal") ||
							    SystemCalc.CheckMatch(child0.name, "pot") ||
							    SystemCalc.CheckMatch(child0.name, "crystal_big")
						  ){
							// このオブジェクトは処理の対象
							// ドロップ物との位置を比較して判別する
							if (SystemCalc.IsHitCheckSphere(child1.localPosition, MainGameManager.MainCameraPos, CHECK_DELETE_RAD, 25.0f)) {
                            CommonLib.Singleton<UiMainGame>.Instance.ShowTapDisp(child0.localPosition.x);
							}
						}
					}
				}
			}

		}
	}
}
