/*
 * Lets the player choose a sort order; the frame highlighted at index i corresponds to the Sort
 * enum value i.
 */
using UnityEngine;

public class DialogSortSetting : DialogBase
{
	public UISprite[]	array_sp_frame;
	public UIButton[]	array_button;

	public void Open()
	{
		for (int i = 0; i < array_sp_frame.Length; ++i) {
			array_sp_frame[i].color	= i != (int)SystemSettingManager.SortSetting ? Color.white : ColorTable.SortFrameEnable;
		}

		// Binds OnClickButton to each button with its index as parameter. Set replaces earlier
		// delegates, so reopening does not stack handlers.
		for (int i = 0; i < array_button.Length; ++i) {
			var click		= new EventDelegate(this, "OnClickButton");
			var p 			= click.parameters[0];
			p.value 		= i;
			EventDelegate.Set(array_button[i].onClick, click);
		}
	}

	public void OnClickButton(int _idx)
	{
		for (int i = 0; i < array_sp_frame.Length; ++i) {
			array_sp_frame[i].color	= i != _idx ? Color.white : ColorTable.SortFrameEnable;
		}
		// The setting applies as soon as a button is tapped; OnClickEnter only closes.
		SystemSettingManager.SortSetting = (SystemSettingManager.Sort)_idx;
	}

	// 決定を押す
	public void OnClickEnter()
	{
		act_close();
	}

}
