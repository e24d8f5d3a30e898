/*
 * DelWord removes control characters, every surrogate half (so characters outside the basic plane
 * vanish whole) and / : , ". For example, "a/b\n" becomes "ab". Null or empty input is returned as
 * given.
 */
using System.Text;

/// <summary>
/// 入力文字のチェック
/// </summary>
public static class InputCheck
{
	// 使えない文字を消す: 改行などの制御文字、絵文字 (サロゲート)、サーバの区切り文字
	public static string DelWord(string _str)
	{
		if (string.IsNullOrEmpty(_str)) return _str;
		StringBuilder sb = new StringBuilder(_str.Length);
		foreach (char c in _str)
		{
			if (char.IsControl(c) || char.IsSurrogate(c) || c == '/' || c == ':' || c == ',' || c == '"') continue;
			sb.Append(c);
		}
		return sb.ToString();
	}
}
