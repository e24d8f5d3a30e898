/*
 * Drives the parameter dialog, which has two tabs: stat allocation, which it hands to
 * layout_alloc, and a scrollable nickname list. Open builds one row per nickname record and wires
 * each row's click to a closure. That closure updates the caption, description, enter button and
 * row highlight, and stores the pick in current_id, which OnClickEnterNickname later saves.
 * GetCurrentNicknameCnt and the saved NicknameCnt together decide the notify badge. Open always
 * starts on the allocation tab, and OnClickNickname and OnClickAlloc switch between the tabs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonLib;

public class DialogParameter : DialogBase
{
	public GameObject prefab_row;

	/// <summary>
	/// Row components indexed by nickname id, because row i is created with id i; click
	/// highlighting and label refresh rely on list_row[j] having id j.
	/// </summary>
	private List<DialogParameterNicknameRow>	list_row;
	private bool								is_nickname_list_init = false;

	public GameObject	obj_alloc;
	public GameObject	obj_nickname;
	public GameObject	obj_status;

	public GameObject	obj_notify;

	public UIWidget		widget_enter_button_alloc;
	public BoxCollider	col_enter_button_alloc;

	public UIWidget		widget_enter_button_nickname;
	public BoxCollider	col_enter_button_nickname;

	public GameObject	obj_enter_button_alloc;
	public GameObject	obj_enter_button_nickname;

	public UISprite		sp_button_nickname;
	public UISprite		sp_button_alloc;

	public BoxCollider	col_button_nickname;
	public BoxCollider	col_button_alloc;

	public Window_Parameter	window_parameter;
	public Layout_Alloc		layout_alloc;

	public UIScrollView		scroll_view;
	public UISprite			sp_dummy;
	public BoxCollider		col_dummy;

	private ExcelData_Nickname.NicknameData	nickname_data;
	public UILabel	label_current_nickname;
	public UILabel	label_current_text;

	private ExcelData_Nickname	excel_data;

	private int current_id;

	/// <summary>
	/// Row i sits at y = 238 - 119 * i, so row 2 lands at y = 0.
	/// </summary>
	private readonly Vector3	pos_start		= new Vector3(4f, 238f, 0f);
	private readonly float		row_offset		= 119f;
	private readonly float		DUMMY_SIZE_WIDTH	= 500f;
	private readonly float		DUMMY_SIZE_HEIGHT	= 670f;

	public void Open()
	{
		// スクロール部初期化
		if (is_nickname_list_init == false) {
			list_row = new List<DialogParameterNicknameRow>();

			// 現在リスト化されているオブジェクトを全部削除する
			foreach (Transform obj in scroll_view.transform) {
				if (string.Compare(obj.name, "_dummy") == 0) continue;
				UnityEngine.Object.Destroy(obj.gameObject);
			}

			excel_data = DatabaseManager.NickName;

			for (int i = 0; i < excel_data.GetDataCnt(CsvTableData.DataSet.Master); ++i) {
				GameObject obj_row = NGUITools.AddChild(scroll_view.gameObject, prefab_row);

				DialogParameterNicknameRow component = obj_row.GetComponent<DialogParameterNicknameRow>();

				obj_row.transform.SetLocalPosition(pos_start.x, pos_start.y - row_offset * i, pos_start.z);
				
				component.id = i;
				// Runs on a row tap: unachieved nicknames show the unknown caption and keep the
				// enter button disabled, but their description text is still shown.
				component.act_click = (int _id) => {
					nickname_data = DatabaseManager.NickName.GetDataAtId(_id);

					// 達成している場合
					if (AchievementManager.IsNicknameAchieve(_id) == true) {
						label_current_nickname.text = StringTable.DIALOG_NICKNAME_CAPTION.Replace("<nickname>", nickname_data.name);
						// The enter button is greyed when the chosen nickname is the one already
						// saved, and stays greyed for unachieved nicknames.
						if (_id == SaveDataManager.NicknameId) {
							widget_enter_button_nickname.alpha	= 0.5f;
							col_enter_button_nickname.enabled	= false;
						}
						else {
							widget_enter_button_nickname.alpha	= 1f;
							col_enter_button_nickname.enabled	= true;
						}
					}
					else {
						label_current_nickname.text			= StringTable.DIALOG_NICKNAME_CAPTION.Replace("<nickname>", StringTable.DIALOG_NICKNAME_UNKNOWN);
						widget_enter_button_nickname.alpha	= 0.5f;
						col_enter_button_nickname.enabled	= false;
					}

					label_current_text.text = nickname_data.text;

					// Only the tapped row gets the enabled frame colour; every other row is reset
					// to white.
					for (int j = 0; j < list_row.Count; ++j) {
						list_row[j].sp_frame.color = _id != j ? Color.white : ColorTable.SortFrameEnable;
					}

					current_id = _id;
				};

				list_row.Add(component);
			}

			// ダミー補正処理開始
			float	height = DUMMY_SIZE_HEIGHT > Mathf.Abs(row_offset) * excel_data.GetDataCnt(CsvTableData.DataSet.Master) ?
								DUMMY_SIZE_HEIGHT
								: DUMMY_SIZE_HEIGHT + (Mathf.Abs(row_offset) * excel_data.GetDataCnt(CsvTableData.DataSet.Master) - DUMMY_SIZE_HEIGHT);
			// The backdrop is never shorter than 670 and grows to exactly 119 * rows when the rows
			// need more room. For 5 rows, 595 < 670, so it stays 670; for 10 rows, 1190 is used.
			sp_dummy.SetRect(0f, 0f, DUMMY_SIZE_WIDTH, height);

			// Shifts the backdrop down by half its growth so its top edge stays put; with 10 rows
			// this gives -(1190 - 670) / 2 = -260.
			sp_dummy.transform.SetLocalPositionY(-((height - DUMMY_SIZE_HEIGHT) / 2f));	
			col_dummy.size = new Vector3(DUMMY_SIZE_WIDTH, height);
		}

		// Achievement state is recalculated first so that the IsNicknameAchieve checks below see
		// current progress.
		AchievementManager.CalcNickname();

		// Starts from the saved nickname, so the selection shown on open matches what is stored
		// rather than the last unsaved tap.
		current_id = SaveDataManager.NicknameId;
		nickname_data = DatabaseManager.NickName.GetDataAtId(current_id);
		if (AchievementManager.IsNicknameAchieve(current_id) == true) {
			label_current_nickname.text	= StringTable.DIALOG_NICKNAME_CAPTION.Replace("<nickname>", nickname_data.name);
		}
		else {
			label_current_nickname.text	= StringTable.DIALOG_NICKNAME_CAPTION.Replace("<nickname>", StringTable.DIALOG_NICKNAME_UNKNOWN);
		}
		label_current_text.text = nickname_data.text;

		// Relabels every row on each open, because achievements may have changed since the rows
		// were built.
		for (int i = 0; i < list_row.Count; ++i) {
			// 達成している場合
			if (AchievementManager.IsNicknameAchieve(i) == true) {
				list_row[i].label.text = excel_data.GetDataAtId(i).name;
				list_row[i].label.color = Color.white;
			}
			else {
				list_row[i].label.text = StringTable.DIALOG_NICKNAME_UNKNOWN;
				list_row[i].label.color = Color.white;
			}

			list_row[i].sp_frame.color = current_id != i ? Color.white : ColorTable.SortFrameEnable;
		}

		window_parameter.RefreshData(null);
		// アロケーション画面から表示
		obj_nickname.SetActive(false);
		obj_alloc.SetActive(true);
		layout_alloc.Set();

		// These callbacks route allocation changes back into window_parameter. act_alloc enables
		// the enter button at full alpha when there is something to confirm, and dims and disables
		// it when there is not.
		layout_alloc.act_fx = () => { window_parameter.Fx(layout_alloc.list_adds); };
		layout_alloc.act_refresh = () => { window_parameter.RefreshData(layout_alloc); };
		layout_alloc.act_alloc =
			(bool _is_enter) => {
				if (_is_enter == true) {
					col_enter_button_alloc.enabled = true;
					iTween.Stop(obj_enter_button_alloc);
					widget_enter_button_alloc.alpha = 1f;
				}
				else {
					col_enter_button_alloc.enabled = false;
					iTween.Stop(obj_enter_button_alloc);
					widget_enter_button_alloc.alpha = 0.5f;
				}
			};

		obj_enter_button_alloc.SetActive(true);
		// Hides the enter button at once, then after the dialog's open delay fades it in to 0.5
		// alpha. Its collider stays off until act_alloc(true) is called.
		TweenAlpha tw_alpha = TweenAlpha.Begin(obj_enter_button_alloc, 0f, 0f);
		tw_alpha.ignoreTimeScale = false;
		col_enter_button_alloc.enabled = false;
		TaskManager.WaitAfterExec(
			WindowDefine.COMMON_DIALOG_SPPED,
			() => {
				tw_alpha = TweenAlpha.Begin(obj_enter_button_alloc, WindowDefine.DIALOG_CLOSE_BUTTON, 0.5f);
			});

		// The active tab is tinted and its collider disabled so it cannot be tapped again; the
		// other tab stays tappable.
		sp_button_nickname.color= Color.white;
		col_button_nickname.enabled			= true;
		sp_button_alloc.color	= ColorTable.SortFrameEnable;
		col_button_alloc.enabled			= false;
		
		scroll_view.ResetPosition();

		// The badge shows when more nicknames are achieved than the count last recorded when the
		// nickname tab was opened.
		obj_notify.SetActive(SaveDataManager.NicknameCnt < GetCurrentNicknameCnt());
	}

	// ニックネームボタンタッチ
	public void OnClickNickname()
	{
		sp_button_nickname.color	= ColorTable.SortFrameEnable;
		col_button_nickname.enabled = false;
		sp_button_alloc.color		= Color.white;
		col_button_alloc.enabled	= true;
		
		obj_enter_button_nickname.SetActive(true);
		TweenAlpha tw_alpha = TweenAlpha.Begin(obj_enter_button_nickname, 0f, 0f);
		tw_alpha.ignoreTimeScale = false;
		TaskManager.WaitAfterExec(
			WindowDefine.COMMON_DIALOG_SPPED,
			() => {
				tw_alpha = TweenAlpha.Begin(obj_enter_button_nickname, WindowDefine.DIALOG_CLOSE_BUTTON, 0.5f);
			});

		obj_alloc.SetActive(false);
		obj_nickname.SetActive(true);

		// The panel starts at zero scale and pops to full size over 0.2 s with an overshoot ease.
		obj_nickname.transform.SetLocalScaleToZero();
		iTween.ScaleTo(obj_nickname, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));

		scroll_view.ResetPosition();
		col_enter_button_nickname.enabled = false;

		// Records the achieved count and saves, so the badge stays hidden until another nickname
		// is achieved.
		SaveDataManager.NicknameCnt = GetCurrentNicknameCnt();
		Singleton<SaveDataManager>.Instance.Save();

		obj_notify.SetActive(false);
	}

	public int GetCurrentNicknameCnt()
	{
		int cnt = 0;
		// ニックネーム処理 ==========================
		ExcelData_Nickname			nickname		= DatabaseManager.NickName;
		ExcelData_Nickname.NicknameData	data		= null;

		// Iterates by index but checks achievement by each record's id, then counts the achieved
		// ones.
		for (int i = 0; i < nickname.GetDataCnt(CsvTableData.DataSet.Master); ++i) {
			data = nickname.GetDataAtIdx(i);

			if (AchievementManager.IsNicknameAchieve(data.id) == true) {
				cnt++;
			}
		}
		return cnt;
	}
	// ニックネームの表示ボタン
	public void OnClickEnterNickname()
	{
		// 達成している場合
		if (AchievementManager.IsNicknameAchieve(current_id) == true) {
			// The saved nickname changes only when the selection is achieved; unachieved picks are
			// ignored.
			SaveDataManager.NicknameId = current_id;
			window_parameter.RefreshData(null);
		}
	}

	// 割り振りボタンタッチ
	public void OnClickAlloc()
	{
		sp_button_nickname.color	= Color.white;
		col_button_nickname.enabled = true;
		sp_button_alloc.color		= ColorTable.SortFrameEnable;
		col_button_alloc.enabled	= false;

		// Same delayed fade-in as in Open. The enter button is not reactivated here, because it
		// was only hidden, not deactivated, when the tab switched.
		TweenAlpha tw_alpha = TweenAlpha.Begin(obj_enter_button_alloc, 0f, 0f);
		tw_alpha.ignoreTimeScale = false;
		col_enter_button_alloc.enabled = false;
		TaskManager.WaitAfterExec(
			WindowDefine.COMMON_DIALOG_SPPED,
			() => {
				tw_alpha = TweenAlpha.Begin(obj_enter_button_alloc, WindowDefine.DIALOG_CLOSE_BUTTON, 0.5f);
			});

		obj_nickname.SetActive(false);
		obj_alloc.SetActive(true);
		layout_alloc.Set();

		obj_alloc.transform.SetLocalScaleToZero();
		iTween.ScaleTo(obj_alloc, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
	}
	public void OnClickEnterAlloc()
	{
		// Confirms the allocation, then dims the button to block a second confirm.
		layout_alloc.Enter();
		Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Status);
		col_enter_button_alloc.enabled = false;
		iTween.Stop(obj_enter_button_alloc);
		widget_enter_button_alloc.alpha = 0.5f;

		// 確定アニメとして、上がるSE
		TaskManager.WaitAfterExec(0.5f, () => { Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Arrow); });
		// 確定アニメとして、ポイント取得SE
		ScreenManager.TouchBlock(true);
		// Touch is blocked from now until 2.5 s, when the final sound plays and the view
		// refreshes. The arrow sound plays at 0.5 s in between.
		TaskManager.WaitAfterExec(2.5f
				, () => {
					Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Spup);
					ScreenManager.TouchBlock(false);
					window_parameter.RefreshData(null);
				});
	}

	public void OnClickClose()
	{
		// Both enter buttons are deactivated so that the next Open or tab switch starts them
		// hidden.
		obj_enter_button_alloc.SetActive(false);
		obj_enter_button_nickname.SetActive(false);
		act_close();
	}

	// バック入力
	public override bool DoBack()
	{
		OnClickClose();
		return true;
	}
}
