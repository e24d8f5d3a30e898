/*
 * Holds one nickname row's id, label and frame, and forwards a tap to the act_click callback that
 * DialogParameter sets, passing the row's id.
 */
using UnityEngine;
using System;

public class DialogParameterNicknameRow : MonoBehaviour
{
	public int id;

	public UILabel	label;
	public UISprite sp_frame;

	public Action<int>	act_click;

	public void OnClick()
	{
		if (act_click != null) {
			act_click(id);
		}
	}
}
