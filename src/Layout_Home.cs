using UnityEngine;

/// <summary>
/// ホーム画面。所持ゴールド・オーブ・フレンドポイント・スタミナを表示する
/// </summary>
public class Layout_Home : CommonLib.Singleton<Layout_Home>
{
	public UILabel label_gold;
	public UILabel label_orb;
	public UILabel label_fp;
	public UILabel label_stamina;

	public void Open()
	{
		CommonLib.Singleton<Scene_Home>.Instance.SetBackButton(false);
		Refresh();
	}

	public override void DoUpdate()
	{
		// ダイアログやスタミナの回復で変わるので毎フレーム
		if (gameObject.activeSelf)
		{
			Refresh();
		}
	}

	private void Refresh()
	{
		label_gold.text = SaveDataManager.Gold.ToString();
		label_orb.text = SaveDataManager.Orb.ToString();
		label_fp.text = SaveDataManager.Fp.ToString();
		label_stamina.text = SaveDataManager.Stamina + "/" + CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina();
	}
}
