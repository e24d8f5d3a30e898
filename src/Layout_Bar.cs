/*
 * Friend screen with four tabs. Each tab press requests the friend lists, keeps the list matching
 * the tab in list_user and rebuilds the scroll view rows from it. Each row receives its list
 * index, which SetGreet uses to mark the greeted friend. A separate request sends a friend request
 * by typed name and reports the result in a message.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonLib;

/// <summary>
/// 酒場 (フレンド): 候補・フレンド・申請中・承認待ちのタブ。タブを押すたびにサーバーから読み直す
/// </summary>
public class Layout_Bar : Singleton<Layout_Bar>
{
	// array_sp_tab / array_label_tab と行のボタン (OtherPlayer_List_Row.array_obj_root_button) の並び
	public enum RootType
	{
		Candidate,
		Friend,
		Applying,
		Approval,
	}

	private readonly float LIST_START_Y = 358f;
	private readonly float LIST_OFFSET = 233f;

	public GameObject prefab_row;			// OtherPlayer_List_Row
	public UIScrollView scroll_view;
	public UISprite[] array_sp_tab;
	public UILabel[] array_label_tab;
	public UIInput input_name;				// 名前でフレンド申請

	private List<NiftyNetwork.ReturnData.UserData> list_user = new List<NiftyNetwork.ReturnData.UserData>();

	public void Open()
	{
		Singleton<Scene_Home>.Instance.SetBackButton(true, () =>
		{
			Singleton<Scene_Home>.Instance.OnClickHome();
		});
		// Opening always starts on the Friend tab.
		OnClickTabFriend();
	}

	public void OnClickTabCandidate()
	{
		Load(RootType.Candidate);
	}

	public void OnClickTabFriend()
	{
		Load(RootType.Friend);
	}

	public void OnClickApplying()
	{
		Load(RootType.Applying);
	}

	public void OnClickApproval()
	{
		Load(RootType.Approval);
	}

	// 名前で申請する
	public void OnClickRequestInput()
	{
		// Dialog chaining stays on during the request and is switched off in its callback before
		// the result message opens.
		Singleton<DialogManager>.Instance.ChainSet(true);
		Singleton<DialogManager>.Instance.StartConnect(_data =>
		{
			Singleton<DialogManager>.Instance.ChainSet(false);
			string message = StringTable.FRIEND_REQUEST_SEND.Replace("<name>", input_name.value);
			// The checks are exclusive and run in this order. With no error flag, the sent message
			// contains the typed name.
			if (_data.friendData.errorNotFound)			message = StringTable.CHEER_ERROR_NOTFOUND;
			else if (_data.friendData.errorMyFull)		message = StringTable.FRIEND_FULL_MY;
			else if (_data.friendData.errorFriendFull)	message = StringTable.FRIEND_FULL_OPPONENT;
			Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, message, () => { });
		}).CallFriendRequestInput(input_name.value);
	}

	// 挨拶した (_index はフレンドタブの行)
	public void SetGreet(int _index)
	{
		NiftyNetwork.ReturnData.UserData user = list_user[_index];
		user.SetGreet();
		// Writing the copy back keeps the change even if UserData is a value type.
		list_user[_index] = user;
	}

	private void Load(RootType _type)
	{
		Singleton<DialogManager>.Instance.StartConnect(_data =>
		{
			// On failure, list_user and the shown rows stay as they were.
			if (!_data.success)
			{
				Debug.Log("失敗");
				return;
			}
			switch (_type)
			{
				case RootType.Candidate:	list_user = _data.friendData.friendCandidate;	break;
				case RootType.Friend:		list_user = _data.friendData.friend;			break;
				case RootType.Applying:		list_user = _data.friendData.friendRequest;		break;
				case RootType.Approval:		list_user = _data.friendData.friendReceive;		break;
			}
			SetList(_type);
		}).CallFriendGetList();
	}

	private void SetList(RootType _type)
	{
		for (int i = 0; i < array_sp_tab.Length; i++)
		{
			// The tab at the enum's index shows the selected look; the others show the plain one.
			array_sp_tab[i].spriteName = i != (int)_type ? "tab_01" : "tab_02";
		}
		for (int i = 0; i < array_label_tab.Length; i++)
		{
			array_label_tab[i].color = i != (int)_type ? ColorTable.TabDisable : Color.white;
		}

		foreach (Transform child in scroll_view.transform)
		{
			// The child named _dummy is kept; every other row is destroyed before the new ones are
			// added.
			if (child.name != "_dummy")
			{
				Destroy(child.gameObject);
			}
		}
		for (int i = 0; i < list_user.Count; i++)
		{
			GameObject obj = NGUITools.AddChild(scroll_view.gameObject, prefab_row);
			// Rows go downward from y 358 in steps of 233; e.g. row 2 sits at -108.
			obj.transform.SetLocalPosition(0f, LIST_START_Y - i * LIST_OFFSET, 0f);
			obj.GetComponent<OtherPlayer_List_Row>().SetData(list_user[i], _type, i);
		}
		scroll_view.ResetPosition();
	}
}
