/*
 * Battle icon for the companion. SetData fills the name and level from PlayerManager.FriendData,
 * or blanks them when there is no companion. Tapping the icon toggles the detail panel only when a
 * companion exists. SetAttack tints the icon yellow until Reset restores white.
 */
using UnityEngine;

/// <summary>
/// 同行者のアイコンと詳細。アイコンを押すと詳細を開閉、連携攻撃でアイコンの色が変わる
/// </summary>
public class Layout_BattleFriend : MonoBehaviour
{
	public UISprite sp_icon;
	public GameObject obj_detail;
	public UILabel label_name;
	public UILabel label_level;

	public bool IsDisp
	{
		get { return obj_detail.activeSelf; }
	}

	// 同行者の表示 (いなければ空)
	public void SetData()
	{
		FriendData friend = PlayerManager.FriendData;
		label_name.text = friend != null ? friend.Name : string.Empty;
		label_level.text = friend != null ? StringTable.PARAM_LEVEL + friend.Level : string.Empty;
		Close();
	}

	// 枠を戻す
	public void Reset()
	{
		sp_icon.color = Color.white;
		Close();
	}

	public void Close()
	{
		obj_detail.SetActive(false);
	}

	// 連携攻撃が出た
	public void SetAttack()
	{
		sp_icon.color = Color.yellow;
	}

	public void OnClickIcon()
	{
		if (PlayerManager.FriendData == null)
		{
			return;
		}
		obj_detail.SetActive(!obj_detail.activeSelf);
	}
}
