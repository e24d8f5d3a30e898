using UnityEngine;

/// <summary>
/// 名前から NGUI のアトラスを返す (Resources の "Atlas/" + 名前)
/// </summary>
public static class AtlasManager
{
	public static UIAtlas GetAtlas(string _name)
	{
		return Resources.Load<UIAtlas>("Atlas/" + _name);
	}
}
