/*
 * Shows a field treasure chest. SetData stores the reward and picks a chest texture from rarity,
 * and OnClickOpen grants the rewards, schedules the log line and starts the _Update coroutine,
 * which plays the opening sequence and destroys the chest. Item id 50000 takes a separate path
 * throughout: it skips the item database, uses the SUPER_RARE look, shows a coin bag prefab
 * instead of the item effect and logs the treasure message.
 */
using System;
using System.Collections;

using UnityEngine;

public class TreasureChest : CommonLib.BaseTask
{
	public Animator anim;

	public MeshRenderer mesh_renderer_body;

	public MeshRenderer mesh_renderer_cover;

	private static Vector3 POS_ITEM_UNIT = new Vector3(0f, 225f, 0f);

	private ItemUnit item_unit;

	private int item_id;

	private bool is_add_item;

	private int add_gold;

	private int add_exp;

	public void SetData(int _item_id, bool _is_add_item = false, int _add_gold = 0, int _add_exp = 0)
	{
		this.item_id = _item_id;
		this.is_add_item = _is_add_item;
		this.add_gold = _add_gold;
		this.add_exp = _add_exp;
		Texture2D mainTexture = null;
		ExcelData_Item.Rarity rarity = ExcelData_Item.Rarity.NORMAL;
		// Texture by rarity: NORMAL is wood, RARE blue, HIGH_RARE and SUPER_RARE gold. Any other
		// rarity leaves null, which is still written to both materials.
		if (this.item_id == 50000)
		{
			rarity = ExcelData_Item.Rarity.SUPER_RARE;
		}
		else
		{
			rarity = DatabaseManager.Item.GetItemDataAtId(_item_id).rarity;
		}
		if (rarity != ExcelData_Item.Rarity.NORMAL)
		{
			if (rarity != ExcelData_Item.Rarity.RARE)
			{
				if (rarity == ExcelData_Item.Rarity.HIGH_RARE || rarity == ExcelData_Item.Rarity.SUPER_RARE)
				{
					mainTexture = (Texture2D)Resources.Load("Image/TreasureChest_gold_tex");
				}
			}
			else
			{
				mainTexture = (Texture2D)Resources.Load("Image/TreasureChest_blue_tex");
			}
		}
		else
		{
			mainTexture = (Texture2D)Resources.Load("Image/TreasureChest_wood_tex");
		}
		this.mesh_renderer_body.material.mainTexture = mainTexture;
		this.mesh_renderer_cover.material.mainTexture = mainTexture;
	}

	public void OnClickOpen()
	{
		if (this.item_id == 50000)
		{
			float waitTime = 1.5f;
			System.Action logTreasure = delegate
			{
				Window_Log.Add(StringTable.QUEST_LOG_TREASURE_GET, false);
			};
			TaskManager.WaitAfterExec(waitTime, logTreasure);
		}
		else
		{
			System.Action logItem = delegate
			{
				Window_Log.Add(StringTable.DUNGEON_FIELD_ITEM.Replace("<item>", DatabaseManager.Item.GetItemDataAtId(this.item_id).name), false);
			};
			TaskManager.WaitAfterExec(1.5f, logItem);
		}
		// Rewards go into MainGameManager at click time while the log line waits 1.5 s. The item
		// is added only when is_add_item is set, and exp or gold only when positive.
		if (this.is_add_item)
		{
			MainGameManager.ListCurrentItem.Add(this.item_id);
		}
		if (this.add_exp > 0)
		{
			MainGameManager.CurrentExp += this.add_exp;
		}
		if (this.add_gold > 0)
		{
			MainGameManager.CurrentGold += this.add_gold;
		}
		this.Open(this.item_id);
	}

	public void Open(int _item_id)
	{
		base.StartCoroutine(this._Update());
	}

	/// <summary>
	/// Timeline: a 0.3 s elastic pop from 0.9 scale, then the chest opens with a sound. After 0.3 s
	/// the item effect plays or the coin bag grows from zero, and after 0.5 s more the delete
	/// animation starts. After a further 1 s (1.5 s for the coin bag) OpenTreasure is called, and
	/// after 3 s more the chest destroys itself.
	/// </summary>
	private IEnumerator _Update()
	{
		this.transform.SetLocalScale(new Vector3(0.9f, 0.9f, 0.9f));
		iTween.ScaleTo(base.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.3f, "easeType", iTween.EaseType.easeOutElastic));
		yield return new WaitForSeconds(0f);
		CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Door, -1);
		this.anim.SetBool("ChestOpen", true);
		GameObject coin_obj = null;
		if (this.item_id == 50000)
		{
			// The coin bag is parented to the chest, so it is destroyed along with it. It sits
			// above and in front of the chest at zero scale until the reveal.
			GameObject coin_prefab = (GameObject)Resources.Load("Dungeon/FieldObject/coinBag");
			coin_obj = UnityEngine.Object.Instantiate(coin_prefab, Vector3.zero, Quaternion.identity) as GameObject;
			coin_obj.transform.parent = base.gameObject.transform;
			coin_obj.transform.SetLocalPosition(Vector3.zero);
			coin_obj.transform.SetLocalPositionY(2.5f);
			coin_obj.transform.SetLocalPositionZ(-1f);
			coin_obj.transform.SetLocalRotation(0f, 0f, 0f);
			coin_obj.transform.SetLocalScaleToZero();
		}
		yield return new WaitForSeconds(0.3f);
		if (this.item_id != 50000)
		{
			GameObject obj = EffectManager.Add_UI(EffectManager.Type.Get_Item, TreasureChest.POS_ITEM_UNIT);
			obj.GetComponent<Effect_GetItem>().Set(this.item_id, TreasureChest.POS_ITEM_UNIT);
		}
		else
		{
			Animator animator = coin_obj.GetComponent<Animator>();
			animator.SetBool("GetCoinBag", true);
			iTween.ScaleTo(coin_obj, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
		}
		CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.MonsterCapture, -1);
		yield return new WaitForSeconds(0.5f);
		this.anim.SetBool("ChestDel", true);
		yield return new WaitForSeconds((this.item_id != 50000) ? 1f : 1.5f);
		CommonLib.Singleton<MainGameManager>.Instance.OpenTreasure();
		yield return new WaitForSeconds(3f);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}
}
