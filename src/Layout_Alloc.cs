/*
 * Lets the player spend free points on the seven base stats before committing them. list_adds
 * counts points per stat, and the buttons add or remove one point within the free total. Every
 * change refreshes the +n labels and notifies the owner through act_refresh and act_alloc. Enter
 * writes the raised values into the base status, spends the points, recalculates the equipped
 * stats and saves.
 */
using System;
using UnityEngine;

/// <summary>
/// ステータスの振り分け (DialogParameter の中)。振り分けポイントを Status_Base.Type 順の能力に割り当て、
/// Enter で素のステータスに足す
/// </summary>
public class Layout_Alloc : MonoBehaviour
{
	// 1 ポイントで上がる量 (Hp, Mp, Atk, Def, Mat, Mdf, Spd)
	public static readonly int[] ALLOC_UNIT = { 10, 5, 1, 1, 1, 1, 1 };
	/// <summary>
	/// Must equal the length of ALLOC_UNIT and of each label and button array, since all are
	/// indexed together.
	/// </summary>
	public const int STATUS_NUM = 7;

	// 能力ごとの「+n」(Status_Base.Type 順)
	public UILabel[] array_label_add;
	public UIButton[] array_button_add;
	public UIButton[] array_button_sub;

	// 今割り当てているポイント (Status_Base.Type 順)
	public int[] list_adds = new int[STATUS_NUM];

	public Action<bool> act_alloc;		// 決定できるか
	public Action act_fx;				// 決定した時の演出
	public Action act_refresh;			// 割り当てが変わった

	private bool is_button_init;

	public int RemainPoint
	{
		get { return PlayerManager.FreePoint - GetAddTotal(); }
	}

	// 割り当てた後の値 (Window_Parameter の表示用)
	public int GetAllocValue(Status_Base _status, int _type)
	{
		// For example, 3 points in Hp (index 0) add 3 × 10 = 30 to the current hp.
		return GetValue(_status, _type) + list_adds[_type] * ALLOC_UNIT[_type];
	}

	// 割り当てを空にして開く
	public void Set()
	{
		// Buttons are bound only on the first open; later opens just clear the points.
		if (!is_button_init)
		{
			for (int i = 0; i < STATUS_NUM; i++)
			{
				SetButton(array_button_add[i], "OnClickAdd", i);
				SetButton(array_button_sub[i], "OnClickSub", i);
			}
			is_button_init = true;
		}
		Array.Clear(list_adds, 0, list_adds.Length);
		Refresh();
	}

	public void OnClickAdd(int _type)
	{
		// Refuses once all free points are assigned, so the total never exceeds FreePoint.
		if (RemainPoint <= 0)
		{
			return;
		}
		list_adds[_type]++;
		Refresh();
	}

	public void OnClickSub(int _type)
	{
		if (list_adds[_type] <= 0)
		{
			return;
		}
		list_adds[_type]--;
		Refresh();
	}

	// 割り当てを素のステータスに足して保存する
	public void Enter()
	{
		int total = GetAddTotal();
		if (total <= 0)
		{
			return;
		}
		Status_Player status = PlayerManager.BaseStatus;
		for (int i = 0; i < STATUS_NUM; i++)
		{
			// GetAllocValue reads each stat before SetValue changes it, so every stat gets exactly
			// its own added amount.
			SetValue(status, i, GetAllocValue(status, i));
		}
		// Points are spent only after all stats are written; the equipped stats are then rebuilt
		// from the new base before saving.
		PlayerManager.FreePoint -= total;
		PlayerManager.CalcEquipStatus(false);
		CommonLib.Singleton<SaveDataManager>.Instance.Save();

		// 演出は割り当てた量で出してから空にする
		if (act_fx != null)
		{
			act_fx();
		}
		Array.Clear(list_adds, 0, list_adds.Length);
		Refresh();
	}

	private void Refresh()
	{
		for (int i = 0; i < STATUS_NUM; i++)
		{
			array_label_add[i].text = list_adds[i] > 0 ? "+" + list_adds[i] * ALLOC_UNIT[i] : string.Empty;
		}
		if (act_refresh != null)
		{
			act_refresh();
		}
		if (act_alloc != null)
		{
			// Reports true only when at least one point is assigned, i.e. when Enter has something
			// to commit.
			act_alloc(GetAddTotal() > 0);
		}
	}

	private int GetAddTotal()
	{
		int total = 0;
		foreach (int n in list_adds)
		{
			total += n;
		}
		return total;
	}

	private void SetButton(UIButton _button, string _method, int _type)
	{
		EventDelegate click = new EventDelegate(this, _method);
		// The button's index becomes the _type argument of OnClickAdd or OnClickSub, and Set
		// replaces any earlier handler.
		click.parameters[0].value = _type;
		EventDelegate.Set(_button.onClick, click);
	}

	// Status_Base.Type 順 (0 = Hp) で読む・書く
	public static int GetValue(Status_Base _status, int _type)
	{
		switch ((Status_Base.Type)_type)
		{
			case Status_Base.Type.Hp:	return _status.hp;
			case Status_Base.Type.Mp:	return _status.mp;
			case Status_Base.Type.Atk:	return _status.atk;
			case Status_Base.Type.Def:	return _status.def;
			case Status_Base.Type.Mat:	return _status.mat;
			case Status_Base.Type.Mdf:	return _status.mdf;
			case Status_Base.Type.Spd:	return _status.spd;
		}
		// Indexes outside Status_Base.Type read as 0, and SetValue ignores them.
		return 0;
	}

	private static void SetValue(Status_Base _status, int _type, int _value)
	{
		switch ((Status_Base.Type)_type)
		{
			case Status_Base.Type.Hp:	_status.hp = _value; break;
			case Status_Base.Type.Mp:	_status.mp = _value; break;
			case Status_Base.Type.Atk:	_status.atk = _value; break;
			case Status_Base.Type.Def:	_status.def = _value; break;
			case Status_Base.Type.Mat:	_status.mat = _value; break;
			case Status_Base.Type.Mdf:	_status.mdf = _value; break;
			case Status_Base.Type.Spd:	_status.spd = _value; break;
		}
	}
}
