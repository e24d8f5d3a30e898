/*
 * Shows the pending greeting count and an FP reward of 10 per greeting (4 greetings give 40), then
 * clears the count.
 */
using UnityEngine;

public class DialogGreetingResult : DialogBase
{
    public UILabel label_message;
    public UILabel label_fp;

    public void Open()
    {
        label_message.text = StringTable.DIALOG_GREETING_MESSAGE.Replace("<cnt>", SaveDataManager.temp_greeting_cnt.ToString());
        label_fp.text = (SaveDataManager.temp_greeting_cnt * 10).ToString();

        SaveDataManager.temp_greeting_cnt = 0;
    }

    public void OnClickClose()
    {
        act_close();
    }
}
