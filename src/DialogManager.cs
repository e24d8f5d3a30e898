/*
 * Opens and closes the game's dialogs and the dim screen (fade) behind them. Each Open* method
 * goes through Open, which runs DoInit once per dialog, moves the dialog to the end of list_open,
 * optionally shows the fade, activates it, and sets ActClose so that a dialog closing itself
 * reaches Close and then the caller's action. Close removes the dialog, hides it, recomputes
 * IsOpen and lets CheckFade decide whether the fade goes away. StartConnect is separate: its
 * dialog never enters list_open, and is_connect holds the fade and swallows back presses until the
 * dialog's own ActClose clears it. DoUpdate and DoBack walk list_open, and the back key goes to
 * the newest active dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CommonLib;

/// <summary>
/// ダイアログを開き、閉じたときに呼び出し側の処理を呼ぶ。
/// ダイアログの後ろには半透明の幕 (sp_fade) を出す。ChainSet(true) の間は閉じても幕を残し、
/// 続けて開くダイアログにつなぐ (最後に ChainSet(false) と CloseFade で消す)。
/// 戻るキーは一番新しく開いたダイアログへ渡す。
/// </summary>
public class DialogManager : Singleton<DialogManager>
{
	public UISprite						sp_fade;			// ダイアログの後ろの幕
	public DialogCommonMessage			dialog_common_message;
	public DialogNavigator				dialog_navigator;
	public DialogWebView				dialog_web_view;
	public DialogItemBuy				dialog_item_buy;
	public DialogCollectivelyReceive	dialog_collectively_receive;
	public DialogBeta					dialog_beta;
	public DialogSystemSetting			dialog_system_setting;
	public DialogColosseumResult		dialog_colosseum_result;
	public DialogGreetingResult			dialog_greeting_result;
	public DialogTogertherResult		dialog_togerther_result;
	public DialogCheerResult			dialog_cheer_result;
	public DialogNetworkConnect			dialog_network_connect;

	// 開いているダイアログ (開いた順)
	List<DialogBase> list_open = new List<DialogBase>();
	// DoInit 済みのダイアログ (初めて開くときに一度だけ)
	HashSet<DialogBase> set_init = new HashSet<DialogBase>();
	/// <summary>
	/// Set only through ChainSet. While true, CheckFade never hides the fade.
	/// </summary>
	bool is_chain;
	/// <summary>
	/// True from StartConnect until the connect dialog's ActClose runs.
	/// </summary>
	bool is_connect;

	/// <summary>
	/// Open sets it to true and Close recomputes it; the public setter lets other code overwrite it
	/// in between.
	/// </summary>
	public bool IsOpen { get; set; }

	new void Awake()
	{
		// The base Awake caches the singleton before the task registration below.
		base.Awake();
		// 戻るキーを画面より先に受け取るため、早く登録する
		TaskManager.Add(this);
	}

	// 参照がつながった後で、開いていないダイアログを隠す
	void Start()
	{
		foreach (DialogBase dialog in AllDialogs())
		{
			// Leaves alone dialogs opened before Start ran, and the connect dialog if a connection
			// has already started, so their state is not undone.
			if (dialog == null || list_open.Contains(dialog) || (dialog == dialog_network_connect && is_connect))
			{
				continue;
			}
			// 開かずに閉じられても落ちないように
			DialogBase d = dialog;
			// With this ActClose, a dialog that closes itself before ever being opened goes
			// through Close, which finds it absent from list_open and just hides it.
			d.ActClose = () => Close(d, null);
			d.gameObject.SetActive(false);
		}
		CheckFade();
	}

	public override void DoUpdate()
	{
		// Iterates over a snapshot, so a dialog that opens or closes dialogs during its update
		// does not change the list being walked.
		foreach (DialogBase dialog in list_open.ToArray())
		{
			if (dialog != null && dialog.gameObject.activeInHierarchy)
			{
				dialog.DoUpdate();
			}
		}
	}

	public override bool DoBack()
	{
		// During a connection the back key is consumed and does nothing.
		if (is_connect)
		{
			return true;
		}
		// Newest first. Entries that are destroyed or inactive are skipped.
		for (int i = list_open.Count - 1; i >= 0; --i)
		{
			DialogBase dialog = list_open[i];
			if (dialog != null && dialog.gameObject.activeInHierarchy)
			{
				dialog.DoBack();
				return true;
			}
		}
		// With no active dialog the key is still consumed while a connection or the fade is
		// showing.
		return IsShowDialog();
	}

	#region Open
	public void OpenCommonMessage(DialogCommonMessage.Type _type, string _message, Action _close, Action _positive = null, Action _negative = null)
	{
		// Open runs DoInit before Set fills in the content.
		Open(dialog_common_message, _close, true);
		dialog_common_message.Set(_type, _message, _positive, _negative);
	}

	public void OpenNavigator(Action _close, ExcelData_Navigator.SceneType _scene)
	{
		// ナビゲーターは自分の幕を持つ
		Open(dialog_navigator, _close, false);
		// Activation comes before the navigator's own Open call.
		dialog_navigator.Open(_scene);
	}

	public void OpenWebView(DialogWebView.Type _type)
	{
		Open(dialog_web_view, null, true);
		dialog_web_view.OnClickOpen(_type);
	}

	public void OpenItemBuy(ExcelData_Item.ItemData _data)
	{
		Open(dialog_item_buy, null, true);
		dialog_item_buy.SetData(_data);
	}

	public void OpenCollectivelyReceive(Action _close, List<string> _list_str)
	{
		Open(dialog_collectively_receive, _close, true);
		dialog_collectively_receive.Open(_list_str);
	}

	public void OpenBetaReward()
	{
		Open(dialog_beta, null, true);
		dialog_beta.Open();
	}

	public void OpenSystemSetting()
	{
		Open(dialog_system_setting, null, true);
		dialog_system_setting.SetData();
	}

	public void OpenOutTimeColosseumResult(Action _close)
	{
		Open(dialog_colosseum_result, _close, true);
		dialog_colosseum_result.Open();
	}

	public void OpenGreetingResult(Action _close)
	{
		Open(dialog_greeting_result, _close, true);
		dialog_greeting_result.Open();
	}

	public void OpenTogertherResult(Action _close)
	{
		Open(dialog_togerther_result, _close, true);
		dialog_togerther_result.Open();
	}

	public void OpenCheerResult(Action _close)
	{
		Open(dialog_cheer_result, _close, true);
		dialog_cheer_result.Open();
	}

	/// <summary>
	/// 通信中の表示を出し、返ってきた DialogNetworkConnect で通信する (例: StartConnect(cb).CallTime())。
	/// 成功すると表示を消して _callback を呼ぶ。失敗すると DialogNetworkConnect がエラーを出す
	/// </summary>
	public DialogNetworkConnect StartConnect(NiftyNetwork.CallBackData _callback)
	{
		DialogNetworkConnect connect = dialog_network_connect;
		// The connect dialog is also initialised only once, through set_init.
		Init(connect);
		// Set before SetFade, so any CheckFade that runs during the connection keeps the fade up.
		is_connect = true;
		SetFade(true);
		connect.gameObject.SetActive(true);
		connect.SetCallBack(_callback);
		// Replaced on every call, so only the latest connection's cleanup runs.
		connect.ActClose = () =>
		{
			is_connect = false;
			connect.gameObject.SetActive(false);
			CheckFade();
		};
		return connect;
	}
	#endregion

	#region Close
	/// <summary>true の間はダイアログを閉じても幕を残す</summary>
	public void ChainSet(bool _flg)
	{
		is_chain = _flg;
	}

	/// <summary>幕を消す</summary>
	public void CloseFade()
	{
		SetFade(false);
	}

	/// <summary>ダイアログが閉じ終わる時間の後に実行</summary>
	public void CloseWait(Action _act)
	{
		TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, _act);
	}

	/// <summary>ダイアログか通信表示か幕が出ている</summary>
	public bool IsShowDialog()
	{
		return is_connect || IsAnyOpen() || (sp_fade != null && sp_fade.gameObject.activeSelf);
	}
	#endregion

	void Open(DialogBase _dialog, Action _close, bool _is_fade)
	{
		Init(_dialog);
		IsOpen = true;
		// Remove then Add moves a dialog that is already open to the newest position without
		// duplicating it.
		list_open.Remove(_dialog);
		list_open.Add(_dialog);
		if (_is_fade)
		{
			SetFade(true);
		}
		_dialog.gameObject.SetActive(true);
		_dialog._CommonOpen();
		// Replaced on every open, so only the latest caller's _close runs.
		_dialog.ActClose = () => Close(_dialog, _close);
	}

	// 閉じる: 隠して、続きがなければ幕を消し、呼び出し側の処理を呼ぶ
	void Close(DialogBase _dialog, Action _close)
	{
		// _CommonClose runs only while the dialog is listed, so a second close skips it; _close
		// still runs every time.
		if (list_open.Remove(_dialog))
		{
			_dialog._CommonClose();
		}
		_dialog.gameObject.SetActive(false);
		IsOpen = IsAnyOpen();
		CheckFade();
		if (_close != null)
		{
			_close();
		}
	}

	void Init(DialogBase _dialog)
	{
		// HashSet.Add returns false for a dialog already seen, so DoInit runs once per dialog for
		// the object's lifetime.
		if (set_init.Add(_dialog))
		{
			_dialog.DoInit();
		}
	}

	bool IsAnyOpen()
	{
		// Drops destroyed dialogs, which Unity compares equal to null, before the check.
		list_open.RemoveAll(d => d == null);
		foreach (DialogBase dialog in list_open)
		{
			if (dialog.gameObject.activeInHierarchy)
			{
				return true;
			}
		}
		return false;
	}

	// つなぎ中でも通信中でもなく、開いたダイアログも無ければ幕を消す
	void CheckFade()
	{
		// The fade stays while any of the three holds it.
		if (!is_chain && !is_connect && !IsAnyOpen())
		{
			SetFade(false);
		}
	}

	void SetFade(bool _flg)
	{
		if (sp_fade == null)
		{
			return;
		}
		sp_fade.gameObject.SetActive(_flg);
		// The alpha is reset as well as the active flag, so the next show starts at the configured
		// alpha.
		sp_fade.alpha = _flg ? WindowDefine.COMMON_OPEN_FADE_ALPHA : 0f;
	}

	IEnumerable<DialogBase> AllDialogs()
	{
		yield return dialog_common_message;
		yield return dialog_navigator;
		yield return dialog_web_view;
		yield return dialog_item_buy;
		yield return dialog_collectively_receive;
		yield return dialog_beta;
		yield return dialog_system_setting;
		yield return dialog_colosseum_result;
		yield return dialog_greeting_result;
		yield return dialog_togerther_result;
		yield return dialog_cheer_result;
		yield return dialog_network_connect;
	}
}
