using UnityEngine;
using CommonLib;

/// <summary>
/// エフェクトのプレハブ (Resources の "Effect/Effect_" + Type 名) を出す。
/// UI のものは ScreenManager.PanelRoot の下、3D のものはワールド (プレハブの位置)。
/// 出したものに BaseTask (EffectDestroyScript など) があれば TaskManager に登録して動かす。
/// </summary>
public static class EffectManager
{
	public enum Type
	{
		TouchMask,
		Damage_Font,
		Get_Item,
		Player_Recovery_HP,
		Dungeon_Opening,
		PotBreak,
		// 属性の順 (Crystal + DungeonMap.ElementIdx)
		Crystal,		// 炎
		Crystal_Water,
		Crystal_Wind,
		Crystal_Dark,
		Crystal_Light,
	}

	// 自分で消えない演出を消すまでの時間
	const float LIFE_TIME = 2.0f;

	static string GetPath(Type _type)
	{
		return "Effect/Effect_" + _type;
	}

	/// <summary>UI のエフェクトをパネルの _pos に出す</summary>
	public static GameObject Add_UI(Type _type, Vector3 _pos)
	{
		GameObject prefab = Resources.Load<GameObject>(GetPath(_type));
		GameObject parent = ScreenManager.PanelRoot;
		GameObject obj = parent != null ? NGUITools.AddChild(parent, prefab) : Object.Instantiate(prefab);
		obj.transform.localPosition = _pos;
		return Setup(obj, _type);
	}

	/// <summary>3D のエフェクトを出す (位置は呼び出し側が足す)</summary>
	public static GameObject Add_3D(Type _type)
	{
		GameObject obj = Object.Instantiate(Resources.Load<GameObject>(GetPath(_type)));
		return Setup(obj, _type);
	}

	/// <summary>
	/// Resources の _path のエフェクトをカメラの前 (MainGameManager.RootMainCamera の下、プレハブの位置) に出す。
	/// 無ければ null。_life_time 秒で消す (0 ならエフェクト自身に任せる)
	/// </summary>
	public static GameObject Add_3DAtRes(string _path, float _life_time)
	{
		GameObject prefab = Resources.Load<GameObject>(_path);
		if (IsBlank(prefab))
		{
			return null;
		}
		GameObject parent = MainGameManager.Instance != null ? MainGameManager.RootMainCamera : null;
		GameObject obj = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
		if (_life_time > 0f)
		{
			Object.Destroy(obj, _life_time);
		}
		StartTasks(obj);
		return obj;
	}

	// 呼び出し側が使う部品を (無ければ付けて) 用意し、自分で消えないものは時間で消す
	static GameObject Setup(GameObject _obj, Type _type)
	{
		switch (_type)
		{
			case Type.TouchMask:
				Need<Effect_TuchMask>(_obj);
				break;
			case Type.Damage_Font:
				Need<Effect_DamageFont>(_obj);
				break;
			case Type.Get_Item:
				Need<Effect_GetItem>(_obj);
				break;
			default:
				Object.Destroy(_obj, LIFE_TIME);
				break;
		}
		StartTasks(_obj);
		return _obj;
	}

	static void Need<T>(GameObject _obj) where T : Component
	{
		if (_obj.GetComponent<T>() == null)
		{
			_obj.AddComponent<T>();
		}
	}

	static void StartTasks(GameObject _obj)
	{
		foreach (BaseTask task in _obj.GetComponents<BaseTask>())
		{
			TaskManager.Add(task);
		}
	}

	// 登録されていないパス (Resources が返す空の代わり) か
	static bool IsBlank(GameObject _prefab)
	{
		return _prefab == null || (_prefab.GetComponents<Component>().Length <= 1 && _prefab.transform.childCount == 0);
	}
}
