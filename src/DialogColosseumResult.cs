/*
 * Shows the battles fought since the last payout and pays Gold for them. It then advances the
 * local counters and saves, so the same battles are not paid a second time.
 */
using UnityEngine;

public class DialogColosseumResult : DialogBase
{
    public UILabel label_message;
    public UILabel label_result;
    public UISprite sp_icon;
    public UILabel label_gold;

    public void Open()
    {
        int win_cnt = SaveDataManager.ColosseumWinCnt - SaveDataManager.LocalWinCnt;    //獲得した勝利数
        int lose_cnt = SaveDataManager.ColosseumLoseCnt - SaveDataManager.LocalLoseCnt; //獲得した敗北数

        label_message.text = StringTable.DIALOG_COLOSSEUM_MESSAGE.Replace("<battle_num>", (win_cnt + lose_cnt).ToString());
        label_result.text = StringTable.DIALOG_COLOSSEUM_RESULT.Replace("<win>", win_cnt.ToString()).Replace("<lose>", lose_cnt.ToString());

        // Example: 3 wins and 2 losses give 3000 + 400 = 3400 Gold.
        int gold = (win_cnt * 1000) + (lose_cnt * 200); //獲得したGold
        label_gold.text = "[F0BD35FF]" + gold.ToString() + "[-]";

        sp_icon.transform.SetLocalPositionX(0);
        label_gold.transform.SetLocalPositionX(0);

        int add = sp_icon.width + label_gold.width;
        // With an icon width of 40 and a label width of 100, add is 140 and offset is 30, which
        // puts the icon at x = −70 and the label at x = 40.
        int offset = (add / 2) - sp_icon.width;

        sp_icon.transform.SetLocalPositionX(-(sp_icon.width + offset));
        label_gold.transform.SetLocalPositionX((add / 2) - offset);

        SaveDataManager.Gold += gold; //獲得
        SaveDataManager.LocalWinCnt = SaveDataManager.ColosseumWinCnt;
        SaveDataManager.LocalLoseCnt = SaveDataManager.ColosseumLoseCnt;

        CommonLib.Singleton<SaveDataManager>.Instance.Save();
    }

    public void OnClickClose()
    {
        act_close();
    }
}
