/*
 * Keeps the last LINE_MAX lines in list_line and rewrites label_log from them after every Add or
 * Clear, with the newest line at the bottom. The static calls do nothing when no instance exists.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonLib;

/// <summary>
/// ダンジョンの戦闘ログ。新しい行を下に、最後の LINE_MAX 行を一つのラベルに出す
/// </summary>
public class Window_Log : Singleton<Window_Log>
{
	private const int LINE_MAX = 5;

	public UILabel label_log;
	public UISprite sp_frame;		// ピンチ・状態異常で色が変わる枠

	private List<string> list_line = new List<string>();

	/// <summary>
	/// 行を足す。_is_wait (送り表示) は再現せず、すぐ出す
	/// </summary>
	public static void Add(string _text, bool _is_wait = true)
	{
		Window_Log log = Instance;
		if (log == null)
		{
			return;
		}
		log.list_line.Add(_text);
		if (log.list_line.Count > LINE_MAX)
		{
			// Dropping index 0 removes the oldest line. With LINE_MAX at 5, the sixth Add pushes
			// out the first.
			log.list_line.RemoveAt(0);
		}
		log.label_log.text = string.Join("\n", log.list_line);
	}

	public static void Clear()
	{
		Window_Log log = Instance;
		if (log == null)
		{
			return;
		}
		log.list_line.Clear();
		log.label_log.text = string.Empty;
	}

	public static void SetColor(Color _color)
	{
		Window_Log log = Instance;
		if (log != null)
		{
			log.sp_frame.color = _color;
		}
	}
}
