/*
 * Moves a target sprite around a fixed band each frame, bouncing off its edges, and turns its
 * distance from the band's center into an attack multiplier between 0.5 and 1. Awake hides it and
 * wires the press handlers. Set places it, sizes it and gives it a random velocity. Update does
 * nothing while it is hidden. Confusion bends the velocity every frame. Paralysis periodically
 * halts it for an iTween hop chained through GetVal, Turn and ReMove. Tapping the target attacks,
 * tapping the blank area misses, and both hide the cursor.
 */
using UnityEngine;
using CommonLib;

public class TargetCursor : MonoBehaviour {

	static System.Action ow;
	/// <summary>
	/// Movement bounds with y as the top edge: x runs from -425 to 425 and y from 850 down to 0,
	/// which Update enforces.
	/// </summary>
	Rect rect_move = new Rect(-425, 850, 850, 850);
	Rect rect_setting = new Rect(-425, 850, 850, 850);

	/// <summary>
	/// Each velocity component is drawn between 90% and 100% of its base speed.
	/// </summary>
	readonly float OFFSET_RANGE = 0.9f;
	const float MINDIS = 0.5f;
	const float MAXDIS = 1.2f;
	const float MAX_MAG = 1.0f;
	const float MIN_MAG = 0.5f;
	const float MOVE_SPEED = 800f;
	const float SPEED_SCALE_DEF = 1.0f;
	const float SPEED_SCALE_CONFUSION = 1.0f;
	const float SPEED_SCALE_PARALYSIS = 1.2f;
	const int TARGET_TEX_SIZE = 256;
	const float TARGET_MINVAL = 0.8f;
	const float TARGET_SCALE_DEF = 1f;
	const float STOP_TIME = 0.5f;

	public GameObject obj_tex_target;
	public UISprite sp_target;

	public GameObject obj_sp_blank;
	public PressToCall call_blank;

	public PressToCall call_target;

	/// <summary>
	/// These four repeat IsCheckHitArea's calculation every frame without touching cursor_center.
	/// </summary>
	public float xLerpEditor;
	public float yLerpEditor;
	public float distance;
	public float targetM;

	bool isStop;

	float move_speed_offset = 0f;
	float target_scale_offset = 0f;

	float cursor_center = 1f;

	/// <summary>
	/// Grows on every active frame. Confusion feeds it to PingPong, and paralysis halts the cursor
	/// once it passes event_interaval, then resets it.
	/// </summary>
	float event_time_cnt = 0f;
	float event_interaval = 3f;

    //--追加
    private Vector2 base_pos;
    private Vector2 base_vec;
    private Vector2 vec_move;
	private Vector2 offset_pos;
	/// <summary>
	/// Degrees added to the heading per frame under confusion, scaled by rotate_lerp;
	/// SetRotateSpeed redraws it on each wall bounce.
	/// </summary>
	float rotate_speed = 5f;
	float rotate_lerp = 1f;

	float base_speed = 1f;

	string current_guid;

	public Rect RectMove {
		get {
			return(rect_move);
		}
	}

	public float Cursor_Center {
		get{ return cursor_center; }
	}

	/// <summary>
	/// ゲーム開始時に実行される処理
	/// </summary>
	public void Set(bool _isboss = false, int _enemy_id = 0) {
		// Captured before SetTargetColor, which reads it; Update compares against it to spot a
		// weapon change.
		current_guid = PlayerManager.CurrentWeaponGuid;

		// ターゲットカーソルの現在位置設定
		obj_tex_target.transform.SetLocalPosition(Random.Range(rect_setting.x, rect_setting.x + rect_setting.width), 
									Random.Range(rect_setting.y, rect_setting.y - rect_setting.height),
									0f);

        //--追加
        base_pos = (Vector2)new Vector3( obj_tex_target.transform.localPosition.x,
										 obj_tex_target.transform.localPosition.y, 0f );

		obj_tex_target.SetActive(true);
		obj_sp_blank.SetActive(true);

		// 奥義でターゲットカーソルのオフセット設定
		move_speed_offset = Singleton<SkillManager>.Instance.GetTargetCursorSpeed();
		target_scale_offset = Singleton<SkillManager>.Instance.GetTargetCursorSize();

		//　ターゲットのスケーリング・当たり判定を更新
		float _target_size_value = TARGET_SCALE_DEF + target_scale_offset;
		// Hit box and sprite share one size: 256 scaled by 1 plus the skill offset, truncated. An
		// offset of 0.1 gives 281.6, so 281.
		int _target_size = (int)(TARGET_TEX_SIZE * _target_size_value);

		// ターゲットカーソルの当たり判定の設定
		obj_tex_target.GetComponent<BoxCollider>().size = new Vector3( _target_size, _target_size, 1);
		sp_target.SetDimensions( _target_size, _target_size );
		
		// ターゲットカーソルの速度設定
		float x = Random.Range(MOVE_SPEED, 1200f) + move_speed_offset;
		float y = Random.Range(MOVE_SPEED, 1200f) + move_speed_offset;
		base_speed = SPEED_SCALE_DEF;
		rotate_lerp = 1f;

		// Random.Range(0, 2) yields 0 or 1, so each axis is reversed with even odds.
		if (Random.Range(0, 2) == 0)
			x = -x;
		if (Random.Range(0, 2) == 0)
			y = -y;

		SetTargetColor();
        //--移動--
        vec_move = new Vector2( Random.Range( x * OFFSET_RANGE, x), Random.Range( y* OFFSET_RANGE, y) );

		sp_target.alpha = 1f;
		isStop = false;
	}

	/// <summary>
	/// スキルや必殺技判定
	/// </summary>
	/// <returns></returns>
	public bool IsCheckHitArea() {

		// A line through (0.5, 1) and (1.2, 0.5). With c about 1.357, a clamped distance of 0.5
		// gives 1.0, 0.85 gives 0.75 and 1.2 gives 0.5.
		float m = -5f / 7f;
		float c = 1.0f - 0.5f * m;
		

		float xLerp, yLerp, distance;

		// xLerp is 0 at x = 0 and 1 at either side edge. yLerp is 0 at y = 425, the middle of the
		// band, and 1 at the top or bottom. Anywhere within 0.5 of the center scores full, and
		// anything past 1.2 scores half.
		xLerp = Mathf.Abs((obj_tex_target.LocalPos().x) / (rect_move.width / 2));
		yLerp = Mathf.Abs((obj_tex_target.LocalPos().y) - rect_move.height / 2) / (rect_move.height / 2);

		distance = Vector2.Distance(Vector2.zero, new Vector2(xLerp, yLerp));
		distance = Mathf.Clamp(distance, MINDIS, MAXDIS);
		
		cursor_center = distance * m + c;

		Debug.Log("ターゲットカーソルが中央か（攻撃の倍率）=>" + cursor_center * 100f + "%");

		return true;
	}


	/// <summary>
	/// ターゲットカーソル非表示
	/// </summary>
	public void Close() {
		obj_tex_target.SetActive(false);
		obj_sp_blank.SetActive(false);
	}

	public void OnClickTarget() {
		obj_tex_target.SetActive(false);
		obj_sp_blank.SetActive(false);

		float _death_blow_wait = 0f;
		// When IsWeaponSpMax and IsSkillSelect both hold, the deathblow layout is shown and the
		// attack waits 0.3 seconds; otherwise it runs with no delay.
		if (PlayerManager.IsWeaponSpMax && UiMainGame.IsSkillSelect) {

			int _enchant_id = ItemManager.GetItemData( PlayerManager.CurrentWeaponGuid ).enchant_id;
			_death_blow_wait = 0.3f;
			Singleton<UiMainGame>.Instance.ShowLayoutDeathblow();
		}

		// 終わってからやるので微妙に遅らせて表示
		TaskManager.WaitAfterExec( _death_blow_wait, ()=>{
			Singleton<BattleManager>.Instance.ActionPlayerAttack();
		} );
	}

	public void OnClickBlank() {
		obj_tex_target.SetActive(false);
		obj_sp_blank.SetActive(false);

		Singleton<BattleManager>.Instance.ActionPlayerAttackMiss();
	}

	void SetTargetColor() {
		Item._Data _data = ItemManager.GetItemData( current_guid );
		switch (_data.ItemData.element) {
		case ExcelData_Item.Element.NORMAL:	sp_target.spriteName = "target_icon_normal";	break;
		case ExcelData_Item.Element.FIRE:	sp_target.spriteName = "target_icon_fire";		break;
		case ExcelData_Item.Element.WATER:	sp_target.spriteName = "target_icon_water";		break;
		case ExcelData_Item.Element.WIND:	sp_target.spriteName = "target_icon_wind";		break;
		case ExcelData_Item.Element.DARK:	sp_target.spriteName = "target_icon_dark";		break;
		case ExcelData_Item.Element.LIGHT:	sp_target.spriteName = "target_icon_light";		break;
		}
	}

	public float GetFriendCursorCenter() {
		return Random.Range( 0.5f, 1f );
	}

	public float GetCursorCenter() {
		return cursor_center;
	}

	void Update() {
	
		// ターゲットカーソルが動く処理
		if (obj_tex_target.activeSelf == false)
			return;

		if( string.Compare( current_guid,  PlayerManager.CurrentWeaponGuid ) != 0 ) {
			current_guid = PlayerManager.CurrentWeaponGuid;
			SetTargetColor();
		}

		if(!isStop){
			obj_tex_target.transform.SetLocalPositionX( obj_tex_target.LocalPos().x + Calc.TimeDelta(vec_move.x * base_speed));
			obj_tex_target.transform.SetLocalPositionY( obj_tex_target.LocalPos().y + Calc.TimeDelta(vec_move.y * base_speed));
		}

		// Confusion keeps the magnitude but turns the heading. The rotated direction is added to
		// the current one and renormalized, which lands halfway: rotate_speed 10 with rotate_lerp
		// 1 turns 5 degrees this frame.
		if( Singleton<PlayerManager>.Instance.IsStatusAilment( BattleManager.StatusAilment.Confusion ) ) {
			base_speed = SPEED_SCALE_CONFUSION;
			float _mag = vec_move.magnitude;
			Vector2 _normalized = vec_move.normalized;
			//ここから回転とPingPong
			float _angle = Mathf.Atan2( _normalized.y, _normalized.x ) * Mathf.Rad2Deg + rotate_speed * rotate_lerp;

			Vector2 _rotateDir = new Vector2( Mathf.Cos( Mathf.Deg2Rad * _angle ), Mathf.Sin( Mathf.Deg2Rad * _angle ) );

			//動くベクトルにレット代入
			//1Fから1Fの動き
			//.normalizedで正規化してmagの反映
			Vector2 _vec = (_rotateDir + _normalized).normalized * _mag;
			vec_move = _vec;

			// PingPong(t, 1) + 0.5 runs from 0.5 to 1.5, and the clamp caps it at 1: t = 0.2 gives
			// 0.7, and t = 0.8 gives 1.
			float _pp = Mathf.PingPong(event_time_cnt, 1) + MIN_MAG;
			rotate_lerp = Mathf.Clamp(_pp, MIN_MAG, MAX_MAG);
		} else if( Singleton<PlayerManager>.Instance.IsStatusAilment( BattleManager.StatusAilment.Paralysis ) ) {
			base_speed = SPEED_SCALE_PARALYSIS;

			// Saves velocity and position and stops movement. The tween lifts the cursor up to 300
			// units through GetVal, Turn brings it back, and ReMove resumes with the saved
			// velocity.
			if (event_time_cnt > event_interaval) {
				Debug.Log("VecMove    " + vec_move);
                base_vec = vec_move;
                
                offset_pos = Vector2.zero;
                
                base_pos = new Vector2( obj_tex_target.LocalPos().x,
								 obj_tex_target.LocalPos().y );
                
                
				isStop = true;
				event_time_cnt = 0f;
				iTween.ValueTo(gameObject, iTween.Hash(new object[] {"from", 0f, //開始値
				       "to", 1f, // 目的値
				       "onUpdate", "GetVal", // 値の更新処理
				       "oncomplete", "Turn", //値の更新終了時の処理
				       "easetype", iTween.EaseType.easeInElastic,
				       "time", 0.25f}));
			}
		}
		event_time_cnt += Time.deltaTime;


		// ターゲットカーソルが画面外に出たら折り返す処理
		if (obj_tex_target.LocalPos().x < rect_move.x) {
			SetRotateSpeed();
			obj_tex_target.transform.SetLocalPositionX( rect_move.x);
			vec_move.x = -vec_move.x;
		}
		if (obj_tex_target.LocalPos().x > rect_move.x + rect_move.width) {
			SetRotateSpeed();
			obj_tex_target.transform.SetLocalPositionX( rect_move.x + rect_move.width);
			vec_move.x = -vec_move.x;
		}
		if (obj_tex_target.LocalPos().y > rect_move.y) {
			SetRotateSpeed();
			obj_tex_target.transform.SetLocalPositionY( rect_move.y );
			vec_move.y = -vec_move.y;
		}
		if (obj_tex_target.LocalPos().y < rect_move.y - rect_move.height) {
			SetRotateSpeed();
			obj_tex_target.transform.SetLocalPositionY( rect_move.y - rect_move.height);
			vec_move.y = -vec_move.y;
		}

		float m = -5f / 7f;
		float c = 1.0f - 0.5f * m;

		
		xLerpEditor = Mathf.Abs((obj_tex_target.LocalPos().x) / (rect_move.width / 2));
		yLerpEditor = Mathf.Abs((obj_tex_target.LocalPos().y) - rect_move.height / 2) / (rect_move.height / 2);

		distance = Vector2.Distance(Vector2.zero, new Vector2(xLerpEditor, yLerpEditor));
		distance = Mathf.Clamp(distance, MINDIS, MAXDIS);
		
		targetM = distance * m + c;
	}

	void Awake() {
		obj_tex_target.SetActive( false );
		obj_sp_blank.SetActive( false );
		
		call_blank.act_press = OnClickBlank;
		call_target.act_press = OnClickTarget;
	}

	void SetCursorPosition() {
        //--移動--
        base_pos = (Vector2)new Vector3( Random.Range(rect_move.x, rect_move.x + rect_move.width), 
										 Random.Range(rect_move.y, rect_move.y - rect_move.height), 0f );
	}

	void GetVal(float _value) {
		float dis = 300;
		// Vertical offset only: a tween value of 0.5 puts the cursor 150 units above base_pos.
		offset_pos = new Vector2(0, dis * _value);

        obj_tex_target.transform.SetLocalPositionX( base_pos.x + offset_pos.x );
        obj_tex_target.transform.SetLocalPositionY( base_pos.y + offset_pos.y );
	}

	void SetRotateSpeed() {
		float speed = 15f;
		rotate_speed = Random.Range(-speed, speed);
	}

	void Turn() {
		iTween.ValueTo(gameObject, iTween.Hash(new object[] {"from", 1f,
				   "to", 0f,
				   "onUpdate", "GetVal",
				   "oncomplete", "ReMove",
		           "easetype", iTween.EaseType.easeOutElastic,
				   "time", 0.25f}));
	}

	void ReMove() {
		// Each saved component may flip sign, and the next halt comes 0.5 to 4 seconds out.
		isStop = false;
		Debug.Log("BaseVec(before)" + base_vec);
		if (Random.Range(0, 2) == 0) {
			base_vec.x = -base_vec.x;
		}

		if (Random.Range(0, 2) == 0) {
			base_vec.y = -base_vec.y;
		}

		Debug.Log("BaseVec(after)" + base_vec);

		vec_move = base_vec;
		event_interaval = Random.Range(0.5f, 4);


	}
}
