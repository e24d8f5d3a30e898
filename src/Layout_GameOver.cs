/*
 * Game-over buttons. Retry resumes play in place, showing an interstitial ad only while the
 * quest's retry-ad flag is set. Quit asks for confirmation, then leaves the dungeon and returns
 * home with a failure result.
 */
using UnityEngine;

/// <summary>
/// ゲームオーバー: その場から立ち上がる (リトライ) か、クエストを諦めてホームへ
/// </summary>
public class Layout_GameOver : MonoBehaviour
{
	public BoxCollider col_retry;
	public BoxCollider col_quit;

	public void Open()
	{
		SetButton(true);
	}

	// リトライ。クエスト中の最初の一回は広告を挟む
	public void OnClickRetry()
	{
		// Both buttons are disabled so a second tap cannot start retry or quit again.
		SetButton(false);
		if (SaveDataManager.IsQuestRetryAds)
		{
			SaveDataManager.IsQuestRetryAds = false;
			AdManager.Instance.ShowInterstitial(AdManager.INTERSTITIAL_TYPE.RESULT);
		}
		gameObject.SetActive(false);
		MainGameManager.CameraFilterMono = false;
		MainGameManager.Instance.SetRetry();
	}

	// 諦める (得たものは捨てる)
	public void OnClickQuit()
	{
		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm, StringTable.QUEST_GIVEUP, () => { }, () =>
		{
			SetButton(false);
			MainGameManager.Instance.DungeonQuit();
			Layout_Clear.ReturnHome(MainGameManager.Result.Failure);
		});
	}

	private void SetButton(bool _enable)
	{
		col_retry.enabled = _enable;
		col_quit.enabled = _enable;
	}
}
