/*
 * Fills an item detail panel from item master data, either for a bare item id as a level-1 preview
 * (SetData(int)) or for an owned item (SetData(string)) with its level, enchant bonus and protect
 * flag. Both overloads run the same sprite, texture and label setup. They leave base_data,
 * item_data and guid in fields that OnClickUse and OnClickFavorite read later, so one of them must
 * run before either handler. Consumables show the info pane; all other categories show the
 * equipment pane with stats scaled by ten and up to three skill rows.
 */
using System;

using UnityEngine;

public class Item_Detail : MonoBehaviour
{
	/// <summary>
	/// Positions in array_skill_id and in both skill label arrays: index 0 is the base skill, 1 the
	/// level-gated skill, 2 the monster (enchant) skill. The loops cast the index to this enum, so
	/// indexes from 3 up match no case and are skipped.
	/// </summary>
	public enum SkillType
	{
		Normal,
		Strength,
		Monster
	}

	public UILabel label_name;

	public UIScrollView scroll_view;

	public GameObject root_item;

	public GameObject root_equip;

	public GameObject root_button_use;

	public GameObject root_button_close;

	public GameObject root_favorite;

	public UILabel label_info;

	public UILabel label_atk;

	public UILabel label_def;

	public UILabel label_mat;

	public UILabel label_mdf;

	public UILabel label_spd;

	public UILabel label_level;

	public UILabel label_monster_name;

	public UILabel label_monster_status_up;

	public UITexture tex_icon;

	public UISprite sp_element;

	public UISprite sp_back_element;

	public UISprite sp_rarity;

	public UILabel[] array_label_skill_name;

	public UILabel[] array_label_skill_text;

	public GameObject root_icon_monster;

	public UISprite sp_favorite_heart;

	private static Vector3 SIZE_ITEM_UNIT = new Vector3(1.2f, 1.2f, 1f);

	/// <summary>
	/// Created lazily on the first SetData call under root_icon_monster and reused afterwards. It
	/// shows the enchant item, or is cleared with an empty string.
	/// </summary>
	private ItemUnit monster_unit;

	/// <summary>
	/// Key of the owned item. It is empty for SetData(int) previews; a non-empty value shows the
	/// favorite toggle, and OnClickUse passes it to ItemManager.Sub.
	/// </summary>
	private string guid;

	/// <summary>
	/// Owned instance, set only by SetData(string). OnClickFavorite flips its is_protect flag, so
	/// SetData(string) must have run first.
	/// </summary>
	private Item._Data item_data;

	private ExcelData_Item.ItemData base_data;

	/// <summary>
	/// Shows master data for an item id with no owned instance. Equipment appears at level 1 with a
	/// cap taken from rarity and no enchant, and consumables never get the use button.
	/// </summary>
	public void SetData(int _item_id)
	{
		if (this.monster_unit == null)
		{
			GameObject obj = PrefabManager.CreateInstance(this.root_icon_monster, PrefabManager.LIST_ITEM_UNIT);
			this.monster_unit = obj.GetComponent<ItemUnit>();
		}
		this.base_data = DatabaseManager.Item.GetItemDataAtId(_item_id);
		// Dropping the old texture reference before UnloadUnusedAssets lets the previously shown
		// detail image be freed, since nothing references it any more.
		if (this.tex_icon.mainTexture != null)
		{
			this.tex_icon.mainTexture = null;
		}
		Resources.UnloadUnusedAssets();
		switch (this.base_data.rarity)
		{
		case ExcelData_Item.Rarity.NORMAL:
			// NORMAL rarity, like NORMAL element below, gets the "_dummy" sprite name instead of a
			// specific frame or badge.
			this.sp_back_element.spriteName = "_dummy";
			break;
		case ExcelData_Item.Rarity.RARE:
			this.sp_back_element.spriteName = "detail_rare";
			break;
		case ExcelData_Item.Rarity.HIGH_RARE:
			this.sp_back_element.spriteName = "detail_H_rare";
			break;
		case ExcelData_Item.Rarity.SUPER_RARE:
			this.sp_back_element.spriteName = "detail_S_rare";
			break;
		}
		switch (this.base_data.element)
		{
		case ExcelData_Item.Element.NORMAL:
			this.sp_element.spriteName = "_dummy";
			break;
		case ExcelData_Item.Element.FIRE:
			this.sp_element.spriteName = "enemy_attribute_fire";
			break;
		case ExcelData_Item.Element.WATER:
			this.sp_element.spriteName = "enemy_attribute_water";
			break;
		case ExcelData_Item.Element.WIND:
			this.sp_element.spriteName = "enemy_attribute_wind";
			break;
		case ExcelData_Item.Element.LIGHT:
			this.sp_element.spriteName = "enemy_attribute_light";
			break;
		case ExcelData_Item.Element.DARK:
			this.sp_element.spriteName = "enemy_attribute_darkness";
			break;
		}
		switch (this.base_data.rarity)
		{
		case ExcelData_Item.Rarity.NORMAL:
			this.sp_rarity.spriteName = "detail_N";
			break;
		case ExcelData_Item.Rarity.RARE:
			this.sp_rarity.spriteName = "detail_R";
			break;
		case ExcelData_Item.Rarity.HIGH_RARE:
			this.sp_rarity.spriteName = "detail_HR";
			break;
		case ExcelData_Item.Rarity.SUPER_RARE:
			this.sp_rarity.spriteName = "detail_SR";
			break;
		}
		this.label_name.text = this.base_data.name;
		if (this.base_data.category == ExcelData_Item.Category.CONSUME)
		{
			Texture2D mainTexture = null;
			Texture2D tex_mask = null;
			this.root_item.SetActive(true);
			this.root_equip.SetActive(false);
			if (this.base_data.type == ExcelData_Item.Type.MONSTER)
			{
				// For monster spheres the title comes from a template with <item> replaced and the
				// art from the enemy image folder. The info text is caption, status header, item
				// text, then the first skill's name and text, so array_skill_id needs at least one
				// entry that resolves to a skill here.
				this.label_name.text = StringTable.ITEM_DETAIL_MONSTER_SPHERE.Replace("<item>", this.base_data.name);
				mainTexture = (Texture2D)Resources.Load("Image/Enemy/" + this.base_data.texture);
				tex_mask = (Texture2D)Resources.Load("Image/Enemy/" + this.base_data.texture + "Mask");
				this.label_info.text = StringTable.ITEM_DETAIL_MONSTER_SPHERE_CAPTION;
				this.label_info.text += StringTable.ITEM_DETAIL_MONSTER_SPHERE_STATUS;
				this.label_info.text += this.base_data.info_text;
				ExcelData_Skill.SkillData skill_data = DatabaseManager.Skill.GetDataAtId(this.base_data.array_skill_id[0]);
				this.label_info.text += StringTable.ITEM_DETAIL_MONSTER_SPHERE_SKILL.Replace("<skill>", skill_data.name);
				this.label_info.text += skill_data.EquipLimitString + skill_data.text;
			}
			else
			{
				mainTexture = (Texture2D)Resources.Load("Image/Item/" + this.base_data.sprite + "_detail");
				tex_mask = (Texture2D)Resources.Load("Image/Item/" + this.base_data.sprite + "_detailMask");
				this.label_info.text = this.base_data.info_text;
			}
			this.tex_icon.mainTexture = mainTexture;
			// The material's _Mask slot gets the matching mask texture; a resource that is not
			// found leaves it null.
			this.tex_icon.material.SetTexture("_Mask", tex_mask);
			this.label_name.transform.SetLocalPositionX(0f);
			this.root_button_use.SetActive(false);
			this.root_button_close.SetActive(true);
		}
		else
		{
			Texture2D mainTexture = (Texture2D)Resources.Load("Image/Equip/" + this.base_data.sprite + "_detail");
			Texture2D tex_mask = (Texture2D)Resources.Load("Image/Equip/" + this.base_data.sprite + "_detailMask");
			this.tex_icon.mainTexture = mainTexture;
			this.tex_icon.material.SetTexture("_Mask", tex_mask);
			this.root_item.SetActive(false);
			this.root_equip.SetActive(true);
			int level_cap = 0;
			// Preview level cap by rarity: RARE 50, HIGH_RARE 80, SUPER_RARE 100, anything else
			// 30. For example, a HIGH_RARE item shows "1/80".
			switch (this.base_data.rarity)
			{
			case ExcelData_Item.Rarity.RARE:
				level_cap = 50;
				break;
			case ExcelData_Item.Rarity.HIGH_RARE:
				level_cap = 80;
				break;
			case ExcelData_Item.Rarity.SUPER_RARE:
				level_cap = 100;
				break;
			default:
				level_cap = 30;
				break;
			}
			this.label_name.text = "[F0BD35FF]" + this.base_data.name + "[-]";
			// Stats are displayed at ten times the stored value, so atk 12 shows as 120.
			this.label_atk.text = (this.base_data.atk * 10).ToString();
			this.label_def.text = (this.base_data.def * 10).ToString();
			this.label_mat.text = (this.base_data.mat * 10).ToString();
			this.label_mdf.text = (this.base_data.mdf * 10).ToString();
			this.label_spd.text = (this.base_data.spd * 10).ToString();
			this.label_level.text = 1 + "/" + level_cap;
			this.monster_unit.SetData(string.Empty);
			this.label_monster_name.text = StringTable.PARAM_NONE;
			this.label_monster_status_up.text = StringTable.PARAM_NONE;
			// A skill id that resolves to null leaves that row's labels as they were for the
			// previously shown item.
			for (int i = 0; i < this.base_data.array_skill_id.Length; i++)
			{
				ExcelData_Skill.SkillData skill_data = DatabaseManager.Skill.GetDataAtId(this.base_data.array_skill_id[i]);
				if (skill_data != null)
				{
					switch ((Item_Detail.SkillType)i)
					{
					case Item_Detail.SkillType.Normal:
						this.array_label_skill_name[i].text = StringTable.ITEM_DETAIL_SKILL_NAME.Replace("<skill>", skill_data.name);
						this.array_label_skill_text[i].text = skill_data.text;
						break;
					case Item_Detail.SkillType.Strength:
						this.array_label_skill_name[i].text = StringTable.ITEM_DETAIL_SKILL_NAME.Replace("<skill>", skill_data.name);
						// In the preview a Strength skill with a nonzero id is shown in gray as
						// not yet unlocked; only id 0 shows its text, in white.
						if (skill_data.id != 0)
						{
							this.array_label_skill_text[i].text = StringTable.ITEM_DETAIL_SKILL_STRENGTH_NONE;
							this.array_label_skill_text[i].color = Color.gray;
						}
						else
						{
							this.array_label_skill_text[i].text = skill_data.text;
							this.array_label_skill_text[i].color = Color.white;
						}
						break;
					case Item_Detail.SkillType.Monster:
						this.array_label_skill_name[i].text = StringTable.ITEM_DETAIL_SKILL_MONSTER.Replace("<skill>", skill_data.name);
						this.array_label_skill_text[i].text = skill_data.EquipLimitString + skill_data.text;
						break;
					}
				}
			}
		}
		// Clearing guid hides the favorite toggle and marks the panel as a preview.
		this.guid = string.Empty;
		this.root_favorite.SetActive(false);
		this.scroll_view.ResetPosition();
	}

	/// <summary>
	/// Shows an owned item, using _data when given and otherwise looking the item up by _guid;
	/// item_data is dereferenced right after, so that lookup must succeed. Stats come from the
	/// instance's level through GetLevelCalcValue plus any enchant bonus, and the use button
	/// depends on the current Scene_Home root.
	/// </summary>
	public void SetData(string _guid, Item._Data _data = null)
	{
		if (this.monster_unit == null)
		{
			GameObject obj = PrefabManager.CreateInstance(this.root_icon_monster, PrefabManager.LIST_ITEM_UNIT);
			this.monster_unit = obj.GetComponent<ItemUnit>();
		}
		if (_data != null)
		{
			this.item_data = _data;
		}
		else
		{
			this.item_data = ItemManager.GetItemData(_guid);
		}
		this.base_data = DatabaseManager.Item.GetItemDataAtId(this.item_data.item_id);
		if (this.tex_icon.mainTexture != null)
		{
			this.tex_icon.mainTexture = null;
		}
		Resources.UnloadUnusedAssets();
		switch (this.base_data.rarity)
		{
		case ExcelData_Item.Rarity.NORMAL:
			this.sp_back_element.spriteName = "_dummy";
			break;
		case ExcelData_Item.Rarity.RARE:
			this.sp_back_element.spriteName = "detail_rare";
			break;
		case ExcelData_Item.Rarity.HIGH_RARE:
			this.sp_back_element.spriteName = "detail_H_rare";
			break;
		case ExcelData_Item.Rarity.SUPER_RARE:
			this.sp_back_element.spriteName = "detail_S_rare";
			break;
		}
		switch (this.base_data.element)
		{
		case ExcelData_Item.Element.NORMAL:
			this.sp_element.spriteName = "_dummy";
			break;
		case ExcelData_Item.Element.FIRE:
			this.sp_element.spriteName = "enemy_attribute_fire";
			break;
		case ExcelData_Item.Element.WATER:
			this.sp_element.spriteName = "enemy_attribute_water";
			break;
		case ExcelData_Item.Element.WIND:
			this.sp_element.spriteName = "enemy_attribute_wind";
			break;
		case ExcelData_Item.Element.LIGHT:
			this.sp_element.spriteName = "enemy_attribute_light";
			break;
		case ExcelData_Item.Element.DARK:
			this.sp_element.spriteName = "enemy_attribute_darkness";
			break;
		}
		switch (this.base_data.rarity)
		{
		case ExcelData_Item.Rarity.NORMAL:
			this.sp_rarity.spriteName = "detail_N";
			break;
		case ExcelData_Item.Rarity.RARE:
			this.sp_rarity.spriteName = "detail_R";
			break;
		case ExcelData_Item.Rarity.HIGH_RARE:
			this.sp_rarity.spriteName = "detail_HR";
			break;
		case ExcelData_Item.Rarity.SUPER_RARE:
			this.sp_rarity.spriteName = "detail_SR";
			break;
		}
		// The heart color mirrors is_protect; OnClickFavorite repeats this after toggling the
		// flag.
		this.sp_favorite_heart.color = ((!this.item_data.is_protect) ? ColorTable.Favorite_Disable : ColorTable.Favorite_Enable);
		this.label_name.text = this.base_data.name;
		if (this.base_data.category == ExcelData_Item.Category.CONSUME)
		{
			Texture2D mainTexture = null;
			Texture2D tex_mask = null;
			this.root_item.SetActive(true);
			this.root_equip.SetActive(false);
			if (this.base_data.type == ExcelData_Item.Type.MONSTER)
			{
				this.label_name.text = this.base_data.name;
				mainTexture = (Texture2D)Resources.Load("Image/Enemy/" + this.base_data.texture);
				tex_mask = (Texture2D)Resources.Load("Image/Enemy/" + this.base_data.texture + "Mask");
				Debug.Log(" tex_mask: " + tex_mask);
				this.label_info.text = StringTable.ITEM_DETAIL_MONSTER_SPHERE_CAPTION;
				this.label_info.text += StringTable.ITEM_DETAIL_MONSTER_SPHERE_STATUS;
				this.label_info.text += this.base_data.info_text;
				ExcelData_Skill.SkillData skill_data = DatabaseManager.Skill.GetDataAtId(this.base_data.array_skill_id[0]);
				this.label_info.text += StringTable.ITEM_DETAIL_MONSTER_SPHERE_SKILL.Replace("<skill>", skill_data.name);
				this.label_info.text += skill_data.EquipLimitString + skill_data.text;
			}
			else
			{
				mainTexture = (Texture2D)Resources.Load("Image/Item/" + this.base_data.sprite + "_detail");
				tex_mask = (Texture2D)Resources.Load("Image/Item/" + this.base_data.sprite + "_detailMask");
				this.label_info.text = this.base_data.info_text;
			}
			this.tex_icon.mainTexture = mainTexture;
			this.tex_icon.material.SetTexture("_Mask", tex_mask);
			// The use button appears only when the item is usable where the player is: use_home in
			// the Home root or use_dungeon in the MainGame root. Otherwise only the close button
			// is shown.
			if (this.base_data.use_home && CommonLib.Singleton<Scene_Home>.Instance.CurrentRoot == Scene_Home.Root.Home)
			{
				this.root_button_use.SetActive(true);
				this.root_button_close.SetActive(false);
			}
			else if (this.base_data.use_dungeon && CommonLib.Singleton<Scene_Home>.Instance.CurrentRoot == Scene_Home.Root.MainGame)
			{
				this.root_button_use.SetActive(true);
				this.root_button_close.SetActive(false);
			}
			else
			{
				this.root_button_use.SetActive(false);
				this.root_button_close.SetActive(true);
			}
		}
		else
		{
			Texture2D mainTexture = (Texture2D)Resources.Load("Image/Equip/" + this.base_data.sprite + "_detail");
			Texture2D tex_mask = (Texture2D)Resources.Load("Image/Equip/" + this.base_data.sprite + "_detailMask");
			this.tex_icon.mainTexture = mainTexture;
			this.tex_icon.material.SetTexture("_Mask", tex_mask);
			this.root_item.SetActive(false);
			this.root_equip.SetActive(true);
			this.label_name.text = "[F0BD35FF]" + this.base_data.name + "[-]";
			// An enchant id of 0 or more means a monster item is attached. Its icon, name and info
			// text fill the monster row, and its stat bonus from PlayerManager is added to each
			// displayed stat.
			if (this.item_data.enchant_id >= 0)
			{
				ExcelData_Item.ItemData enchant_data = DatabaseManager.Item.GetItemDataAtId(this.item_data.enchant_id);
				this.monster_unit.SetData(enchant_data);
				this.label_monster_name.text = enchant_data.name;
				this.label_monster_status_up.text = enchant_data.info_text;
				Status_Base mondamaUpStatus = PlayerManager.GetMondamaUpStatus(this.item_data.enchant_id);
				// A stat with a positive bonus is summed and wrapped in a color tag. For example,
				// level value 12 with bonus 3 shows a highlighted 150, while bonus 0 shows a plain
				// 120.
				if (mondamaUpStatus.atk > 0)
				{
					this.label_atk.text = "[F0BD35FF]" + (this.item_data.GetLevelCalcValue(Item.CalcState.ATK) * 10 + mondamaUpStatus.atk * 10) + "[-]";
				}
				else
				{
					this.label_atk.text = (this.item_data.GetLevelCalcValue(Item.CalcState.ATK) * 10).ToString();
				}
				if (mondamaUpStatus.def > 0)
				{
					this.label_def.text = "[F0BD35FF]" + (this.item_data.GetLevelCalcValue(Item.CalcState.DEF) * 10 + mondamaUpStatus.def * 10) + "[-]";
				}
				else
				{
					this.label_def.text = (this.item_data.GetLevelCalcValue(Item.CalcState.DEF) * 10).ToString();
				}
				if (mondamaUpStatus.mat > 0)
				{
					this.label_mat.text = "[F0BD35FF]" + (this.item_data.GetLevelCalcValue(Item.CalcState.MAT) * 10 + mondamaUpStatus.mat * 10) + "[-]";
				}
				else
				{
					this.label_mat.text = (this.item_data.GetLevelCalcValue(Item.CalcState.MAT) * 10).ToString();
				}
				if (mondamaUpStatus.mdf > 0)
				{
					this.label_mdf.text = "[F0BD35FF]" + (this.item_data.GetLevelCalcValue(Item.CalcState.MDF) * 10 + mondamaUpStatus.mdf * 10) + "[-]";
				}
				else
				{
					this.label_mdf.text = (this.item_data.GetLevelCalcValue(Item.CalcState.MDF) * 10).ToString();
				}
				if (mondamaUpStatus.spd > 0)
				{
					this.label_spd.text = "[F0BD35FF]" + (this.item_data.GetLevelCalcValue(Item.CalcState.SPD) * 10 + mondamaUpStatus.spd * 10) + "[-]";
				}
				else
				{
					this.label_spd.text = (this.item_data.GetLevelCalcValue(Item.CalcState.SPD) * 10).ToString();
				}
			}
			else
			{
				this.monster_unit.SetData(string.Empty);
				this.label_monster_name.text = StringTable.PARAM_NONE;
				this.label_monster_status_up.text = StringTable.PARAM_NONE;
				this.label_atk.text = (this.item_data.GetLevelCalcValue(Item.CalcState.ATK) * 10).ToString();
				this.label_def.text = (this.item_data.GetLevelCalcValue(Item.CalcState.DEF) * 10).ToString();
				this.label_mat.text = (this.item_data.GetLevelCalcValue(Item.CalcState.MAT) * 10).ToString();
				this.label_mdf.text = (this.item_data.GetLevelCalcValue(Item.CalcState.MDF) * 10).ToString();
				this.label_spd.text = (this.item_data.GetLevelCalcValue(Item.CalcState.SPD) * 10).ToString();
			}
			// The level row shows current level over the instance's cap, for example "35/50".
			this.label_level.text = this.item_data.level + "/" + this.item_data.GetLevelCap();
			ExcelData_Skill.SkillData skill_data = null;
			for (int i = 0; i < this.base_data.array_skill_id.Length; i++)
			{
				switch ((Item_Detail.SkillType)i)
				{
				case Item_Detail.SkillType.Normal:
					skill_data = DatabaseManager.Skill.GetDataAtId(this.base_data.array_skill_id[i]);
					if (skill_data != null)
					{
						this.array_label_skill_name[i].text = StringTable.ITEM_DETAIL_SKILL_NAME.Replace("<skill>", skill_data.name);
						this.array_label_skill_text[i].text = skill_data.text;
					}
					break;
				case Item_Detail.SkillType.Strength:
					skill_data = DatabaseManager.Skill.GetDataAtId(this.base_data.array_skill_id[i]);
					if (skill_data != null)
					{
						this.array_label_skill_name[i].text = StringTable.ITEM_DETAIL_SKILL_NAME.Replace("<skill>", skill_data.name);
						// The Strength skill stays gray as not unlocked until the item reaches its
						// level cap. A skill id of 0 shows its text at any level.
						if (this.item_data.level < this.item_data.GetLevelCap() && skill_data.id != 0)
						{
							this.array_label_skill_text[i].text = StringTable.ITEM_DETAIL_SKILL_STRENGTH_NONE;
							this.array_label_skill_text[i].color = Color.gray;
						}
						else
						{
							this.array_label_skill_text[i].text = skill_data.text;
							this.array_label_skill_text[i].color = Color.white;
						}
					}
					break;
				case Item_Detail.SkillType.Monster:
					// With no enchant the monster row keeps its header with an empty skill name
					// and no text. With an enchant it shows the enchant item's first skill,
					// prefixed by its EquipLimitString.
					if (this.item_data.enchant_id == -1)
					{
						this.array_label_skill_name[i].text = StringTable.ITEM_DETAIL_SKILL_MONSTER.Replace("<skill>", string.Empty);
						this.array_label_skill_text[i].text = string.Empty;
					}
					else
					{
						ExcelData_Item.ItemData enchant_data = DatabaseManager.Item.GetItemDataAtId(this.item_data.enchant_id);
						skill_data = DatabaseManager.Skill.GetDataAtId(enchant_data.array_skill_id[0]);
						if (skill_data != null)
						{
							this.array_label_skill_name[i].text = StringTable.ITEM_DETAIL_SKILL_MONSTER.Replace("<skill>", skill_data.name);
							this.array_label_skill_text[i].text = skill_data.EquipLimitString + skill_data.text;
						}
					}
					break;
				}
			}
		}
		this.guid = _guid;
		// The favorite toggle appears only when a non-empty guid was passed.
		this.root_favorite.SetActive(!string.IsNullOrEmpty(this.guid));
		// The scroll position is reset after a 0.01 s delay through TaskManager, rather than at
		// once as in SetData(int).
		TaskManager.WaitAfterExec(0.01f, delegate
		{
			this.scroll_view.ResetPosition();
		});
	}

	/// <summary>
	/// Applies a consumable's effect, logs the use, passes guid to ItemManager.Sub, refreshes both
	/// inventories and closes the equip and detail windows. In battle it also closes the quest item
	/// window and calls BattleManager's item-use action. It reads base_data and guid left by a
	/// prior SetData.
	/// </summary>
	public void OnClickUse()
	{
		if (this.base_data.category == ExcelData_Item.Category.CONSUME)
		{
			switch (this.base_data.type)
			{
			case ExcelData_Item.Type.RECOVERY_HP:
				// A recovery_hp above 1.0 is a flat amount; otherwise it is a share of base HP,
				// truncated to int. For example, 50 heals 50, 0.3 with base HP 200 heals 60, and
				// exactly 1.0 heals 200.
				CommonLib.Singleton<PlayerManager>.Instance.SetRecovery((this.base_data.recovery_hp > 1.0) ? ((int)this.base_data.recovery_hp) : ((int)(this.base_data.recovery_hp * PlayerManager.BaseStatus.hp)), 0);
				break;
			case ExcelData_Item.Type.RECOVERY_MP:
				// MP follows the same rule: values above 1.0 are flat amounts, and others are a
				// truncated share of base MP.
				CommonLib.Singleton<PlayerManager>.Instance.SetRecovery(0, (this.base_data.recovery_mp > 1.0) ? ((int)this.base_data.recovery_mp) : ((int)(this.base_data.recovery_mp * PlayerManager.BaseStatus.mp)));
				break;
			case ExcelData_Item.Type.RECOVERY_AILMENT:
			{
				BattleManager.StatusAilment statusAilment = BattleManager.StatusAilment.None;
				// For ailment items, recovery_hp holds a digit code that GetStatusAilment decodes,
				// not an amount.
				statusAilment = this.GetStatusAilment((int)this.base_data.recovery_hp);
				CommonLib.Singleton<PlayerManager>.Instance.Cure(statusAilment);
				Debug.Log("状態異常を回復するアイテムを使用 状態異常" + statusAilment);
				break;
			}
			case ExcelData_Item.Type.ADD_AILMENT:
			{
				BattleManager.StatusAilment statusAilment = BattleManager.StatusAilment.None;
				statusAilment = this.GetStatusAilment((int)this.base_data.recovery_hp);
				CommonLib.Singleton<EnemyManager>.Instance.AddStatusAilment(statusAilment);
				Debug.Log("状態異常を付与するアイテムを使用 状態異常" + statusAilment);
				break;
			}
			}
		}
		Window_Log.Add(StringTable.BATTLE_PLAYER_ITEM_USE.Replace("<player>", PlayerManager.Name).Replace("<item>", this.base_data.name), false);
		ItemManager.Sub(this.guid);
		Window_Item.RefreshInventory(Window_Item.CurrentType);
		Window_Equip.RefreshInventory();
		CommonLib.Singleton<Window_Equip>.Instance.Close();
		CommonLib.Singleton<ItemManager>.Instance.CloseDetail();
		if (MainGameManager.IsBattleState)
		{
			CommonLib.Singleton<Window_Item>.Instance.Close(Window_Item.Mode.QUEST);
			CommonLib.Singleton<BattleManager>.Instance.ActionPlayerItemUse();
		}
	}

	/// <summary>
	/// Reads a decimal number whose digits act as switches. The millions digit maps to bit 6, down
	/// to the ones digit at bit 0, and only a digit of exactly 1 sets its flag. For example,
	/// 1000100 yields flags 64 and 4, 0 yields None and a digit 2 sets nothing. At 10,000,000 or
	/// more the first quotient exceeds 1, so those top digits set no flag.
	/// </summary>
	public BattleManager.StatusAilment GetStatusAilment(int _id)
	{
		int digit = 1000000;
		int bit = 6;
		BattleManager.StatusAilment statusAilment = BattleManager.StatusAilment.None;
		while (digit >= 1)
		{
			if (_id / digit == 1)
			{
				statusAilment |= (BattleManager.StatusAilment)Mathf.Pow(2f, bit);
			}
			_id %= digit;
			digit /= 10;
			bit--;
		}
		return statusAilment;
	}

	public void OnClickFavorite()
	{
		// Flips the protect flag on the owned instance and recolors the heart; item_data must come
		// from SetData(string).
		this.item_data.is_protect = !this.item_data.is_protect;
		this.sp_favorite_heart.color = ((!this.item_data.is_protect) ? ColorTable.Favorite_Disable : ColorTable.Favorite_Enable);
	}
}
