/*
 * Fills the status screen's labels from PlayerManager's base status. Given a Layout_Alloc, it
 * previews each stat as it would be after allocation, shown in COLOR_UP, and shows the points
 * still left to assign. Fx later shows the confirmed gains as "+n".
 */
using UnityEngine;

/// <summary>
/// ステータス画面の能力表示 (DialogParameter の中)。振り分け中は割り当て後の値を出す
/// </summary>
public class Window_Parameter : MonoBehaviour
{
	// 割り当てで上がる値の色
	private const string COLOR_UP = "[F0BD35FF]";

	public UILabel label_name;
	public UILabel label_nickname;
	public UILabel label_level;
	public UILabel label_point;
	// 能力 (Status_Base.Type 順: Hp, Mp, Atk, Def, Mat, Mdf, Spd)
	public UILabel[] array_label_status;
	// 決定した時の「+n」
	public UILabel[] array_label_fx;

	// _alloc が null なら素のステータス (演出の「+n」も消す)
	public void RefreshData(Layout_Alloc _alloc)
	{
		Status_Player status = PlayerManager.BaseStatus;
		label_name.text = PlayerManager.Name;
		label_nickname.text = DatabaseManager.NickName.GetDataAtId(SaveDataManager.NicknameId).name;
		label_level.text = StringTable.PARAM_LEVEL + status.level;
		label_point.text = StringTable.STATUS_ALLOC_FREE_POINT + (_alloc != null ? _alloc.RemainPoint : PlayerManager.FreePoint);

		for (int i = 0; i < Layout_Alloc.STATUS_NUM; i++)
		{
			int value = Layout_Alloc.GetValue(status, i);
			// A stat is tinted only when the allocated value differs from the current one. "[-]"
			// closes the NGUI color tag, so only the number is colored.
			if (_alloc != null && _alloc.GetAllocValue(status, i) != value)
			{
				array_label_status[i].text = COLOR_UP + _alloc.GetAllocValue(status, i) + "[-]";
			}
			else
			{
				array_label_status[i].text = value.ToString();
			}
		}

		if (_alloc == null)
		{
			foreach (UILabel label in array_label_fx)
			{
				label.text = string.Empty;
			}
		}
	}

	// 決定した量を「+n」で見せる
	public void Fx(int[] _adds)
	{
		for (int i = 0; i < Layout_Alloc.STATUS_NUM; i++)
		{
			// The shown gain is _adds[i] times ALLOC_UNIT[i], so 2 with a unit of 5 shows "+10".
			// Zero or less clears the label, and _adds needs at least STATUS_NUM entries.
			array_label_fx[i].text = _adds[i] > 0 ? "+" + _adds[i] * Layout_Alloc.ALLOC_UNIT[i] : string.Empty;
		}
	}
}
