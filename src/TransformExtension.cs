/*
 * Extension methods that set all or one axis of a transform's local position, Euler rotation or
 * scale. The single-axis versions read the vector, change one component and write it back, because
 * a component of a Vector3 property cannot be assigned in place.
 */
using UnityEngine;

// Transform のローカル座標・回転・大きさを一部だけ書き換える拡張
public static class TransformExtension
{
	public static void SetLocalPosition(this Transform _t, Vector3 _pos)
	{
		_t.localPosition = _pos;
	}

	public static void SetLocalPosition(this Transform _t, float _x, float _y, float _z)
	{
		_t.localPosition = new Vector3(_x, _y, _z);
	}

	public static void SetLocalPositionX(this Transform _t, float _x)
	{
		Vector3 pos = _t.localPosition;
		pos.x = _x;
		_t.localPosition = pos;
	}

	public static void SetLocalPositionY(this Transform _t, float _y)
	{
		Vector3 pos = _t.localPosition;
		pos.y = _y;
		_t.localPosition = pos;
	}

	public static void SetLocalPositionZ(this Transform _t, float _z)
	{
		Vector3 pos = _t.localPosition;
		pos.z = _z;
		_t.localPosition = pos;
	}

	// 回転はオイラー角 (度)
	public static void SetLocalRotation(this Transform _t, float _x, float _y, float _z)
	{
		_t.localEulerAngles = new Vector3(_x, _y, _z);
	}

	public static void SetLocalRotationY(this Transform _t, float _y)
	{
		// The other axes come from Unity's read-back Euler angles. These can differ numerically
		// from the values set while meaning the same rotation, for example -90 read back as 270.
		Vector3 rot = _t.localEulerAngles;
		rot.y = _y;
		_t.localEulerAngles = rot;
	}

	public static void SetLocalRotationZ(this Transform _t, float _z)
	{
		Vector3 rot = _t.localEulerAngles;
		rot.z = _z;
		_t.localEulerAngles = rot;
	}

	public static void SetLocalScale(this Transform _t, Vector3 _scale)
	{
		_t.localScale = _scale;
	}

	public static void SetLocalScaleX(this Transform _t, float _x)
	{
		Vector3 scale = _t.localScale;
		scale.x = _x;
		_t.localScale = scale;
	}

	public static void SetLocalScaleY(this Transform _t, float _y)
	{
		Vector3 scale = _t.localScale;
		scale.y = _y;
		_t.localScale = scale;
	}

	public static void SetLocalScaleToZero(this Transform _t)
	{
		// The object is zero-sized until its scale is restored, for example with
		// SetLocalScaleToOne.
		_t.localScale = Vector3.zero;
	}

	public static void SetLocalScaleToOne(this Transform _t)
	{
		_t.localScale = Vector3.one;
	}

	public static Vector3 LocalPos(this GameObject _obj)
	{
		return _obj.transform.localPosition;
	}
}
