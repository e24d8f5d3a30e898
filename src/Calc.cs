using UnityEngine;

public static class Calc
{
	// 毎秒 _value の量を、このフレームの分に
	public static float TimeDelta(float _value)
	{
		return _value * Time.deltaTime;
	}
}
