/*
 * Shows the current weapon's skill name as a banner that shrinks from double scale to normal with
 * an elastic ease over 0.5 s while fading in over 0.25 s; Close only hides the root.
 */
using UnityEngine;
using CommonLib;

public class Layout_Deathblow : BaseTask
{
	public GameObject root_name;
	public UILabel label_name;
	public UIWidget widget_name;
	TweenAlpha tw_alpha;


	// ネーム表示.
	public void Show()
	{
		root_name.SetActive(true);

		// スキル名.
		label_name.text = ItemManager.GetItemData(PlayerManager.CurrentWeaponGuid).ItemData.skill_name;

		// モーション.
		root_name.transform.SetLocalScale(new Vector3(2.0f, 2.0f, 0.0f));
		iTween.ScaleTo(root_name.gameObject,iTween.Hash("x",1f,"y",1f,"time",0.5f,"easetype",iTween.EaseType.easeInOutElastic));

		// Resetting alpha to 0 makes every Show fade from fully transparent.
		widget_name.alpha = 0;
		tw_alpha = TweenAlpha.Begin(root_name, 0.25f, 1.0f);
		// The fade follows scaled time, so it slows or pauses with the game.
		tw_alpha.ignoreTimeScale = false;
	}

	public void Close()
	{
		root_name.SetActive(false);
	}
}
