/*
 * Switches the colosseum root between its setting and battle screens and leads back to the home
 * root through a black fade. is_return lets ReturnHome run only once until a screen is opened
 * again.
 */
using System;
using UnityEngine;
using CommonLib;

/// <summary>
/// 闘技場ルート (Scene_Home.obj_root_colosseum) の画面切り替え: 配置画面と対戦画面.
/// </summary>
public class ColosseumManager : Singleton<ColosseumManager>
{
	private const float FADE_TIME = 0.3f;

	public ColosseumSetting setting;					// 配置画面
	public ColosseumBattle battle;						// 対戦画面

	private bool is_return;								// ホームへ戻る途中

	/// <summary>対戦画面を開く (対戦相手は ColosseumBattle.DEFINE_COLOSSEUM_RIVAL_* に入っている).</summary>
	public void OpenBattle()
	{
		TaskManager.Add(this);
		is_return = false;
		setting.gameObject.SetActive(false);
		battle.Open();
	}

	/// <summary>配置画面を開く.</summary>
	public void OpenSetting()
	{
		TaskManager.Add(this);
		is_return = false;
		battle.gameObject.SetActive(false);
		setting.Open();
	}

	/// <summary>暗転してホームのルートへ戻し、_act で画面を開く.</summary>
	public void ReturnHome(Action _act)
	{
		if (is_return)
		{
			return;
		}
		is_return = true;
		ScreenManager.FadeIn(FADE_TIME, ScreenManager.FadeColor.Black);
		// The screens are swapped and _act runs only after the screen is black; the fade back
		// starts after that.
		ScreenManager.WaitFadeAfterExec(() =>
		{
			setting.gameObject.SetActive(false);
			battle.gameObject.SetActive(false);
			Scene_Home.SetRoot(Scene_Home.Root.Home);
			_act();
			ScreenManager.FadeOut(FADE_TIME, ScreenManager.FadeColor.Black);
		});
	}

	/// <summary>戻るキー: 配置画面なら戻る、対戦中は受けるだけ.</summary>
	public override bool DoBack()
	{
		if (setting.gameObject.activeSelf)
		{
			if (DialogManager.Instance.IsShowDialog() == false)
			{
				setting.OnClickBack();
			}
			return true;
		}
		// While a dialog is shown, the back key is consumed without closing the setting screen;
		// false lets the caller handle the key when neither screen is active.
		return battle.gameObject.activeSelf;
	}
}
