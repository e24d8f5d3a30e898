/*
 * Placement screen for the colosseum: Open loads the current pieces from saved colosseum data into
 * list_piece. Kind buttons append pieces up to ColosseumBase.PIECE_NUM, and tapping a slot removes
 * that piece. Every change goes through Refresh, which redraws the slots and the count label.
 * Decide needs a full list. It serializes the list, sends it through DialogManager.StartConnect,
 * and only after the server succeeds does it store the data, set the first-set flag, save, and
 * return home to reopen the colosseum menu. Back returns home without sending anything.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonLib;

/// <summary>
/// 闘技場の配置画面. 種類ボタンでピースを 5 つ並べ、決定でサーバに送る.
/// </summary>
public class ColosseumSetting : MonoBehaviour
{
	/// <summary>
	/// Written only in OnClickDecide's success callback, after the server has accepted a placement.
	/// </summary>
	public const string DEFINE_FIRST_SET = "DEFINE_COLOSSEUM_FIRST_SET";	// 1 = 一度配置を送った

	public ColosseumPlayerAnime[] array_piece;			// 配置枠 (PIECE_NUM 個、左から)
	public UILabel label_num;							// 配置数 "n/5"

	/// <summary>
	/// Kinds in slot order, so index i is slot i. Removing an entry shifts every later piece one
	/// slot left.
	/// </summary>
	private List<ColosseumPlayerAnime.CharaKind> list_piece = new List<ColosseumPlayerAnime.CharaKind>();

	/// <summary>開く. 今の配置 (ログインで受け取ったもの) から始める.</summary>
	public void Open()
	{
		gameObject.SetActive(true);
		// Replaces the whole list on every Open, so edits abandoned with Back are lost and the
		// screen always starts from the last accepted data.
		list_piece = ColosseumBase.ParseData(SaveDataManager.ColosseumData);
		Refresh();
	}

	/// <summary>種類ボタン: その種類のピースを次の枠に置く.</summary>
	public void OnClickChara(int _kind)
	{
		// An out-of-range kind is ignored silently and nothing is redrawn.
		if (_kind < 0 || _kind >= ColosseumPlayerAnime.KIND_NUM)
		{
			return;
		}
		// When the list is full a message opens with an empty close action, and the list stays
		// unchanged.
		if (list_piece.Count >= ColosseumBase.PIECE_NUM)
		{
			DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
			                                         StringTable.COLOSSEUM_PIECE_MAX, () => { });
			return;
		}
		list_piece.Add((ColosseumPlayerAnime.CharaKind)_kind);
		Refresh();
	}

	/// <summary>枠のピースを押す: 外して後ろを詰める.</summary>
	public void OnClickPiece(int _idx)
	{
		// Taps on empty slots do nothing. With 3 pieces placed, indexes 3 and 4 fall outside Count
		// and are ignored.
		if (_idx < 0 || _idx >= list_piece.Count)
		{
			return;
		}
		list_piece.RemoveAt(_idx);
		Refresh();
	}

	/// <summary>決定: 5 つ揃っていれば送って闘技場メニューへ戻る.</summary>
	public void OnClickDecide()
	{
		if (list_piece.Count < ColosseumBase.PIECE_NUM)
		{
			DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
			                                         StringTable.COLOSSEUM_SET_NUM, () => { });
			return;
		}

		// Serialized before the call, so the callback stores exactly the string that was sent even
		// if list_piece changes while connecting.
		string data = ColosseumBase.ToData(list_piece);
		DialogManager.Instance.StartConnect(new NiftyNetwork.CallBackData((ret) =>
		{
			// On failure nothing is stored, the flag stays unset and the screen stays open.
			if (ret.success == false) return;

			// The local copy is updated only after success, so the next Open shows what the server
			// holds.
			SaveDataManager.ColosseumData = data;
			PlayerPrefs.SetInt(DEFINE_FIRST_SET, 1);
			Singleton<SaveDataManager>.Instance.Save();

			ColosseumManager.instance.ReturnHome(() => Scene_Home.Instance.OnClickColosseum());
		})).CallColosseumuData(data);
	}

	/// <summary>戻る: 送らずに闘技場メニューへ.</summary>
	public void OnClickBack()
	{
		ColosseumManager.instance.ReturnHome(() => Scene_Home.Instance.OnClickColosseum());
	}

	private void Refresh()
	{
		ColosseumBase.ShowPieces(array_piece, list_piece);
		// For example, 3 pieces gives "3/5" when PIECE_NUM is 5.
		label_num.text = list_piece.Count + "/" + ColosseumBase.PIECE_NUM;
	}
}
