// Stand-in for NGUI (Tasharen UI kit) NGUITools: AddChild.
using UnityEngine;

public static class NGUITools
{
	// 空の子を作る
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(go, parent);
		return go;
	}

	// prefab を複製して parent の子にする（位置・回転・拡大は初期値、レイヤーは親と同じ）
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}
}
