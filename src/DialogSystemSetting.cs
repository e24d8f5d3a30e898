/*
 * Edits the BGM and SE volume with sliders. Each change is written to SystemSettingManager and
 * pushed to AudioManager at once, and close writes the final values again.
 */
using UnityEngine;
using CommonLib;

public class DialogSystemSetting : DialogBase
{
	public UISlider	slider_bgm;
	public UISlider	slider_se;

	public void SetData()
	{
		// Slider values are set before the onChange handlers are attached.
		slider_bgm.value = SystemSettingManager.VolumeBgm;
		slider_se.value = SystemSettingManager.VolumeSe;

		EventDelegate.Set(slider_bgm.onChange, OnChangeBgm);
		EventDelegate.Set(slider_se.onChange, OnChangeSe);
	}

	public void OnChangeBgm()
	{
		SystemSettingManager.VolumeBgm = slider_bgm.value;
		Singleton<AudioManager>.Instance.SetBgmVolume();
	}
	public void OnChangeSe()
	{
		SystemSettingManager.VolumeSe = slider_se.value;
		Singleton<AudioManager>.Instance.SetSeVolume();
	}
	public void OnClickClose()
	{
		SystemSettingManager.VolumeBgm = slider_bgm.value;
		SystemSettingManager.VolumeSe = slider_se.value;
		act_close();
	}

	public override void DoInit()
	{
		// Resynchronises the sliders with stored volumes each time the dialog initialises.
		slider_bgm.value = SystemSettingManager.VolumeBgm;
		slider_se.value = SystemSettingManager.VolumeSe;
	}

	public override bool DoBack()
	{
		OnClickClose();
		return true;
	}
}
