/*
 * Holds the last colosseum result until it has been read once, and converts piece line-ups to and
 * from colon-separated kind numbers for storage and display.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonLib;

/// <summary>
/// 闘技場の土台。闘技場ルートに置き、最後の対戦結果とピース配置の文字列の決まりを持つ.
/// 配置の文字列: ピース 5 つの CharaKind 番号を ':' で区切ったもの (例 "0:1:2:3:4").
/// </summary>
public class ColosseumBase : Singleton<ColosseumBase>
{
	public enum Result
	{
		None,
		Win,
		Lose,
	}

	public const int PIECE_NUM = 5;						// 配置するピースの数
	private const char DATA_SEPARATOR = ':';

	private Result last_result = Result.None;			// まだ読まれていない最後の結果

	/// <summary>最後の対戦結果を返して None に戻す (ホームに戻ったとき一度だけ読む).</summary>
	public Result CheckResult()
	{
		// Reading clears the value, so a second call before another SetResult returns None.
		Result result = last_result;
		last_result = Result.None;
		return result;
	}

	public void SetResult(Result _result)
	{
		last_result = _result;
	}

	/// <summary>ピースの並びを送る文字列にする.</summary>
	public static string ToData(List<ColosseumPlayerAnime.CharaKind> _list)
	{
		List<string> list_str = new List<string>();
		foreach (ColosseumPlayerAnime.CharaKind kind in _list)
		{
			// For example, kinds 2, 0 and 4 become 2:0:4; the list length is not checked here.
			list_str.Add(((int)kind).ToString());
		}
		return string.Join(DATA_SEPARATOR.ToString(), list_str.ToArray());
	}

	/// <summary>文字列からピースの並び. 読めない所は飛ばし、最大 PIECE_NUM 個.</summary>
	public static List<ColosseumPlayerAnime.CharaKind> ParseData(string _data)
	{
		List<ColosseumPlayerAnime.CharaKind> list = new List<ColosseumPlayerAnime.CharaKind>();
		if (string.IsNullOrEmpty(_data))
		{
			return list;
		}
		foreach (string str in _data.Split(DATA_SEPARATOR))
		{
			int kind;
			// Entries that fail to parse, fall outside 0 to KIND_NUM - 1, or come after PIECE_NUM
			// accepted ones are skipped, so 1:x:2 gives kinds 1 and 2 when KIND_NUM exceeds 2.
			if (list.Count < PIECE_NUM && int.TryParse(str, out kind)
			    && kind >= 0 && kind < ColosseumPlayerAnime.KIND_NUM)
			{
				list.Add((ColosseumPlayerAnime.CharaKind)kind);
			}
		}
		return list;
	}

	/// <summary>ピースを枠に並べる. 余った枠は隠す.</summary>
	public static void ShowPieces(ColosseumPlayerAnime[] _array_piece, List<ColosseumPlayerAnime.CharaKind> _list)
	{
		for (int i = 0; i < _array_piece.Length; ++i)
		{
			// Slots past the end of the list are hidden, and list entries past the array length
			// are never shown.
			_array_piece[i].gameObject.SetActive(i < _list.Count);
			if (i < _list.Count)
			{
				_array_piece[i].SetKind(_list[i]);
			}
		}
	}
}
