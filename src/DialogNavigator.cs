/*
 * Shows a guide character that slides in, speaks a page of text and steps to the following page on
 * each tap until the last one, then slides out and calls act_close. Open picks the layout and
 * first page from the scene type. SetCurrentData lays out one page: either a team-coloured head
 * texture or the navigator sprite with an expression, plus an optional mask and arrow. It also
 * runs any extra action tied to the page and types the text through the TextWriter coroutine.
 * OnClickClose advances or closes, and the is_wait flag, set and cleared by timed callbacks,
 * blocks taps while animations play.
 */
using CommonLib;
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class DialogNavigator : DialogBase
{
	public GameObject obj_dummy;
	public UIWidget obj_navigator;
	public GameObject obj_message_window;
	public UILabel label_message;
	public UISprite sp_face_fix;
	public UISprite sp_face_fix_pattern;
	public UISprite[] array_sp_smile;
	public SimpleAnim anim_face_smile;
	public SimpleAnim anim_mouth_smile;
	public UISprite sp_fade;
	public UITexture tex_head;
	public GameObject root_head;
	public GameObject root_navi;
	public UITexture tex_mask;
	public GameObject obj_arrow;

	/// <summary>
	/// Local x of the character when shown (in_x) and when parked to the side (out_x); the
	/// character slides between them.
	/// </summary>
	private readonly float in_x = 353.0f;
	private readonly float out_x = 500.0f;

	private readonly Vector3 pos_face_fix_normal = new Vector3(-20.0f, 104.0f, 0.0f);
	private readonly Vector3 pos_face_fix_pattern = new Vector3(-25.0f, 95.0f, 0.0f);
	private readonly Vector2 size_face_fix_normal = new Vector3(204.0f, 182.0f);
	private readonly Vector2 size_face_fix_pattern = new Vector3(184.0f, 150.0f);

	private readonly Vector3 pos_quest_root = new Vector3(0.0f, 347.0f, 0.0f);
	private readonly Vector3 pos_home_root = new Vector3(0.0f, 0.0f, 0.0f);
	private readonly Vector3 pos_navi_message_window = new Vector3(-186.0f, 71.0f, 0.0f);

	/// <summary>
	/// These three tables are indexed by team code 0 to 5, in the same order as the head texture
	/// names in SetCurrentData. They hold the UV crop, the head position and the message window
	/// position.
	/// </summary>
	private readonly Rect[] ARRAY_UV = new Rect[]
	{
		new Rect(0.0f, 0.4f, 1.0f, 1.0f),
		new Rect(0.0f, 0.37f, 1.0f, 1.0f),
		new Rect(0.0f, 0.38f, 1.0f, 1.0f),
		new Rect(0.0f, 0.41f, 1.0f, 1.0f),
		new Rect(0.0f, 0.385f, 1.0f, 1.0f),
		new Rect(0.0f, 0.46f, 1.0f, 1.0f),
	};

	private readonly Vector3[] ARRAY_POS_MESSAGE_WINDOW = new Vector3[]
	{
		new Vector3(-196.0f, -199.0f, 0.0f),
		new Vector3(-196.0f, -199.0f, 0.0f),
		new Vector3(-196.0f, -199.0f, 0.0f),
		new Vector3(204.0f, -199.0f, 0.0f),
		new Vector3(204.0f, -199.0f, 0.0f),
		new Vector3(204.0f, -199.0f, 0.0f),
	};

	private readonly Vector3[] ARRAY_POS_HEAD = new Vector3[]
	{
		new Vector3(-184.0f, -34.0f, 0.0f),
		new Vector3(-6.0f, -34.0f, 0.0f),
		new Vector3(97.0f, -34.0f, 0.0f),
		new Vector3(-401.0f, -34.0f, 0.0f),
		new Vector3(-839.0f, -34.0f, 0.0f),
		new Vector3(-447.0f, -34.0f, 0.0f),
	};

	/// <summary>
	/// Page being shown; OnClickClose reads its scene and id to look up the next page.
	/// </summary>
	private ExcelData_Navigator.NavigatorData current_data;
	private ExcelData_Navigator.FaceType prev_face;
	/// <summary>
	/// True while a transition runs; OnClickClose returns at once while it is set.
	/// </summary>
	private bool is_wait;
	/// <summary>
	/// Set only for the Init scene, where the dialog shows a smiling page and closes itself after
	/// 0.1 s.
	/// </summary>
	private bool is_init;
	private string current_text;

	public void Open(ExcelData_Navigator.SceneType _scene)
	{
		// Tutorial scenes start from the page looked up with index -1, the same lookup
		// OnClickClose uses with the current id. The battle-side tutorials sit higher at
		// pos_quest_root, with the dummy stretched to twice its height.
		switch (_scene)
		{
			default:
				this.transform.SetLocalPosition(pos_home_root);
				this.obj_dummy.transform.SetLocalScaleY(1.0f);
				this.current_data = DatabaseManager.Navigator.GetNavigatorDataAtScene(_scene);
				break;
			case ExcelData_Navigator.SceneType.TutorialHome:
			case ExcelData_Navigator.SceneType.TutorialQuest:
			case ExcelData_Navigator.SceneType.TutorialItem:
			case ExcelData_Navigator.SceneType.TutorialShop:
			case ExcelData_Navigator.SceneType.TutorialGacha:
			case ExcelData_Navigator.SceneType.TutorialEtc:
			case ExcelData_Navigator.SceneType.TutorialColosseum:
			case ExcelData_Navigator.SceneType.TutorialBar:
			case ExcelData_Navigator.SceneType.TutorialLegionBranch:
				this.transform.SetLocalPosition(pos_home_root);
				this.obj_dummy.transform.SetLocalScaleY(1.0f);
				this.current_data = DatabaseManager.Navigator.GetNavigatorDataAtSceneIdx(_scene, -1);
				break;
			case ExcelData_Navigator.SceneType.TutorialIntro:
			case ExcelData_Navigator.SceneType.TutorialBattle:
			case ExcelData_Navigator.SceneType.TutorialDeathblow:
				this.transform.SetLocalPosition(pos_quest_root);
				this.obj_dummy.transform.SetLocalScaleY(2.0f);
				this.current_data = DatabaseManager.Navigator.GetNavigatorDataAtSceneIdx(_scene, -1);
				break;
		}
		// Cleared before the Init check so a flag left by an earlier Init open does not carry
		// over.
		this.is_init = false;
		// Init runs the default branch first, then swaps in the Smile page and queues its own
		// close. is_init makes SetCurrentData unlock input at once, so is_wait does not swallow
		// that queued close.
		if (_scene == ExcelData_Navigator.SceneType.Init)
		{
			this.current_data = DatabaseManager.Navigator.GetNavigatorDataAtFace(ExcelData_Navigator.FaceType.Smile);
			TaskManager.WaitAfterExec(0.1f, delegate()
			{
				this.OnClickClose();
			});
			this.is_init = true;
		}
		this.prev_face = this.current_data.face;
		this.SetCurrentData(true);
	}

	private void SetCurrentData(bool is_sprite_move = true)
	{
		// Locks input. It is cleared below, either at once (Init) or after one
		// COMMON_DIALOG_SPPED.
		this.is_wait = true;
		TweenAlpha tween_fade = TweenAlpha.Begin(this.sp_fade.gameObject, WindowDefine.COMMON_DIALOG_SPPED, 0.5f);
		tween_fade.ignoreTimeScale = false;
		// The first page slides in from out_x to in_x over 80% of the dialog speed. Later pages,
		// passed false from OnClickClose, stay in place.
		if (is_sprite_move)
		{
			this.obj_navigator.transform.SetLocalPositionX(this.out_x);
			TweenPosition tween_position = TweenPosition.Begin(this.obj_navigator.gameObject, WindowDefine.COMMON_DIALOG_SPPED * 0.8f, new Vector3(this.in_x, this.obj_navigator.transform.localPosition.y, 0.0f));
			tween_position.ignoreTimeScale = false;
			tween_position.method = UITweener.Method.EaseInOut;
		}
		// The first page resets alpha to 0 and fades in. Later pages set it back to 1, so the
		// tween to 1 changes nothing and the character stays visible between pages.
		this.obj_navigator.alpha = 0.0f;
		float duration = WindowDefine.COMMON_DIALOG_SPPED;
		if (!is_sprite_move)
		{
			this.obj_navigator.alpha = 1.0f;
		}
		TweenAlpha tween_alpha = TweenAlpha.Begin(this.obj_navigator.gameObject, duration, 1.0f);
		tween_alpha.ignoreTimeScale = false;
		// The message window pops up from zero scale after half the dialog speed, with an
		// overshooting ease.
		this.obj_message_window.transform.SetLocalScaleToZero();
		TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED * 0.5f, delegate()
		{
			iTween.ScaleTo(this.obj_message_window, iTween.Hash("x", 1f, "y", 1f, "time", WindowDefine.COMMON_DIALOG_SPPED, "easetype", iTween.EaseType.easeOutBack));
		});
		if (this.is_init)
		{
			this.is_wait = false;
		}
		else
		{
			TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, delegate()
			{
				this.is_wait = false;
			});
		}
		this.label_message.text = this.current_data.text.Replace("<player>", PlayerManager.Name);
		this.root_head.SetActive(this.current_data.char_type == ExcelData_Navigator.CharType.Head);
		this.root_navi.SetActive(this.current_data.char_type == ExcelData_Navigator.CharType.Navi);
		switch (this.current_data.char_type)
		{
			case ExcelData_Navigator.CharType.Head:
				// Releases the previous head texture and unloads unused assets before loading the
				// one for the current team.
				if (this.tex_head.mainTexture != null)
				{
					this.tex_head.mainTexture = null;
					Resources.UnloadUnusedAssets();
				}
				{
					string text = "Image/Enemy/";
					int teamCode = PlayerManager.TeamCode;
					switch (teamCode)
					{
					case 0:
						text += "Head_red";
						break;
					case 1:
						text += "Head_blue";
						break;
					case 2:
						text += "Head_green";
						break;
					case 3:
						text += "Head_purple";
						break;
					case 4:
						text += "Head_yellow";
						break;
					case 5:
						text += "Head_black";
						break;
					}
					this.tex_head.mainTexture = (Resources.Load(text) as Texture2D);
					// The team code also picks the crop and positions from the six-entry tables,
					// so the message window sits at x -196 for codes 0–2 and at 204 for 3–5.
					this.tex_head.uvRect = this.ARRAY_UV[teamCode];
					this.root_head.transform.SetLocalPosition(this.ARRAY_POS_HEAD[teamCode]);
					this.obj_message_window.transform.SetLocalPosition(this.ARRAY_POS_MESSAGE_WINDOW[teamCode]);
				}
				break;
			case ExcelData_Navigator.CharType.Navi:
				this.sp_face_fix_pattern.enabled = false;
				switch (this.current_data.face)
				{
				// Smile is the only animated face: the fixed sprite is hidden and the smile parts
				// shown. The face animation restarts only when the expression changed, while the
				// mouth restarts on every page.
				case ExcelData_Navigator.FaceType.Smile:
					this.sp_face_fix.enabled = false;
					foreach (UISprite sp_smile in this.array_sp_smile)
					{
						sp_smile.enabled = true;
					}
					if (this.prev_face != this.current_data.face)
					{
						this.anim_face_smile.Reset();
					}
					// On the Init page both fixed sprites are enabled as well.
					if (this.is_init)
					{
						this.sp_face_fix.enabled = true;
						this.sp_face_fix_pattern.enabled = true;
					}
					this.anim_mouth_smile.Reset();
					break;
				case ExcelData_Navigator.FaceType.Joy:
				{
					// Picks variant 1–3. Variant 1 uses sp_face_fix; 2 and 3 use
					// sp_face_fix_pattern, which was disabled at the start of this branch.
					int joy_no = UnityEngine.Random.Range(1, 4);
					if (joy_no == 1)
					{
						this.sp_face_fix.enabled = true;
						this.sp_face_fix.spriteName = "navigator_joy" + joy_no;
					}
					else
					{
						this.sp_face_fix_pattern.enabled = true;
						this.sp_face_fix_pattern.spriteName = "navigator_joy" + joy_no;
					}
					for (int i = 0; i < this.array_sp_smile.Length; i++)
					{
						this.array_sp_smile[i].enabled = false;
					}
					break;
				}
				// Shy, Sorrow and Anger each show one fixed sprite and hide the smile parts.
				case ExcelData_Navigator.FaceType.Shy:
					this.sp_face_fix.enabled = true;
					this.sp_face_fix.spriteName = "navigator_shy";
					foreach (UISprite sp_smile in this.array_sp_smile)
					{
						sp_smile.enabled = false;
					}
					break;
				case ExcelData_Navigator.FaceType.Sorrow:
					this.sp_face_fix.enabled = true;
					this.sp_face_fix.spriteName = "navigator_sorrow";
					foreach (UISprite sp_smile in this.array_sp_smile)
					{
						sp_smile.enabled = false;
					}
					break;
				case ExcelData_Navigator.FaceType.Anger:
					this.sp_face_fix.enabled = true;
					this.sp_face_fix.spriteName = "navigator_anger";
					foreach (UISprite sp_smile in this.array_sp_smile)
					{
						sp_smile.enabled = false;
					}
					break;
				}
				// Navi pages always use this message window position, whatever the expression.
				this.obj_message_window.transform.SetLocalPosition(this.pos_navi_message_window);
				break;
		}
		this.prev_face = this.current_data.face;
		// Mask and arrow are hidden first, so a page without them does not keep the previous
		// page's.
		this.tex_mask.enabled = false;
		this.obj_arrow.SetActive(false);
		if (this.current_data.is_mask)
		{
			this.tex_mask.enabled = true;
			// The mask sits at z -1 and the arrow at z -2; a flipped arrow is turned 180 degrees.
			this.tex_mask.transform.SetLocalPosition(new Vector3(this.current_data.pos_mask_x, this.current_data.pos_mask_y, -1.0f));
			this.tex_mask.transform.SetLocalScale(new Vector3(this.current_data.size_mask_x, this.current_data.size_mask_y, 0));
		}
		if (this.current_data.is_arrow)
		{
			this.obj_arrow.SetActive(true);
			this.obj_arrow.transform.SetLocalPosition(new Vector3(this.current_data.pos_arrow_x, this.current_data.pos_arrow_y, -2.0f));
			this.obj_arrow.transform.SetLocalRotationZ((!this.current_data.is_arrow_flip) ? 0.0f : 180.0f);
		}
		// These actions run every time the page is shown, including when a later Open reaches it
		// again.
		switch (this.current_data.ex_calc)
		{
			case ExcelData_Navigator.ExCalc.SpGaugeMax:
				Singleton<PlayerManager>.Instance.AddWeaponSpMax();
				Singleton<Window_WeaponSet>.Instance.RefreshData();
				break;
			case ExcelData_Navigator.ExCalc.DeathblowButton:
				Singleton<UiMainGame>.Instance.OnClickSkill();
				break;
		}
		this.current_text = this.current_data.text.Replace("<player>", PlayerManager.Name);
		// label_message was already filled above. TextWriter clears it and retypes the text; the
		// previous page's writer is stopped first so it cannot type over the new page.
		base.StopAllCoroutines();
		base.StartCoroutine(this.TextWriter(this.current_text));
	}

	public void OnClickClose()
	{
		if (this.is_wait)
		{
			return;
		}
		if (!this.current_data.is_end)
		{
			// Looks up the page after the current id. Null means the scene has no more pages, and
			// the code falls through to closing.
			ExcelData_Navigator.NavigatorData next_data = DatabaseManager.Navigator.GetNavigatorDataAtSceneIdx(this.current_data.scene, this.current_data.id);
			iTween.ScaleTo(this.obj_message_window, iTween.Hash("x", 0f, "y", 0f, "time", WindowDefine.COMMON_DIALOG_SPPED, "easetype", iTween.EaseType.easeInBack));
			if (next_data != null)
			{
				this.current_data = next_data;
				// Input stays locked for two dialog speeds: one while the window shrinks, one
				// while SetCurrentData brings in the next page without sliding.
				this.is_wait = true;
				TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, delegate()
				{
					this.SetCurrentData(false);
				});
				TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED * 2f, delegate()
				{
					this.is_wait = false;
				});
				return;
			}
		}
		// Input stays locked until the next Open, so a second close during the close animation is
		// ignored.
		this.is_wait = true;
		TweenAlpha tween_fade = TweenAlpha.Begin(this.sp_fade.gameObject, WindowDefine.COMMON_DIALOG_SPPED, 0.0f);
		tween_fade.ignoreTimeScale = false;
		TweenPosition tween_position = TweenPosition.Begin(this.obj_navigator.gameObject, WindowDefine.COMMON_DIALOG_SPPED, new Vector3(this.out_x, this.obj_navigator.transform.localPosition.y, 0.0f));
		tween_position.ignoreTimeScale = false;
		TweenAlpha tween_alpha = TweenAlpha.Begin(this.obj_navigator.gameObject, WindowDefine.COMMON_DIALOG_SPPED, 0.0f);
		tween_alpha.ignoreTimeScale = false;
		iTween.ScaleTo(this.obj_message_window, iTween.Hash("x", 0f, "y", 0f, "time", WindowDefine.COMMON_DIALOG_SPPED, "easetype", iTween.EaseType.easeInBack));
		// Deactivation and act_close wait out the slide, fade and shrink, which each last one
		// dialog speed.
		TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, delegate()
		{
			this.gameObject.SetActive(false);
			this.act_close();
		});
		this.prev_face = ExcelData_Navigator.FaceType.None;
	}

	public override void DoUpdate()
	{
		// Only Navi pages with the Smile face have per-frame animation to advance.
		if (this.current_data.char_type == ExcelData_Navigator.CharType.Navi)
		{
			switch (this.current_data.face)
			{
				case ExcelData_Navigator.FaceType.Smile:
					this.anim_face_smile.DoUpdate();
					this.anim_mouth_smile.DoUpdate();
					break;
			}
		}
	}

	public override void DoInit()
	{
		this.anim_face_smile.DoInit();
		this.anim_mouth_smile.DoInit();
	}

	/// <summary>
	/// After a short delay, types text onto label_message one character per frame. Closing tags
	/// "[-]" and colour tags (six upper-case hex digits in square brackets) are appended whole, so
	/// partial markup never shows. A "[" that starts neither tag is typed like any other character.
	/// For "[FF0000]Hi[-]", the first frame appends the colour tag together with "H", and the
	/// second frame adds "i".
	/// </summary>
	private IEnumerator TextWriter(string text)
	{
		int len = 0;
		StringBuilder sb = new StringBuilder();
		this.label_message.text = string.Empty;
		Regex r = new Regex("^\\[[0-9A-F]{6}\\]$");
		yield return new WaitForSeconds(WindowDefine.COMMON_DIALOG_SPPED * 0.25f);
		while (len < text.Length)
		{
			string txt = text.Substring(len, 1);
			if (txt == "[")
			{
				// A tag ending exactly at the end of the text is still appended whole.
				if (len + 3 <= text.Length)
				{
					txt = text.Substring(len, 3);
					if (txt == "[-]")
					{
						sb.Append(txt);
						len += 3;
					}
					else if (len + 8 <= text.Length)
					{
						txt = text.Substring(len, 8);
						if (r.IsMatch(txt))
						{
							sb.Append(txt);
							len += 8;
						}
					}
				}
				if (len >= text.Length)
				{
					break;
				}
			}
			sb.Append(text.Substring(len, 1));
			this.label_message.text = sb.ToString();
			len++;
			yield return null;
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// The back key acts as a tap on the dialog and returns true.
	/// </summary>
	public override bool DoBack()
	{
		this.OnClickClose();
		return true;
	}
}
