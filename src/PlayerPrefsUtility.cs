/*
 * Keeps a whole List<T> in one PlayerPrefs string converted by FileConv. On reading, a missing or
 * empty key, a null conversion result and a thrown exception all return a fresh empty list, and
 * the exception is only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// リストを PlayerPrefs の文字列一つに保存する
public static class PlayerPrefsUtility
{
	// 無いとき・読めないときは空のリスト
	public static List<T> LoadList<T>(string _key)
	{
		string str = PlayerPrefs.GetString(_key, string.Empty);
		if (string.IsNullOrEmpty(str))
		{
			return new List<T>();
		}
		try
		{
			return FileConv.ToObject<List<T>>(str) ?? new List<T>();
		}
		catch (Exception e)
		{
			Debug.LogWarning("PlayerPrefsUtility.LoadList " + _key + ": " + e.Message);
			return new List<T>();
		}
	}

	public static void SaveList<T>(string _key, List<T> _list)
	{
		// A null list is written as an empty one, so LoadList reads it back as an empty list.
		PlayerPrefs.SetString(_key, FileConv.ToString<List<T>>(_list ?? new List<T>()));
	}
}
