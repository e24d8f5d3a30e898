using UnityEngine;

/// <summary>
/// ミニゲームの窓 (Resources "Home/Window_Minigame" の根). ヘルプとクリアのダイアログも同じ部品.
/// 閉じると窓ごと消える.
/// </summary>
public class Window_Minigame : MonoBehaviour
{
	private NiftyNetwork.ReturnData day_data;			// 開いた日のサーバ時刻 (曜日で絵が替わる)

	public void SetDayData(NiftyNetwork.ReturnData _data)
	{
		day_data = _data;
	}

	public NiftyNetwork.ReturnData GetDayData()
	{
		return day_data;
	}

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		Destroy(gameObject);
	}

	/// <summary>閉じるボタン.</summary>
	public void OnClickClose()
	{
		Close();
	}
}
