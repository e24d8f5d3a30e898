/*
 * Shows the player's name, level and equipment-adjusted stats, redrawn on every DoUpdate. The
 * equip button goes to Window_Equip and the status button to dialog_parameter. That dialog starts
 * hidden; opening it activates it and hooks ActClose so that closing hides it again, and DoBack
 * forwards to it while it is active.
 */
using UnityEngine;

/// <summary>
/// ホームのプレイヤー情報 (名前・レベル・装備込みのステータス)。装備ボタンで Window_Equip、
/// ステータスボタンで DialogParameter (振り分け・称号) を開く
/// </summary>
public class Window_PlayerStatus : CommonLib.Singleton<Window_PlayerStatus>
{
	public UILabel label_name;
	public UILabel label_level;
	public UILabel label_hp;
	public UILabel label_mp;
	public UILabel label_atk;
	public UILabel label_def;
	public UILabel label_mat;
	public UILabel label_mdf;
	public UILabel label_spd;

	public UIWidget widget_equip_button;
	public BoxCollider col_equip_button;

	public DialogParameter dialog_parameter;

	// 所持品画面では装備を変えさせない
	public void SetEquipButtonEnable(bool _enable)
	{
		widget_equip_button.alpha = _enable ? 1f : 0.5f;
		// Dimming alone would leave the button tappable, so its collider is switched off too.
		col_equip_button.enabled = _enable;
	}

	public void OnClickEquip()
	{
		CommonLib.Singleton<Window_Equip>.Instance.Open();
	}

	public void OnClickParameter()
	{
		DialogParameter dialog = dialog_parameter;
		dialog.gameObject.SetActive(true);
		dialog._CommonOpen();
		// ActClose is reassigned on every open, so it always undoes this open: _CommonClose first,
		// then deactivation.
		dialog.ActClose = () =>
		{
			dialog._CommonClose();
			dialog.gameObject.SetActive(false);
		};
		dialog.Open();
	}

	public override void DoInit()
	{
		// 表示は DoUpdate で (装備はシーンの準備の後で読む)
		dialog_parameter.gameObject.SetActive(false);
	}

	public override void DoUpdate()
	{
		Refresh();
	}

	public override bool DoBack()
	{
		// 開いているステータス画面を閉じる
		if (dialog_parameter.gameObject.activeSelf)
		{
			return dialog_parameter.DoBack();
		}
		return false;
	}

	private void Refresh()
	{
		Status_Player status = PlayerManager.EquipStatus;
		label_name.text = PlayerManager.Name;
		// Level comes from BaseStatus, while the stats below use EquipStatus. HP and MP show the
		// current value over the equipped maximum.
		label_level.text = StringTable.PARAM_LEVEL + PlayerManager.BaseStatus.level;
		label_hp.text = PlayerManager.HpCurrent + "/" + status.hp;
		label_mp.text = PlayerManager.MpCurrent + "/" + status.mp;
		label_atk.text = status.atk.ToString();
		label_def.text = status.def.ToString();
		label_mat.text = status.mat.ToString();
		label_mdf.text = status.mdf.ToString();
		label_spd.text = status.spd.ToString();
	}
}
