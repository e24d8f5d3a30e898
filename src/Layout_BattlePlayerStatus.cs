/*
 * Each update redraws the player's HP and MP as text and bars, using the current values and the
 * equipped maximums. It also lights one icon per displayed ailment. ToStatusAilment maps the
 * display order to the battle ailment flags and is also used for the enemy icons.
 */
using UnityEngine;
using CommonLib;
using StatusAilment = BattleManager.StatusAilment;

/// <summary>
/// ダンジョン中のプレイヤーの HP・MP と状態異常アイコン
/// </summary>
public class Layout_BattlePlayerStatus : BaseTask
{
	// 表示する状態異常 (array_sp_aliment の並び)
	public enum Aliment
	{
		Poison,
		Paralysis,
		Sleep,
		Blindness,
		Confusion,
		MAX
	}

	/// <summary>
	/// Must list the flags in the same order as Aliment, whose last entry MAX serves as the count.
	/// </summary>
	private static readonly StatusAilment[] ARRAY_STATUS_AILMENT =
	{
		StatusAilment.Poison,
		StatusAilment.Paralysis,
		StatusAilment.Sleep,
		StatusAilment.Blindness,
		StatusAilment.Confusion,
	};

	public UILabel label_hp;
	public UILabel label_mp;
	public UISlider slider_hp;
	public UISlider slider_mp;
	public UISprite[] array_sp_aliment;		// Aliment 順

	// Aliment に当たる状態異常のフラグ
	public static StatusAilment ToStatusAilment(Aliment _aliment)
	{
		return ARRAY_STATUS_AILMENT[(int)_aliment];
	}

	public override void DoUpdate()
	{
		Status_Player status = PlayerManager.EquipStatus;
		label_hp.text = PlayerManager.HpCurrent + "/" + status.hp;
		label_mp.text = PlayerManager.MpCurrent + "/" + status.mp;
		// A zero maximum is treated as 1 to avoid dividing by zero.
		slider_hp.value = (float)PlayerManager.HpCurrent / Mathf.Max(1, status.hp);
		slider_mp.value = (float)PlayerManager.MpCurrent / Mathf.Max(1, status.mp);

		for (int i = 0; i < (int)Aliment.MAX; i++)
		{
			array_sp_aliment[i].enabled = PlayerManager.Instance.IsStatusAilment(ToStatusAilment((Aliment)i));
		}
	}
}
