using System;
using System.Collections;
using UnityEngine;

namespace CommonLib
{
	public static class Method
	{
		// _time 秒待ってから _act を実行 (呼び出し側が StartCoroutine する)
		public static IEnumerator WaitAfterExec(float _time, Action _act)
		{
			yield return new WaitForSeconds(_time);
			if (_act != null)
			{
				_act();
			}
		}
	}
}
