/*
 * Shows the pending count and its points, then resets the count.
 */
using UnityEngine;

public class DialogTogertherResult : DialogBase
{
	public UILabel		label_message;
	public UILabel		label_fp;

	public void Open()
	{
		label_message.text = StringTable.DIALOG_TOGERTHER_MESSAGE.Replace("<cnt>", SaveDataManager.temp_togerther_cnt.ToString());
		// Points are 10 per count; a count of 3 shows 30.
		label_fp.text = (SaveDataManager.temp_togerther_cnt * 10).ToString();
		// Clearing the count means reopening shows zero rather than repeating the same result.
		SaveDataManager.temp_togerther_cnt = 0;
	}

	public void OnClickClose()
	{
		act_close();
	}

}
