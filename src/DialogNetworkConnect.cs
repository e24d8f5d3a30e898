/*
 * Puts a connection dialog in front of the NiftyNetwork singleton's requests. Each Call method
 * forwards its arguments with CallBackReturnData as the completion handler. On success the dialog
 * closes and the handler stored by SetCallBack gets the result; on failure root_dialog pops up
 * again. SetCallBack must run before a request, and Open must run before Close, since Close uses
 * the button tween created in Open.
 */
using System;
using UnityEngine;
using CommonLib;

public class DialogNetworkConnect : DialogBase
{
	/// <summary>
	/// Handler for the result of the current request; each SetCallBack replaces it.
	/// </summary>
	private NiftyNetwork.CallBackData callBack;

	public DialogBase root_dialog;

	public DialogMunirin munidialog;

	public GameObject close_bt;

	public GameObject title_bt;

	public GameObject obj_buttons_root;

	private TweenAlpha tw_buttons_alpha;

	private static Action qu;

	public void SetCallBack(NiftyNetwork.CallBackData _callback)
	{
		this.callBack = _callback;
	}

	/// <summary>
	/// The close flag chooses the button: true shows the close button, false the title button. The
	/// dialog scales up from zero over one dialog speed, and the buttons start transparent and fade
	/// in only after that.
	/// </summary>
	public void Open(bool close)
	{
		this.close_bt.SetActive(close);
		this.title_bt.SetActive(!close);
		iTween.Stop(this.root_dialog.gameObject, "scale");
		this.root_dialog.transform.SetLocalScaleToZero();
		this.root_dialog.gameObject.SetActive(true);
		iTween.ScaleTo(this.root_dialog.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", WindowDefine.COMMON_DIALOG_SPPED, "easetype", iTween.EaseType.easeOutBack));
		this.obj_buttons_root.SetActive(true);
		// A zero-length tween snaps the buttons' alpha to 0 at once.
		this.tw_buttons_alpha = TweenAlpha.Begin(this.obj_buttons_root, 0f, 0f);
		this.tw_buttons_alpha.ignoreTimeScale = false;
		TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, delegate
		{
			this.tw_buttons_alpha = TweenAlpha.Begin(this.obj_buttons_root, WindowDefine.DIALOG_CLOSE_BUTTON, 1f);
		});
	}

	public void Close()
	{
		// Stops any running scale tween first, so an unfinished open cannot fight the shrink.
		iTween.Stop(this.root_dialog.gameObject, "scale");
		iTween.ScaleTo(this.root_dialog.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", WindowDefine.COMMON_DIALOG_SPPED, "easetype", iTween.EaseType.easeInBack));
		TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, delegate
		{
			this.root_dialog.gameObject.SetActive(false);
		});
		// Replaces root_dialog's close action, so closing from there hides it and runs this Close
		// again.
		this.root_dialog.ActClose = delegate
		{
			Debug.Log("Close");
			this.root_dialog.gameObject.SetActive(false);
			this.Close();
		};
		this.obj_buttons_root.SetActive(false);
		// Needs tw_buttons_alpha from Open; disabling it stops a fade still running.
		this.tw_buttons_alpha.enabled = false;
	}

	/// <summary>
	/// Hides the popup at start; Open makes it visible.
	/// </summary>
	public override void DoInit()
	{
		this.root_dialog.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the dialog before asking NiftyNetwork to retry.
	/// </summary>
	public void Retry()
	{
		this.Close();
		Singleton<NiftyNetwork>.Instance.Retry();
	}

	/// <summary>
	/// Starts a 0.3 s black fade. Once it finishes, it fades out over 0.3 s, switches the music to
	/// the title BGM and loads the "Title" scene.
	/// </summary>
	public void Title()
	{
		this.Close();
		ScreenManager.FadeIn(0.3f, ScreenManager.FadeColor.Black);
		ScreenManager.WaitFadeAfterExec(delegate
		{
			ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);
			Singleton<AudioManager>.Instance.StopBgm(false);
			Singleton<AudioManager>.Instance.PlayBgm(AudioManager.BGM.Title, true);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
		});
	}

	/// <summary>
	/// Every Call method has this shape: one NiftyNetwork request with CallBackReturnData as its
	/// handler, so each outcome goes through the success/failure split there.
	/// </summary>
	public void CallTime()
	{
		Singleton<NiftyNetwork>.Instance.CallTime(this.CallBackReturnData);
	}

	public void CallSignUp(string _user_name, int _nickname, int _level, int _power, int _team, string _weapon, string _status)
	{
		Singleton<NiftyNetwork>.Instance.CallSignUp(this.CallBackReturnData, _user_name, _nickname, _level, _power, _team, _weapon, _status);
	}

	public void CallLogin(string _user_name, int _nickname, int _level, int _power, int _team, string _weapon, string _status)
	{
		Singleton<NiftyNetwork>.Instance.CallLogin(this.CallBackReturnData, _user_name, _nickname, _level, _power, _team, _weapon, _status);
	}

	/// <summary>
	/// The defaults -1 and "" are passed on unchanged to NiftyNetwork.
	/// </summary>
	public void CallUpdateUserData(int _level = -1, int _power = -1, int _team = -1, string _weapon = "")
	{
		Singleton<NiftyNetwork>.Instance.CallUpdateUserData(this.CallBackReturnData, _level, _power, _team, _weapon);
	}

	public void CallFindParty(int _level)
	{
		Singleton<NiftyNetwork>.Instance.CallFindParty(this.CallBackReturnData, _level);
	}

	public void CallFriendRequest(string _user_id)
	{
		Singleton<NiftyNetwork>.Instance.CallFriendRequest(this.CallBackReturnData, _user_id);
	}

	public void CallFriendRequestInput(string _user_name)
	{
		Singleton<NiftyNetwork>.Instance.CallFriendRequestInput(this.CallBackReturnData, _user_name);
	}

	public void CallFriendAccept(string _user_id)
	{
		Singleton<NiftyNetwork>.Instance.CallFriendAccept(this.CallBackReturnData, _user_id);
	}

	public void CallFriendRefuse(string _user_id)
	{
		Singleton<NiftyNetwork>.Instance.CallFriendRefuse(this.CallBackReturnData, _user_id);
	}

	public void CallFriendRequestCancel(string _user_id)
	{
		Singleton<NiftyNetwork>.Instance.CallFriendRequestCancel(this.CallBackReturnData, _user_id);
	}

	public void CallFriendCancel(string _user_id)
	{
		Singleton<NiftyNetwork>.Instance.CallFriendCancel(this.CallBackReturnData, _user_id);
	}

	public void CallFriendGetList()
	{
		Singleton<NiftyNetwork>.Instance.CallFriendGetList(this.CallBackReturnData);
	}

	public void CallFindRival(int _level, int _team)
	{
		Singleton<NiftyNetwork>.Instance.CallFindRival(this.CallBackReturnData, _level, _team);
	}

	public void CallTogether(string _user_id, bool _exist_flg)
	{
		Singleton<NiftyNetwork>.Instance.CallTogether(this.CallBackReturnData, _user_id, _exist_flg);
	}

	public void CallCheer(string _user_name)
	{
		Singleton<NiftyNetwork>.Instance.CallCheer(this.CallBackReturnData, _user_name);
	}

	public void CallGreet(string _user_id)
	{
		Singleton<NiftyNetwork>.Instance.CallGreet(this.CallBackReturnData, _user_id);
	}

	public void CallColosseumWinLose(bool _win_flg, string _user_id)
	{
		Singleton<NiftyNetwork>.Instance.CallColosseumWinLose(this.CallBackReturnData, _win_flg, _user_id);
	}

	public void CallColosseumuData(string _data)
	{
		Singleton<NiftyNetwork>.Instance.CallColosseumuData(this.CallBackReturnData, _data);
	}

	public void CallGetOrb()
	{
		Singleton<NiftyNetwork>.Instance.CallGetOrb(this.CallBackReturnData);
	}

	public void CallSetOrb(int _orb)
	{
		Singleton<NiftyNetwork>.Instance.CallSetOrb(this.CallBackReturnData, _orb);
	}

	public void CallSetAndTimeOrb(int _orb)
	{
		// Forwards to CallSetOrbAndTime.
		Singleton<NiftyNetwork>.Instance.CallSetOrbAndTime(this.CallBackReturnData, _orb);
	}

	public void CallDummy(int _time)
	{
		Singleton<NiftyNetwork>.Instance.CallDummy(this.CallBackReturnData, _time);
	}

	public void CallPresentGetList()
	{
		Singleton<NiftyNetwork>.Instance.CallPresentGetList(this.CallBackReturnData);
	}

	public void CallTakeOver(string _takeOverId)
	{
		Singleton<NiftyNetwork>.Instance.CallTakeOver(this.CallBackReturnData, _takeOverId);
	}

	public void CallGetTakeOver(string _userId)
	{
		Singleton<NiftyNetwork>.Instance.CallGetTakeOver(this.CallBackReturnData, _userId);
	}

	public void CallSetTakeOver(bool _enable)
	{
		Singleton<NiftyNetwork>.Instance.CallSetTakeOver(this.CallBackReturnData, _enable);
	}

	public void CallEventGetTeamData()
	{
		Singleton<NiftyNetwork>.Instance.CallEventGetTeamData(this.CallBackReturnData);
	}

	/// <summary>
	/// On failure the dialog reopens with the title button and the stored handler is not called. On
	/// success, act_close runs before the handler receives the result.
	/// </summary>
	private void CallBackReturnData(NiftyNetwork.ReturnData value)
	{
		if (value.success)
		{
			this.act_close();
			this.callBack(value);
		}
		else
		{
			this.Open(false);
		}
	}
}
