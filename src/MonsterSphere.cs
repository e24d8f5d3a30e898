/*
 * Drives a dropped monster sphere: SetData stores the item id and starts the drop animation, and
 * OnClickOpen plays the get animation and capture sound, then schedules timed follow-ups.
 */
using System;

using UnityEngine;

public class MonsterSphere : MonoBehaviour
{
	public Animator anim;

	private int item_id;

	public void SetData(int _item_id)
	{
		this.item_id = _item_id;
		this.anim.SetBool("spheredrop", true);
	}

	public void OnClickOpen()
	{
		this.anim.SetBool("sphereget", true);
		CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.MonsterCapture, -1);
		// Scheduled steps run at 0.1 s (log line with the item's name), 1.5 s
		// (MainGameManager.OpenTreasure) and 2 s (destroy this object). The name is looked up from
		// the stored item_id when the log step runs.
		System.Action logSphere = delegate
		{
			Window_Log.Add(StringTable.DUNGEON_FIELD_MONSTER_SPHERE.Replace("<item>", DatabaseManager.Item.GetItemDataAtId(this.item_id).name), false);
		};
		TaskManager.WaitAfterExec(0.1f, logSphere);
		System.Action openTreasure = delegate
		{
			CommonLib.Singleton<MainGameManager>.Instance.OpenTreasure();
		};
		TaskManager.WaitAfterExec(1.5f, openTreasure);
		System.Action destroySelf = delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		};
		TaskManager.WaitAfterExec(2f, destroySelf);
	}
}
