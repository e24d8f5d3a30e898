using UnityEngine;

/// <summary>
/// ホームの背景の飾り (チームの旗と名前の看板)。Scene_Home が DoInit / DoUpdate を呼ぶ
/// </summary>
public class HomeObj : MonoBehaviour
{
	public UISprite sp_emblem;
	public UILabel label_name;

	public void DoInit()
	{
		Refresh();
	}

	public void DoUpdate()
	{
		// 名前やチームは登録の後でしか変わらないが、表示はいつも今の値
		if (gameObject.activeInHierarchy)
		{
			Refresh();
		}
	}

	private void Refresh()
	{
		// チーム 0..5 -> corps_symbol_01..06
		sp_emblem.spriteName = "corps_symbol_0" + (SaveDataManager.TeamCode + 1);
		label_name.text = SaveDataManager.UserName;
	}
}
