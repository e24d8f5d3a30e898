/*
 * Shows the quest's running gold and item count during travel. Reset zeroes the labels at quest
 * start, and RefreshData copies MainGameManager's current values.
 */
using CommonLib;

/// <summary>
/// 移動中に出す、このクエストで得たゴールドとアイテムの数
/// </summary>
public class Layout_GetInfo : Singleton<Layout_GetInfo>
{
	public UILabel label_gold;
	public UILabel label_item;

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	// クエスト開始時
	public void Reset()
	{
		label_gold.text = "0";
		label_item.text = "0";
	}

	public void RefreshData()
	{
		label_gold.text = MainGameManager.CurrentGold.ToString();
		label_item.text = MainGameManager.ListCurrentItem.Count.ToString();
	}
}
