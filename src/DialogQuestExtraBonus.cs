/*
 * Offers ad-rewarded doubling of the quest's gold and exp, then closes the dialog. While an ad
 * plays, every other button is disabled. The other bonus button's prior state is captured
 * beforehand and restored after success or failure. A claimed bonus keeps its collider off so it
 * cannot be claimed twice, and the close path uses both bonus colliders to decide whether to hide
 * the clear layout.
 */
using UnityEngine;
using CommonLib;

public class DialogQuestExtraBonus : DialogBase
{
	public GameObject	obj_root;
	public UIWidget		widget_exp;
	public BoxCollider	col_exp;
	public UIWidget		widget_gold;
	public BoxCollider	col_gold;
	public BoxCollider	col_close;

	public UILabel	label_gold;
	public UILabel	label_exp;

	public void Init()
	{
		widget_exp.alpha			= 1f;
		widget_gold.alpha			= 1f;
		col_exp.enabled				= true;
		col_gold.enabled			= true;
		label_gold.enabled			= false;
		label_exp.enabled			= false;
		col_close.enabled			= true;
		is_close					= false;
	}

	// 回ったのでリオープン
	public void ReOpen()
	{
		is_close					= false;
	}


	public void OnClickGoldBonus()
	{
		col_gold.enabled = false;
		// Captured before disabling, so a bonus that was already claimed is not re-enabled by
		// either callback.
		bool is_enabled	= col_exp.enabled;
		col_exp.enabled		= false;
		col_close.enabled	= false;
		AdManager.Instance.PlayVideoAd(
			() => {
				widget_gold.alpha = 0.5f;
				label_gold.enabled = true;
				// Success callback: the gold collider stays off, so doubling happens at most once
				// per Init.
				MainGameManager.CurrentGold *= 2;
				col_exp.enabled = is_enabled;
				col_close.enabled = true;
			}
			, () => {
				// Failure or cancel callback: the gold bonus stays claimable.
				col_gold.enabled = true;
				col_exp.enabled = is_enabled;
				col_close.enabled = true;
			});
	}

	public void OnClickExpBonus()
	{
		col_exp.enabled = false;
		bool is_enabled	= col_gold.enabled;
		col_gold.enabled	= false;
		col_close.enabled	= false;

		AdManager.Instance.PlayVideoAd_OtherTake(
			() => {
				widget_exp.alpha	= 0.5f;
				label_exp.enabled	= true;
				MainGameManager.CurrentExp *= 2;
				col_gold.enabled = is_enabled;
				col_close.enabled = true;
			}
			, () => {
				col_exp.enabled = true;
				col_gold.enabled = is_enabled;
				col_close.enabled = true;
			});
	}

	/// <summary>
	/// Set on the first close tap so that repeated close taps do not queue another close.
	/// </summary>
	private bool is_close = false;

	public void OnClickClose()
	{
		if (is_close == true) {
			return;
		}
		is_close = true;
		TaskManager.WaitAfterExec(
			WindowDefine.COMMON_DIALOG_SPPED,
			() => {
				// With both bonus colliders off, the clear layout is hidden before closing;
				// otherwise only the dialog closes.
				if (col_gold.enabled == false
					&& col_exp.enabled == false) {
					Singleton<UiMainGame>.Instance.HideClearLayout();
				}
				act_close();
			});
	}

	// バック入力
	public override bool DoBack()
	{
		OnClickClose();
		return true;
	}
}
