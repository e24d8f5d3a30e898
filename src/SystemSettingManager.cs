/*
 * Exposes three PlayerPrefs keys as static properties. Reads return defaults when a key is unset:
 * full volume and the Entry order. Setters only write the value.
 */
using UnityEngine;

/// <summary>
/// 端末の設定 (音量・並び順) を PlayerPrefs に保存する
/// </summary>
public static class SystemSettingManager
{
	// アイテム一覧の並び順 (DialogSortSetting のボタン順)
	public enum Sort
	{
		Entry,		// 入手順
		Rarity,
		Level,
		Type,
		Element,
	}

	private const string KEY_VOLUME_BGM = "SETTING_VOLUME_BGM";
	private const string KEY_VOLUME_SE = "SETTING_VOLUME_SE";
	private const string KEY_SORT = "SETTING_SORT";

	public static float VolumeBgm
	{
		get { return PlayerPrefs.GetFloat(KEY_VOLUME_BGM, 1f); }
		set { PlayerPrefs.SetFloat(KEY_VOLUME_BGM, value); }
	}

	public static float VolumeSe
	{
		get { return PlayerPrefs.GetFloat(KEY_VOLUME_SE, 1f); }
		set { PlayerPrefs.SetFloat(KEY_VOLUME_SE, value); }
	}

	public static Sort SortSetting
	{
		// The stored integer is cast straight back to Sort. Window_Item.Compare reads this on
		// every comparison.
		get { return (Sort)PlayerPrefs.GetInt(KEY_SORT, (int)Sort.Entry); }
		set { PlayerPrefs.SetInt(KEY_SORT, (int)value); }
	}
}
