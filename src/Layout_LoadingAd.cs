/*
 * Loading screen that carries an ad. Close shows a loading text for LOAD_TIME seconds, then the
 * close button; OnClickClose hides the screen and runs the stored callback once. SetType picks
 * quest or colosseum texts and is read when the texts are set. An ad tap runs whichever action
 * SetAdClickEvent or SetHouseAdClickListener stored last.
 */
using System;
using UnityEngine;
using CommonLib;

/// <summary>
/// クエスト・コロシアムの読み込み画面 (ネイティブ広告つき)。
/// 読み込みが済んだら閉じるボタンを出し、押すと閉じて続きを呼ぶ
/// </summary>
public class Layout_LoadingAd : Singleton<Layout_LoadingAd>
{
	public enum Type
	{
		Quest,
		Colosseum,
	}

	private const float LOAD_TIME = 3f;		// 読み込み中を出しておく秒数

	// 広告 (AdManager が書く)
	public UILabel label_text_title;
	public UILabel label_text_description;
	public UITexture tex_ad;

	public UILabel label_loading;
	public GameObject obj_button_close;
	public NativeAdManager native_ad;		// 自社広告のストアページを開く (AdClick)

	private Type type;
	private Action act_close;
	private Action act_ad_click;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void SetType(Type _type)
	{
		type = _type;
	}

	// 読み込み中を出し、LOAD_TIME 後に閉じるボタンを出す。閉じたら _act を呼ぶ
	public void Close(Action _act)
	{
		act_close = _act;
		label_loading.text = type == Type.Quest ? StringTable.LAYOUT_QUEST_AD_LOADING_START : StringTable.LAYOUT_COLOSSEUM_AD_LOADING_START;
		obj_button_close.SetActive(false);
		// The end text and the close button appear in the delayed action, and type is read again
		// at that time.
		TaskManager.WaitAfterExec(LOAD_TIME, () =>
		{
			label_loading.text = type == Type.Quest ? StringTable.LAYOUT_QUEST_AD_LOADING_END : StringTable.LAYOUT_COLOSSEUM_AD_LOADING_END;
			obj_button_close.SetActive(true);
		});
	}

	public void SetAdClickEvent(Action _event)
	{
		act_ad_click = _event;
	}

	public void SetHouseAdClickListener(int _no)
	{
		// The slot number is captured, so the click later opens that house ad.
		act_ad_click = () => native_ad.AdClick(_no);
	}

	public void OnClickAd()
	{
		if (act_ad_click != null)
		{
			act_ad_click();
		}
	}

	public void OnClickClose()
	{
		gameObject.SetActive(false);
		// The callback is cleared before it is invoked, so it runs at most once per Close.
		Action act = act_close;
		act_close = null;
		if (act != null)
		{
			act();
		}
	}
}
