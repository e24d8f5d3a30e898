/*
 * Self-destroying effect components. Each Set fills whichever UI parts are assigned, skipping null
 * ones, and schedules Destroy after a fixed lifetime. Sphere and material colours come from
 * ColorTable.Map_Effect_Color, indexed by element minus one and skipped when the index is out of
 * range. Effect_Strength_Material instead moves itself every Update along a quadratic Bézier curve
 * and destroys itself on arrival. Effect_TuchMask only fades and never destroys itself.
 */
using UnityEngine;

// エフェクトの部品。見せるものを部品に入れ、決まった時間で消える (部品が無くても落ちない)

/// <summary>ダメージ・回復の数字</summary>
public class Effect_DamageFont : MonoBehaviour
{
	public enum SpriteType
	{
		Normal,		// ダメージ
		Recovery,	// 回復
	}

	const float LIFE_TIME = 1.0f;

	public UILabel label_damage;

	// _is_shake: 揺らす演出 (見た目だけなので省く)
	public void Set(string _text, bool _is_shake, SpriteType _type)
	{
		if (label_damage != null)
		{
			label_damage.text = _text;
			// Recovery is green; every other type is white.
			label_damage.color = _type == SpriteType.Recovery ? Color.green : Color.white;
		}
		// The object is destroyed after LIFE_TIME even when the label is missing.
		Destroy(gameObject, LIFE_TIME);
	}

	public void SetMiss()
	{
		// MISS is shown as a Normal number with no shake.
		Set("MISS", false, SpriteType.Normal);
	}
}

/// <summary>拾ったアイテムのアイコンが _pos まで浮かんで消える</summary>
public class Effect_GetItem : MonoBehaviour
{
	const float MOVE_TIME = 0.5f;
	const float LIFE_TIME = 1.0f;

	public UISprite sp_item;
	public UILabel label_name;

	public void Set(int _item_id, Vector3 _pos)
	{
		// An unknown id leaves the icon and name as they are, but the object still moves and is
		// destroyed.
		ExcelData_Item.ItemData data = DatabaseManager.Item.GetItemDataAtId(_item_id);
		if (data != null)
		{
			if (sp_item != null)
			{
				sp_item.atlas = AtlasManager.GetAtlas(data.atlas);
				sp_item.spriteName = data.sprite;
			}
			if (label_name != null)
			{
				label_name.text = data.name;
			}
		}
		// It moves for 0.5 s, then rests at _pos for 0.5 s before Destroy at 1.0 s.
		TweenPosition tw = TweenPosition.Begin(gameObject, MOVE_TIME, _pos);
		// Follows Time.timeScale, so a paused game also pauses the movement.
		tw.ignoreTimeScale = false;
		Destroy(gameObject, LIFE_TIME);
	}
}

/// <summary>モンスタースフィアを手に入れたときの光 (敵の属性の色)</summary>
public class Effect_SphereGet : MonoBehaviour
{
	const float LIFE_TIME = 1.5f;

	public UISprite sp_sphere;

	public void Set(ExcelData_Enemy.Element _element)
	{
		// Element 1 reads index 0. Element 0 gives -1, so the sprite keeps its prefab colour.
		int idx = (int)_element - 1;
		if (sp_sphere != null && idx >= 0 && idx < ColorTable.Map_Effect_Color.Length)
		{
			sp_sphere.color = ColorTable.Map_Effect_Color[idx];
		}
		Destroy(gameObject, LIFE_TIME);
	}
}

/// <summary>攻撃時に武器に付けたスフィアが出る (BattleManager は 1.5 秒待つ)</summary>
public class Effect_MonsterSphere : MonoBehaviour
{
	const float LIFE_TIME = 1.5f;

	public UISprite sp_sphere;

	public void Set(int _enchant_id)
	{
		ExcelData_Item.ItemData data = DatabaseManager.Item.GetItemDataAtId(_enchant_id);
		if (sp_sphere != null && data != null)
		{
			sp_sphere.atlas = AtlasManager.GetAtlas(data.atlas);
			sp_sphere.spriteName = data.sprite;
		}
		Destroy(gameObject, LIFE_TIME);
	}
}

/// <summary>
/// 強化素材が _start から _control を通る曲線で _end (強化するアイテム) へ飛ぶ。
/// _time 秒で着いて消える (_target は強化するアイテムの行。位置は _end で受け取る)
/// </summary>
public class Effect_Strength_Material : MonoBehaviour
{
	public enum Type
	{
		Equip,			// 装備の強化
		MonsterSphere,	// スフィアの付与
	}

	public UISprite sp_material;

	Vector3 pos_start;
	Vector3 pos_control;
	Vector3 pos_end;
	float time_total;
	float time_elapsed;
	/// <summary>
	/// Update does nothing until Set turns this on.
	/// </summary>
	bool is_move;

	public void Set(ExcelData_Item.Element _element, Inventory_Item_Row _target, float _time, Vector3 _start, Vector3 _control, Vector3 _end, Type _type)
	{
		pos_start = _start;
		pos_control = _control;
		pos_end = _end;
		time_total = _time;
		time_elapsed = 0f;
		is_move = true;
		// Same colour indexing as Effect_SphereGet.
		int idx = (int)_element - 1;
		if (sp_material != null && idx >= 0 && idx < ColorTable.Map_Effect_Color.Length)
		{
			sp_material.color = ColorTable.Map_Effect_Color[idx];
		}
		// Placed at the start at once, so the first frame never shows the prefab position.
		transform.localPosition = _start;
	}

	void Update()
	{
		if (!is_move)
		{
			return;
		}
		time_elapsed += Time.deltaTime;
		// A total time of zero or less jumps straight to the end on the first Update.
		float t = time_total > 0f ? Mathf.Clamp01(time_elapsed / time_total) : 1f;
		// 2 次ベジェ
		float u = 1f - t;
		// At t = 0.5 the point is 0.25 × start + 0.5 × control + 0.25 × end.
		transform.localPosition = pos_start * (u * u) + pos_control * (2f * u * t) + pos_end * (t * t);
		// Destroyed on the frame it reaches _end. _target and _type are not used for the motion.
		if (t >= 1f)
		{
			is_move = false;
			Destroy(gameObject);
		}
	}
}

/// <summary>タッチした所の波紋。Play のたびに出て消える</summary>
public class Effect_TuchMask : MonoBehaviour
{
	const float PLAY_TIME = 0.3f;

	public void Play()
	{
		// A duration of 0 sets the alpha to 1 at once. The second Begin then fades it to 0 over
		// PLAY_TIME, restarting the ripple on every Play.
		TweenAlpha.Begin(gameObject, 0f, 1f);
		TweenAlpha.Begin(gameObject, PLAY_TIME, 0f);
	}
}
