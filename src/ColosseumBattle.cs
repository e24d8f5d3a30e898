/*
 * Runs one colosseum match. Open reads the opponent from PlayerPrefs, shows both line-ups and
 * decides the result before any animation. BattleDirection then plays each slot's attacks, reports
 * the result to the server and shows the outcome. The Next button hands control back to
 * ColosseumManager, which fades to the home root, where the stored result is read through
 * ColosseumBase.CheckResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonLib;

/// <summary>
/// 闘技場の対戦画面. 相手 (Opponent_List_Row が PlayerPrefs に書いたもの) と戦い、結果を送ってホームへ戻る.
/// 勝敗: 自分の攻撃力 (PlayerManager.EquipStatus.atk、サーバの power と同じもの) が相手の power 以上なら勝ち.
/// ピースは演出で、各回に双方の同じ枠のピースが攻撃する.
/// </summary>
public class ColosseumBattle : MonoBehaviour
{
	public const string DEFINE_COLOSSEUM_RIVAL_USER_ID = "DEFINE_COLOSSEUM_RIVAL_USER_ID";
	public const string DEFINE_COLOSSEUM_RIVAL_USER_NAME = "DEFINE_COLOSSEUM_RIVAL_USER_NAME";
	public const string DEFINE_COLOSSEUM_RIVAL_NICK_NAME = "DEFINE_COLOSSEUM_RIVAL_NICK_NAME";
	public const string DEFINE_COLOSSEUM_RIVAL_TEAM = "DEFINE_COLOSSEUM_RIVAL_TEAM";
	public const string DEFINE_COLOSSEUM_RIVAL_WIN = "DEFINE_COLOSSEUM_RIVAL_WIN";
	public const string DEFINE_COLOSSEUM_RIVAL_LOSE = "DEFINE_COLOSSEUM_RIVAL_LOSE";
	public const string DEFINE_COLOSSEUM_RIVAL_DATA = "DEFINE_COLOSSEUM_RIVAL_DATA";
	public const string DEFINE_COLOSSEUM_RIVAL_POWER = "DEFINE_COLOSSEUM_RIVAL_POWER";

	private const float START_WAIT = 1.0f;				// 開始までの間
	private const float ROUND_TIME = 2.0f;				// 1 回の攻撃 (エフェクトは最長 0.35 + 1.5 秒)

	public ColosseumPlayerAnime[] array_player;			// 自分のピース (PIECE_NUM 個)
	public ColosseumPlayerAnime[] array_rival;			// 相手のピース (PIECE_NUM 個)
	public UILabel label_player_name;
	public UILabel label_player_power;
	public UILabel label_rival_name;
	public UILabel label_rival_power;
	public GameObject obj_win;							// 勝ち表示
	public GameObject obj_lose;							// 負け表示
	public GameObject obj_next;							// 結果の後のホームへ戻るボタン

	private string rival_id;
	private ColosseumBase.Result result;

	/// <summary>開いて対戦を始める.</summary>
	public void Open()
	{
		gameObject.SetActive(true);
		obj_win.SetActive(false);
		obj_lose.SetActive(false);
		obj_next.SetActive(false);

		rival_id = PlayerPrefs.GetString(DEFINE_COLOSSEUM_RIVAL_USER_ID);
		// A missing power reads as 0, so any non-negative player power wins.
		int rival_power = PlayerPrefs.GetInt(DEFINE_COLOSSEUM_RIVAL_POWER, 0);
		int power = PlayerManager.EquipStatus.atk;

		label_player_name.text = PlayerManager.Name;
		label_player_power.text = power.ToString();
		label_rival_name.text = PlayerPrefs.GetString(DEFINE_COLOSSEUM_RIVAL_USER_NAME);
		label_rival_power.text = rival_power.ToString();

		ColosseumBase.ShowPieces(array_player, ColosseumBase.ParseData(SaveDataManager.ColosseumData));
		ColosseumBase.ShowPieces(array_rival, ColosseumBase.ParseData(PlayerPrefs.GetString(DEFINE_COLOSSEUM_RIVAL_DATA)));

		// Equal power counts as a win, and the animation that follows does not change this
		// outcome.
		result = power >= rival_power ? ColosseumBase.Result.Win : ColosseumBase.Result.Lose;
		StartCoroutine(BattleDirection());
	}

	/// <summary>結果の後のボタン: ホームへ戻る (ホームで結果のナビが出る).</summary>
	public void OnClickNext()
	{
		// Hidden first so that the button cannot be tapped again during the fade.
		obj_next.SetActive(false);
		ColosseumManager.instance.ReturnHome(() =>
		{
			Singleton<AudioManager>.Instance.StopBgm(false);
			Singleton<AudioManager>.Instance.PlayBgm(AudioManager.BGM.Home, true);
			Scene_Home.Instance.OnClickHome();
		});
	}

	// 枠ごとに双方が攻撃し、結果を送って表示する
	private IEnumerator BattleDirection()
	{
		yield return new WaitForSeconds(START_WAIT);

		for (int i = 0; i < ColosseumBase.PIECE_NUM; ++i)
		{
			bool is_attack = false;
			// Slots hidden by ShowPieces skip their attack, and a slot where neither side attacks
			// adds no wait; for example, three player pieces against five rival pieces still takes
			// five rounds.
			if (i < array_player.Length && array_player[i].gameObject.activeSelf)
			{
				array_player[i].Attack();
				is_attack = true;
			}
			if (i < array_rival.Length && array_rival[i].gameObject.activeSelf)
			{
				array_rival[i].Attack();
				is_attack = true;
			}
			if (is_attack)
			{
				yield return new WaitForSeconds(ROUND_TIME);
			}
		}

		bool is_win = result == ColosseumBase.Result.Win;
		DialogManager.Instance.StartConnect(new NiftyNetwork.CallBackData((ret) =>
		{
			// On failure nothing is recorded, and the win, lose and next objects stay hidden.
			if (ret.success == false) return;

			// The result is stored before the outcome is shown, so the home screen finds it after
			// OnClickNext.
			ColosseumBase.instance.SetResult(result);
			obj_win.SetActive(is_win);
			obj_lose.SetActive(!is_win);
			obj_next.SetActive(true);
		})).CallColosseumWinLose(is_win, rival_id);
	}
}
