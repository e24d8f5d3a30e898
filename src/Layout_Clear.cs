/*
 * Quest-clear result screen. SetData shows the totals and immediately commits gold, items,
 * experience and the clear count to the save. The bonus dialog can then raise MainGameManager's
 * current gold and experience, which DoUpdate shows live. OnClickNext commits only the increase
 * over the first commit, then returns home through ReturnHome, which the game-over screen also
 * uses.
 */
using UnityEngine;
using CommonLib;

/// <summary>
/// クエストクリア: 得た経験値・ゴールド・アイテムを出して持ち帰り (クリアの記録と同時)、
/// ボーナス (広告で 2 倍) を勧め、次へでボーナスの分を足してホームへ戻る
/// </summary>
public class Layout_Clear : BaseTask
{
	public UILabel label_exp;
	public UILabel label_gold;
	public UILabel label_item;
	public GameObject obj_button_bonus;
	public BoxCollider col_next;
	public DialogQuestExtraBonus dialog_bonus;

	private bool is_bonus_init;
	private int level;		// 持ち帰る前のレベル
	private int gold;		// 持ち帰ったゴールドと経験値
	private int exp;

	public void SetData(int _exp, int _gold)
	{
		label_exp.text = _exp.ToString();
		label_gold.text = _gold.ToString();
		label_item.text = MainGameManager.ListCurrentItem.Count.ToString();
		obj_button_bonus.SetActive(true);
		col_next.enabled = true;
		is_bonus_init = false;
		// Read before Commit adds experience, so OnClickNext can tell whether either commit raised
		// the level.
		level = PlayerManager.BaseStatus.level;
		Commit();
	}

	// ボーナスを両方受け取ったらボタンを消す
	public void CloseBonus()
	{
		obj_button_bonus.SetActive(false);
	}

	// ボーナスで 2 倍になった値を出す
	public override void DoUpdate()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		label_exp.text = MainGameManager.CurrentExp.ToString();
		label_gold.text = MainGameManager.CurrentGold.ToString();
	}

	public void OnClickBonus()
	{
		// 2 回目からは受け取った状態のまま開き直す
		if (is_bonus_init)
		{
			dialog_bonus.ReOpen();
		}
		else
		{
			dialog_bonus.Init();
			is_bonus_init = true;
		}
		dialog_bonus.ActClose = () =>
		{
			dialog_bonus._CommonClose();
			dialog_bonus.gameObject.SetActive(false);
		};
		dialog_bonus.gameObject.SetActive(true);
		dialog_bonus._CommonOpen();
	}

	public void OnClickNext()
	{
		// Disabled first so a second tap cannot commit the bonus twice.
		col_next.enabled = false;
		CommitBonus();
		if (PlayerManager.BaseStatus.level > level)
		{
			DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
				StringTable.QUEST_LEVEL_UP.Replace("<level>", PlayerManager.BaseStatus.level.ToString()),
				() => { ReturnHome(MainGameManager.Result.Success); });
		}
		else
		{
			ReturnHome(MainGameManager.Result.Success);
		}
	}

	// 得たものを持ち帰る
	private void Commit()
	{
		gold = MainGameManager.CurrentGold;
		exp = MainGameManager.CurrentExp;
		SaveDataManager.Gold += gold;
		foreach (int id in MainGameManager.ListCurrentItem)
		{
			// Each monster-type item also counts toward the monster sphere achievement.
			ItemManager.Add(id);
			if (DatabaseManager.Item.GetItemDataAtId(id).type == ExcelData_Item.Type.MONSTER)
			{
				AchievementManager.AddAchievementData(AchievementManager.Type.MonsterSphere, 1);
			}
		}
		AchievementManager.AddAchievementData(AchievementManager.Type.QuestClear, 1);
		PlayerManager.AddExp(exp);
		Singleton<SaveDataManager>.Instance.Save();
	}

	// ボーナスで増えた分を持ち帰る
	private void CommitBonus()
	{
		// For example, 500 gold committed and then doubled to 1000 adds 500 more; with no bonus
		// the difference is 0.
		SaveDataManager.Gold += MainGameManager.CurrentGold - gold;
		PlayerManager.AddExp(MainGameManager.CurrentExp - exp);
		Singleton<SaveDataManager>.Instance.Save();
	}

	/// <summary>
	/// 暗転してホームへ戻る。結果はホームのナビゲーターが読む
	/// </summary>
	public static void ReturnHome(MainGameManager.Result _result)
	{
		ScreenManager.FadeIn(0.3f, ScreenManager.FadeColor.Black);
		// Home is set up behind the black screen once the fade finishes, and the fade is then
		// reversed.
		ScreenManager.WaitFadeAfterExec(() =>
		{
			MainGameManager.CameraFilterMono = false;
			MainGameManager.QuestResult = _result;
			Scene_Home.SetRoot(Scene_Home.Root.Home);
			Scene_Home.Instance.OnClickHome();
			Singleton<AudioManager>.Instance.PlayBgm(AudioManager.BGM.Home, true);
			ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);
		});
	}
}
