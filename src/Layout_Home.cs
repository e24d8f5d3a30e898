/*
 * Home screen header: copies the saved gold, orb, friend point and stamina counts into labels and
 * shows three notification badges. Open hides the back button and fills the labels once. DoUpdate
 * refills them every frame while the object is active, so values changed elsewhere appear without
 * an explicit call.
 */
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
	public UILabel label_stamina_time;		// 次の回復までの時間 (最大未満の間)
	public UILabel label_present;			// 通知の数 (0 なら隠す)
	public UILabel label_mission;
	public UILabel label_friend;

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
		// Shown as current/max, where the max comes from CalcCurrentStamina and grows with level;
		// e.g. stamina 12 at level 5 reads "12/24".
		label_stamina.text = SaveDataManager.Stamina + "/" + CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina();
		// The recovery countdown is visible only while stamina is below the max.
		label_stamina_time.gameObject.SetActive(SaveDataManager.Stamina < CommonLib.Singleton<PlayerManager>.Instance.CalcCurrentStamina());
		label_stamina_time.text = CommonLib.Singleton<NiftyNetwork>.Instance.StaminaWaitingTime();
		SetNotify(label_present, SaveDataManager.temp_present_notify_cnt);
		SetNotify(label_mission, CommonLib.Singleton<Layout_LegionBranch>.Instance.GetMissionAchieveCnt());
		SetNotify(label_friend, CommonLib.Singleton<NiftyNetwork>.Instance.GetFriendReceiveNum());
	}

	private void SetNotify(UILabel _label, int _cnt)
	{
		// Zero or negative counts hide the badge; the text is still written.
		_label.gameObject.SetActive(_cnt > 0);
		_label.text = _cnt.ToString();
	}
}
