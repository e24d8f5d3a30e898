/*
 * Shows a result dialog with the experience and gold earned and a paged grid of collected items.
 * Open scales the dialog in, clears old item cells, and builds new ones from
 * MainGameManager.ListCurrentItem, eight per root object. It also sets the retire button for
 * tutorial or normal dungeons. is_open becomes true only after the scale-in time has passed, so
 * IsOpen gates button handling until then. OnCenter reads the centred root and the root_cnt that
 * Open stored to show or hide the page arrows. OnClick_Close clears is_open, fades and shrinks the
 * dialog, then deactivates it after the same duration.
 */
using UnityEngine;

/// <summary>
/// チーム編成用アイテム一覧レイアウト.
/// </summary>
public class Layout_Menu : MonoBehaviour
{
	/// <summary>ウィンドウ全体.</summary>
	public GameObject root_dialog;
	/// <summary>ダイアログ閉じるボタン用アルファ調整.</summary>
	public UIWidget widget_button_close;
	/// <summary>取得経験値表示.</summary>
	public UILabel label_exp;
	/// <summary>取得金貨.</summary>
	public UILabel label_gold;
	/// <summary>アイテム表示を行う複数のルート.</summary>
	public GameObject[] array_obj_root;
	/// <summary>スクロールビュー.</summary>
	public UIScrollView scroll_view;
	/// <summary>中心をもとめる.</summary>
	public UICenterOnChild onCenter;
	/// <summary>パネル全体のアルファ管理用.</summary>
	public UIWidget widget_retire_button;
	/// <summary>リタイヤ用コライダー.</summary>
	public BoxCollider col_retire_button;
	/// <summary>フェード処理用.</summary>
	public UISprite sp_fade;
	/// <summary>アイテム矢印機能用.</summary>
	public UISprite sp_arrow_right;
	/// <summary>アイテム矢印機能用.</summary>
	public UISprite sp_arrow_left;
	//============================================================
	/// <summary>ドロップ座標基準.</summary>
	private Vector3 POS_GET_ITEM_UNIT_START = new Vector3(-289f,  111f, 0);
	/// <summary>ドロップサイズ.</summary>
	private float	 	SIZE_ITEM_UNIT = 194;
	/// <summary>ドロップ行数.</summary>
	private int	 	ROW_CNT = 8;
	/// <summary>ルートの数.</summary>
	private int					root_cnt;
	/// <summary>リザルトオープン.</summary>
	private bool		 	is_open;

	/// <summary>
	/// プロシージャチェック.
	/// falseならボタンを押しても何も行わない.
	/// </summary>
	public bool IsOpen
	{
		get{return is_open;}
	}

	/// <summary>
	/// ウィンドウオープン.
	/// </summary>
	public void Open()
	{
		sp_fade.alpha = WindowDefine.COMMON_OPEN_FADE_ALPHA;
		root_dialog.transform.SetLocalScaleToZero();
		iTween.ScaleTo(root_dialog, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"time", WindowDefine.COMMON_DIALOG_SPPED,
			"easetype",iTween.EaseType.easeOutBack));


		//インタラクション停止する場合はtrue
		TweenAlpha tw_alpha = TweenAlpha.Begin(widget_button_close.gameObject, 0, 0);
		// A zero-duration tween sets the close button fully transparent at once, so it stays
		// hidden while the dialog scales in.
		tw_alpha.ignoreTimeScale = false;

		//ダイアログのIN演出と共にダイアログ閉じるボタンフェードイン
		TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, () =>
		{
			// is_open is set inside this delayed callback, so IsOpen reports false for the whole
			// scale-in time.
			tw_alpha = TweenAlpha.Begin(widget_button_close.gameObject, WindowDefine.DIALOG_CLOSE_BUTTON, 1);
			tw_alpha.ignoreTimeScale = true;
			is_open = true;
		});

		//経験値進捗処理.
		label_exp.text = MainGameManager.CurrentExp.ToString();
		//チテム進捗処理.
		label_gold.text = MainGameManager.CurrentGold.ToString();

		//リストの初期化.
		onCenter.onCenter = OnCenter;

		for(int i = 0; i < array_obj_root.Length; i++)
		{
			//取得アイテムデータが入っているもののみをリセットする.
			foreach (Transform child in array_obj_root[i].transform) {
				if(string.Compare(child.name ,"get_item") == 0)
				{
					// Only children named get_item are removed, which is the name each created
					// cell receives below; Destroy takes effect after the current frame, so
					// iterating the children is not disturbed.
					Destroy (child.gameObject);
				}
			}
			array_obj_root[i].SetActive(false);
		}

		//アイテムリスト作成.
		//アイテムのリストは行数.
		root_cnt = MainGameManager.ListCurrentItem.Count / ROW_CNT + ((MainGameManager.ListCurrentItem.Count % ROW_CNT) > 0 ? 1 : 0);

		//矢印管理消しておく.
		sp_arrow_right.enabled = false;
		sp_arrow_left.enabled = false;

		// root_cnt is the item count divided by ROW_CNT, rounded up: 17 items give 2 + 1 = 3
		// roots, 16 give 2, an empty list gives 0 and no cells. array_obj_root must hold at least
		// root_cnt entries.
		for(int i = 0; i < root_cnt; i++)
		{
			//リストの初期化.
			array_obj_root[i].SetActive(true);

			//アイテムの生成.
			for(int n = 0; n < ROW_CNT; n++)
			{
				int item_idx = i * ROW_CNT + n;
				// Cells past the last item are skipped, so the final root may be partly filled.
				if(item_idx >= MainGameManager.ListCurrentItem.Count) continue;

				//レイアウトの生成.
				GameObject obj = PrefabManager.CreateInstance(array_obj_root[i], PrefabManager.LIST_TEMP_ROW);
				// Each root is a 4-column by 2-row grid: for n = 5, x = -289 + 194 × 1 = -95 and y
				// = 111 - 194 × 1 = -83.
				obj.transform.SetLocalPosition( POS_GET_ITEM_UNIT_START.x + (SIZE_ITEM_UNIT * (n%4)) , POS_GET_ITEM_UNIT_START.y - (SIZE_ITEM_UNIT * (n/4)) , POS_GET_ITEM_UNIT_START.z);
				Inventory_Temp_Row temp_row = obj.GetComponent<Inventory_Temp_Row>();
				temp_row.SetData(DatabaseManager.Item.GetItemDataAtId(MainGameManager.ListCurrentItem[item_idx]));
				//レイアウト名変更.
				obj.name = "get_item";
			}
		}
		scroll_view.ResetPosition();

		// In the tutorial dungeon the retire button is dimmed to half alpha and its collider is
		// disabled, so it cannot be pressed.
		if(	MainGameManager.IsTutorialDungeon == false ) {
			widget_retire_button.alpha = 1.0f;
			col_retire_button.enabled = true;
		}else {
			widget_retire_button.alpha = 0.5f;
			col_retire_button.enabled = false ;
		}

		//スクロールしなくていいのでリターン.
		if(root_cnt <= 1) return;
		//初期値は矢印表示.
		sp_arrow_right.enabled = true;
	}

	/// <summary>
	/// クローズ用.
	/// </summary>
	public void OnClick_Close()
	{
		// is_open is cleared first, so IsOpen checks stop at once while the close animation runs.
		is_open = false;

		//ダイアログ閉じるボタンを消しておく
		widget_button_close.alpha = 0;
		//フェードアウト
		TweenAlpha tw_alpha = TweenAlpha.Begin(sp_fade.gameObject, WindowDefine.DIALOG_CLOSE_BUTTON, 0);
		tw_alpha.ignoreTimeScale = false;
		iTween.ScaleTo(root_dialog, iTween.Hash(
			"x", 0f,
			"y", 0f,
			"time", WindowDefine.COMMON_DIALOG_SPPED,
			"easetype", iTween.EaseType.easeInBack
			));
		TaskManager.WaitAfterExec(WindowDefine.COMMON_DIALOG_SPPED, () =>
		{
			// The object is deactivated only after the scale-out has had COMMON_DIALOG_SPPED
			// seconds to finish.
			gameObject.SetActive(false);
		});
	}

	public void OnClickDebugSkill()
	{
		// Fills weapon SP through PlayerManager, refreshes the weapon window to match, then closes
		// this dialog.
		PlayerManager.Instance.AddWeaponSpMax();
		Window_WeaponSet.Instance.RefreshData();
		OnClick_Close();
	}

	/// <summary>
	/// 中心にオブジェクトが来たイベント.本体オブジェクトが返ってくる.
	/// </summary>
	public void OnCenter(GameObject go)
	{
		if(go == null) return;
		// The centred object's name is parsed as a root index, so the centred objects must carry
		// numeric names.
		int idx = int.Parse(go.name);

		//演出処理.
		sp_arrow_right.enabled = idx >= (root_cnt - 1) ? false : true;
		// For root_cnt 3: at index 0 only the right arrow shows, at 1 both show, and at 2 only the
		// left arrow shows.
		sp_arrow_left.enabled = idx <= 0 ? false : true;
	}
}
