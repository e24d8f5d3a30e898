/*
 * Shows one of two fixed ID strings and reward texts depending on dungeon progress, and closes
 * through act_close for both the close button and back.
 */
using UnityEngine;

public class DialogBeta : DialogBase
{
    public UILabel label_id;
    public UILabel label_reward_text;

    public void Open()
    {
        // Example: a current index of 13 gives 12, which takes the first branch.
        int	dungeon_num = CommonLib.Singleton<SaveDataManager>.Instance.GetCurrentDungeonIdx(false) - 1; //現在クリアしたダンジョン

        if (dungeon_num >= 12)
        {
            label_id.text = "u6KKUE";
            label_reward_text.text = StringTable.BETA_CLEAR_REWARD;
        }
        else
        {
            label_id.text = "gLxAG8";
            label_reward_text.text = StringTable.BETA_NORMAL_REWARD;
        }
    }

    public void OnClickClose()
    {
        act_close();
    }

    public override bool DoBack()
    {
        OnClickClose();
        return true;
    }
}
