/*
 * Debug menu whose buttons add orbs, FP, gold or five colosseum tickets, unlock or reset quests,
 * and reset tutorial flags, each confirmed by a close-only message. Only the quest-unlock and
 * ticket buttons call Save in this code; the currency and tutorial changes go through
 * SaveDataManager without a Save call here.
 */
using System;
using UnityEngine;
using CommonLib;

/// <summary>
/// Debug.
/// </summary>
public class Layout_Debug : Singleton<Layout_Debug>
{
	/// <summary>開く.</summary>
	public void Open()
	{
		// 戻るボタンの設定.
		Scene_Home.Instance.SetBackButton(true, () =>
		{
			Scene_Home.Instance.OnClickHome();
		});
	}

	/// <summary>オーブ追加ボタン</summary>
	public void OnClickAddDp()
	{
		// Adds 10000 orbs; no Save call follows here.
		SaveDataManager.Orb += 10000;

		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
		                                         "10000 オーブを追加しました.",
		                                         () =>
		                                         {
		});
	}

	/// <summary>FP追加ボタン</summary>
	public void OnClickAddFp()
	{
		SaveDataManager.Fp += 10000;

		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
		                                         "10000 FPを追加しました.",
		                                         () =>
		                                         {
		});
	}

	/// <summary>ゴールド追加ボタン</summary>
	public void OnClickGold()
	{
		SaveDataManager.Gold += 100000;

		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
		                                         "100000 ゴールドを追加しました.",
		                                         () =>
		                                         {
		});
	}

	/// <summary>クエスト全解放ボタン</summary>
	public void OnClickQuestRelease()
	{
		// Area index 11 is treated as the boss area; the loop covers areas 0 to 11, so at least 12
		// areas must exist.
		const int BOSS_STAGE_NUM = 11;
		const int NORMAL_STAGE_NUM = 12;

		ExcelData_DungeonArea dungeonArea = DatabaseManager.DungeonArea;

		// SheetCntまでループ
		for(int i = 0; i < dungeonArea.SheetCnt; i++)
		{
			// First writes 0 for every area listed in the sheet.
			Singleton<SaveDataManager>.Instance.SetQuestData(dungeonArea.cell_list[i].list_name, 0);
		}

		// Writes each stage index of the first 12 areas. The boss area skips its last entry: with
		// 5 entries, only j = 0 to 3 are written.
		for(int i = 0; i < NORMAL_STAGE_NUM; i++)
		{
			// isBoss == true
			if(i == BOSS_STAGE_NUM)
			{
				for(int j = 0; j < dungeonArea.cell_list[i].list_dungeon_area_data.Count - 1; j++)
				{
					Singleton<SaveDataManager>.Instance.SetQuestData(dungeonArea.cell_list[i].list_name, j);
				}
			}
			else
			{
				for (int j = 0; j < dungeonArea.cell_list[i].list_dungeon_area_data.Count; j++)
				{
					Singleton<SaveDataManager>.Instance.SetQuestData(dungeonArea.cell_list[i].list_name, j);
				}
			}
		}

		Singleton<SaveDataManager>.Instance.Save();

		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
		                                         "クエストを全解放しました.",
		                                         () =>
		{
		});
	}

	/// <summary>クエスト解放リセットボタン</summary>
	public void OnClickQuestReset()
	{
		// Quest progress is cleared through the save manager; the message only confirms it.
		Singleton<SaveDataManager>.Instance.ResetQuestData();

		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
		                                         "クエスト解放状態を初期化しました.",
		                                         () =>
		{
		});
	}

	/// <summary>全リセットボタン</summary>
	public void OnClickReset()
	{
		// Sets orbs, FP and gold to 0; tickets and quests are left unchanged.
		SaveDataManager.Orb = 0;
		SaveDataManager.Fp = 0;
		SaveDataManager.Gold = 0;

		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
		                                         "オーブ,FP,ゴールドをリセットしました.",
		                                         () =>
		{
		});
	}

	/// <summary>チケットボタン</summary>
	public void OnClickTicket()
	{
		// Adds item 8001 five times, the same id the colosseum spends as a ticket.
		for (int i=0;i<5;i++)
		{
			ItemManager.Add(8001);
		}

		Singleton<SaveDataManager>.Instance.Save();

		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
		                                         "コロシアムチケット5枚を追加しました.",
		                                         () =>
		{
		});
	}

	/// <summary>チュートリアルリセットボタン</summary>
	public void OnClickTutorialReset()
	{
		// Sets tutorial ids 0 to 9 to 0, the value that checks such as the colosseum navigator's
		// "<= 0" treat as not done.
		Singleton<SaveDataManager>.Instance.SetTutorialData(0, 0);
		Singleton<SaveDataManager>.Instance.SetTutorialData(1, 0);
		Singleton<SaveDataManager>.Instance.SetTutorialData(2, 0);
		Singleton<SaveDataManager>.Instance.SetTutorialData(3, 0);
		Singleton<SaveDataManager>.Instance.SetTutorialData(4, 0);
		Singleton<SaveDataManager>.Instance.SetTutorialData(5, 0);
		Singleton<SaveDataManager>.Instance.SetTutorialData(6, 0);
		Singleton<SaveDataManager>.Instance.SetTutorialData(7, 0);
		Singleton<SaveDataManager>.Instance.SetTutorialData(8, 0);
		Singleton<SaveDataManager>.Instance.SetTutorialData(9, 0);
	}
}
