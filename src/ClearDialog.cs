using UnityEngine;

/// <summary>
/// ミニゲーム終了のダイアログ (Window_Minigame と同じ物に付く). そろえたペア数を出し、閉じるとミニゲームを終える.
/// </summary>
public class ClearDialog : MonoBehaviour
{
	public UILabel label_turn;							// そろえたペア数
	public Window_Minigame window;						// ミニゲームの窓 (MiniGameMain が入れる)

	public void SetTurnNum(int _num)
	{
		label_turn.text = _num.ToString();
	}

	/// <summary>閉じるボタン: ミニゲームの窓ごと閉じる.</summary>
	public void OnClickClose()
	{
		if (window != null)
		{
			window.Close();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
