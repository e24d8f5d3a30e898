/*
 * Shows skill messages as a short stack of sliding entries. Add only queues text. Each DoUpdate
 * first updates every SkillLogUnit, then moves at most one queued text into the first slot whose
 * root widget alpha is 0, and only while no unit is still sliding in. A new entry slides in from x
 * = 355, pushes older waiting entries up 55, waits about a second, then fades while drifting up.
 * DoInit creates the queue and must run before Add.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonLib;

public class SkillLogUnit : BaseTask{
	public UILabel label;
	public bool is_move = false;
	public float move_pos = 0f;
	public float wait = 0f;
	public override void DoUpdate() {
		// Does nothing until the unit's local x reaches 0 or less. From then on it rises toward
		// move_pos at 500 units per second without overshooting, and counts wait down.
		if(transform.localPosition.x <= 0f){
		
			is_move = false;
			if( transform.localPosition.y < move_pos ){
				transform.SetLocalPositionY( transform.localPosition.y + 500f * Time.deltaTime );
				if( transform.localPosition.y > move_pos ){
					transform.SetLocalPositionY( move_pos );
				}
			}
			
			if( wait > 0f ){
				wait -= Time.deltaTime;
				
				// A move_pos of 220 means four newer entries have pushed this one up (4 × 55), so
				// it fades at once.
				if( move_pos >= 220f ){
					wait = 0f;
				}
				
				// Runs on the frame wait drops to 0 or below: a 0.2-second move up 55 and a fade
				// to alpha 0.
				if( wait <= 0f ){
					TweenPosition tp = TweenPosition.Begin( gameObject, 0.2f, new Vector3( gameObject.LocalPos().x, gameObject.LocalPos().y + 55f, 0f ) );
					tp.ignoreTimeScale = false;

					TweenAlpha ta = TweenAlpha.Begin( gameObject, 0.2f, 0f );
					ta.ignoreTimeScale = false;
				}
			}
		}
	}
}

/**
 * @brief	スキルログ表示
 */
public class Window_SkillLog : Singleton<Window_SkillLog> {
	struct LogData {
		public string text;
		public bool is_friend;
	}
	public UIWidget[] array_root_widget;
	public UISprite[] array_sp_frame;
	public SkillLogUnit[] array_log;

	public UIWidget widget_caption;

	private Queue<LogData> queue_log;
	

	readonly float MOVE_X_SPEED = 0.2f;
	readonly float out_x = 355f;
	/// <summary>
	/// in_x and def_y have no initializer and so stay 0: entries enter at y = 0 and slide to x = 0,
	/// where SkillLogUnit treats them as arrived.
	/// </summary>
	readonly float in_x;
	readonly float def_y;
	readonly float move_y = 100f;

	float time_caption_alpha;

	bool is_wait = false;

	bool is_add_log =false;

	/**
	 * @brief	ログを追加する
	 */
	public static void Add( string _text, bool _is_friend = false ) {
		Singleton<Window_SkillLog>.instance._AddQueue( _text, _is_friend );
	}

	/**
	 * @brief	ログを削除する
	 */
	public static void Clear() {
		Singleton<Window_SkillLog>.instance._Clear();
	}

	/**
	 * @brief	キューに物を追加する
	 */
	private void _AddQueue( string _text, bool _is_friend ) {
		LogData data;
		data.text = _text;
		data.is_friend = _is_friend;
		
		queue_log.Enqueue( data );
	}

	/**
	 * @brief	ログを追加できるならば追加する
	 */
	void _AddLog( LogData _data ) {
		int _idx = -1;
		for (int i = 0; i < array_root_widget.Length; ++i) {
			if (array_root_widget[i].alpha == 0f) {
				_idx = i;
				break;
			}
		}

		if (_idx > -1) {
			
			// Only entries still waiting shift up. An entry that was waiting through two adds ends
			// with move_pos 110.
			for (int i = 0; i < array_root_widget.Length; ++i) {
				if (array_root_widget[i].alpha > 0f) {
					if( array_log[i].wait > 0f ){
						array_log[ i ].move_pos += 55f;
					}
				}
			}
			
			array_root_widget[ _idx ].alpha = 1f;
			array_root_widget[ _idx ].transform.SetLocalPositionX( out_x );
			array_root_widget[ _idx ].transform.SetLocalPositionY( def_y );
			
			array_log[ _idx ].label.text = _data.text;

			array_log[ _idx ].is_move = true;
			array_log[ _idx ].wait = 1f;
			array_log[ _idx ].move_pos = 0f;

			array_sp_frame[ _idx ].color = (_data.is_friend == false) ? Color.white : ColorTable.SkillLog_Friend;

			TweenPosition tp = TweenPosition.Begin( array_root_widget[ _idx ].gameObject, MOVE_X_SPEED, new Vector3 ( in_x, array_root_widget[ _idx ].gameObject.LocalPos().y, 0f ) );
			tp.ignoreTimeScale = false;

			widget_caption.alpha = 1f;
			time_caption_alpha = 1f;
		}
	}
	
	/** 
	 * @brief	全てクリアする
	 * */
	private void _Clear() {
		is_add_log = false;
		queue_log.Clear();
		for (int i = 0; i < array_root_widget.Length; ++i) {
			array_root_widget[ i ].alpha = 0f;
			array_root_widget[ i ].transform.SetLocalPositionX( out_x );
			array_root_widget[ i ].transform.SetLocalPositionY( def_y );
		}

		is_wait = false;
	}

	/** 
	 * @brief	更新処理
	 * */
	override public void DoUpdate() {
		// is_add_log stays true only if no unit is still sliding, and is_wait ends false if any
		// slot is free.
		is_add_log = true;
		is_wait = true;

		for (int i = 0; i < array_log.Length; ++i) {
			array_log[ i ].DoUpdate();

			if (array_log[ i ].is_move == true) {
				is_add_log = false;
			}

			if (array_root_widget[i].alpha == 0f) {
				is_wait = false;
			}
		}

		// キューがまだ化あるならキューのデータを消費する
		if ((queue_log.Count > 0) && (is_add_log == true) && (is_wait == false)) {
			_AddLog( queue_log.Dequeue() );
		}

		// 攻撃キャプションの更新
		if (is_add_log == true) {
			// The caption holds one second after the last add, then fades over one more second,
			// and only while no entry is sliding.
			if (time_caption_alpha > 0f) {
				time_caption_alpha -= Time.deltaTime;
			} else {
				if (widget_caption.alpha > 0f) {
					widget_caption.alpha -= Time.deltaTime;
					if (widget_caption.alpha < 0f) {
						widget_caption.alpha = 0f;
					}
				}
			}
		}
	}
	
	/** 
	 * @brief	初期化処理
	 * */
	override public void DoInit(){
		is_add_log = false;
		queue_log = new Queue<LogData>();
		
		for (int i = 0; i < array_root_widget.Length; ++i) {
			array_root_widget[ i ].alpha = 0f;
			array_root_widget[ i ].transform.SetLocalPositionX( out_x );
			array_root_widget[ i ].transform.SetLocalPositionY( def_y );
		}
		is_wait = false;

		time_caption_alpha = 0f;
		widget_caption.alpha = 0f;
	}
}
