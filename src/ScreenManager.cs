/*
 * Static access to one scene component that holds the fade sprite, touch blocker, loading tips and
 * UI roots. Current finds that component lazily, and every call tolerates it being missing. A fade
 * is an alpha tween on one sprite. fade_serial numbers each fade, so the delayed hide after a
 * fade-out, and any StopFade, apply only to the latest fade. Timing uses Time.time and TaskManager
 * waits, so fades follow the time scale.
 */
using System;
using UnityEngine;

/// <summary>
/// 画面全体のフェード・タッチブロック・ロード中 Tips と UI の基準 (UIRoot, パネルの根)。
/// 静的メソッドで使う。絵の部品はシーンに置いたこのコンポーネントが持つ (無くても動く)。
/// FadeIn で画面を覆い、FadeOut で覆いを外す。時間はゲーム時間 (TaskManager と同じ時計)。
/// </summary>
public class ScreenManager : MonoBehaviour
{
	public enum FadeColor
	{
		Black,
		White,
	}

	public UISprite		sp_fade;			// 画面を覆う一枚絵
	public GameObject	obj_touch_block;	// 全面のコライダー
	public GameObject	obj_load_tips;		// ロード中の Tips 画面
	public UILabel		label_tips;
	public UIRoot		ui_root;
	public GameObject	obj_panel_root;		// UI パネルの根 (UI エフェクトの親)

	static ScreenManager s_instance;

	static float	fade_end_time;		// 今のフェードが終わる時刻 (Time.time)
	static float	fade_duration;
	static int		fade_serial;		// 古いフェードの終了処理を無視するための番号

	public static bool IsTitleExec { get; set; } = true;

	static ScreenManager Current
	{
		get
		{
			if (s_instance == null)
			{
				// Passing true also finds inactive objects.
				s_instance = FindObjectOfType<ScreenManager>(true);
			}
			return s_instance;
		}
	}

	void Awake()
	{
		s_instance = this;
		// シーンの作り直しで前の状態を持ち越さない
		IsTitleExec = true;
		fade_end_time = 0f;
		fade_duration = 0f;
		// Bumping the serial voids any hide callbacks queued by fades from before this Awake.
		fade_serial++;
		// 始めは何も覆わない
		if (sp_fade != null)
		{
			sp_fade.gameObject.SetActive(false);
		}
		TouchBlock(false);
		SetLoadTips(false);
	}

	#region Fade
	public static void FadeIn(float _time, FadeColor _color)
	{
		StartFade(_time, _color, 1f);
	}

	public static void FadeOut(float _time, FadeColor _color)
	{
		StartFade(_time, _color, 0f);
	}

	static void StartFade(float _time, FadeColor _color, float _alpha)
	{
		// Negative durations clamp to 0, so the end time never lies before now.
		_time = Mathf.Max(0f, _time);
		fade_duration = _time;
		fade_end_time = Time.time + _time;
		// The serial and end time update even when no sprite exists, so WaitFadeAfterExec still
		// waits out the duration.
		int serial = ++fade_serial;

		UISprite sp = FadeSprite;
		if (sp == null)
		{
			return;
		}
		Color col = _color == FadeColor.White ? Color.white : Color.black;
		// A visible sprite starts from its current alpha, so a reversed fade continues from where
		// it was. Example: a fade-in stopped at 0.4 followed by a fade-out runs from 0.4 to 0. A
		// hidden sprite starts transparent.
		col.a = sp.gameObject.activeSelf ? sp.alpha : 0f;
		sp.color = col;
		sp.gameObject.SetActive(true);
		TweenAlpha tw = TweenAlpha.Begin(sp.gameObject, _time, _alpha);
		// The tween follows the time scale, which matches the Time.time clock that TaskManager
		// uses for the hide.
		tw.ignoreTimeScale = false;

		if (_alpha <= 0f)
		{
			// 覆いが外れたら隠す (後から別のフェードが始まっていたら何もしない)
			TaskManager.WaitAfterExec(_time, () =>
			{
				if (serial == fade_serial && sp != null)
				{
					sp.gameObject.SetActive(false);
				}
			});
		}
	}

	/// <summary>今のフェードが終わってから実行 (フェード中でなければ次のフレーム)</summary>
	public static void WaitFadeAfterExec(Action _act)
	{
		// Past the end this gives 0, which runs on the next frame. It never waits longer than the
		// last fade's duration.
		float remain = Mathf.Clamp(fade_end_time - Time.time, 0f, fade_duration);
		TaskManager.WaitAfterExec(remain, _act);
	}

	/// <summary>フェードを止めて覆いを外す</summary>
	public static void StopFade()
	{
		// Bumping the serial skips any pending hide queued by an earlier fade-out.
		fade_serial++;
		fade_end_time = Time.time;
		UISprite sp = FadeSprite;
		if (sp == null)
		{
			return;
		}
		TweenAlpha tw = sp.GetComponent<TweenAlpha>();
		if (tw != null)
		{
			// Disabling the tween keeps it from writing alpha back after it is zeroed here.
			tw.enabled = false;
		}
		sp.alpha = 0f;
		sp.gameObject.SetActive(false);
	}

	static UISprite FadeSprite
	{
		get { return Current != null ? Current.sp_fade : null; }
	}
	#endregion

	public static void TouchBlock(bool _flg)
	{
		if (Current != null && Current.obj_touch_block != null)
		{
			Current.obj_touch_block.SetActive(_flg);
		}
	}

	/// <summary>ロード中の Tips 画面を出す / 消す。_act は切り替えた後に呼ぶ</summary>
	public static void SetLoadTips(bool _flg, Action _act = null)
	{
		if (Current != null)
		{
			if (Current.label_tips != null)
			{
				Current.label_tips.text = StringTable.TIPS_LOAD_CAPTION;
				Current.label_tips.gameObject.SetActive(_flg);
			}
			if (Current.obj_load_tips != null)
			{
				Current.obj_load_tips.SetActive(_flg);
			}
		}
		// The callback runs even when no component is found.
		if (_act != null)
		{
			_act();
		}
	}

	public static GameObject PanelRoot
	{
		get
		{
			if (Current == null)
			{
				return null;
			}
			// Falls back to the component's own object when no panel root is set.
			return Current.obj_panel_root != null ? Current.obj_panel_root : Current.gameObject;
		}
	}

	public static UIRoot UI_Root
	{
		get
		{
			if (Current != null && Current.ui_root != null)
			{
				return Current.ui_root;
			}
			return FindObjectOfType<UIRoot>(true);
		}
	}

	// 画面の横 / 縦
	public static float Aspect
	{
		get { return (float)Screen.width / Screen.height; }
	}
}
