/*
 * Runs the home-screen gacha: it shows the draw menu, takes payment in FP or Orb, draws the items,
 * and then plays the 3D reveal prefab and walks through each drawn item on tap. A button handler
 * checks item slots and balance and asks for confirmation. Orb draws first wait for the server to
 * accept the new balance. Then a lottery method fills list_guid and array_item_grade, and
 * GachaProduct loads the prefab and hands it the grades. From there OnClick, SphereBreakAnim and
 * the public GachaState setter move the state machine until OnClickItemListClose destroys the
 * prefab and calls Open again to reset the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CommonLib;


public class Layout_Gacha : CommonLib.Singleton<Layout_Gacha>
{
	private const int GACHA_FP_UNIT = 100; 									//1回のガチャで消費するFPの値
	private const int GACHA_CURRENCY_UNIT = 300; 							//1回のガチャで消費する贄の値
	private const int GACHA_MULTI_MAX = 10; 								//複数ガチャの最大可能回数

    //演出基準位置
    private const float pos_single_only_y = 0f;
    private const float pos_single_y = 49f;
	private const float pos_multi_y = -49f;

	public enum Root
	{
        FRIEND = 0,             //FP画面
        CURRENCY,               //贄画面
        ITEM_LIST               //アイテム一覧
	}

	public enum State
	{			
		NONE = 0,				//未タップ
		WAIT_SPHERE,    		//球タップ待ち
		WAIT_BREAK,				//球タップ中
		WAIT_TAP                //アイテム表示中タップ待ち
	}

	public enum Type
	{
		FRIEND_SINGLE = 0,
		FRIEND_MULTI,
		CURRENCY_SINGLE,
		CURRENCY_MULTI
	}

    public GameObject[] array_obj_root;
    public GameObject[] array_obj_button;
    public UILabel[] array_label_button;
    public GameObject[] array_obj_hide;
    public GameObject root_fp;
    public UILabel label_fp;
    public ItemUnit[] array_item;
    public GameObject root_menu;
    public BoxCollider col_gacha;
    public UITexture tex_equip;
    public UILabel label_equip;
    public UISprite sp_rarity;
    public UILabel label_multi_fp; 				//複数回ガチャを引くためのボタンのラベル
    public UILabel label_multi_orb;				//投擲数節約ガチャを引くためのボタンのラベル
    public UIWidget widget_mulit_fp;            //節約ガチャのwidget
    public BoxCollider col_multi_fp;            //節約ガチャのcol
    public UIWidget widget_multi_orb;           //投擲数節約ガチャのwidget
    public BoxCollider col_multi_orb;           //投擲数節約ガチャのcol
    public UISprite sp_equip_back;
    public UISprite sp_rarity_back;
    public UISprite sp_fade;
    public GameObject obj_caption_title;

    /// <summary>
    /// Number of draws in the current session, from 1 to whatever the multi count came to; OnClick
    /// compares cnt_break against it to decide when the reveal sequence is over.
    /// </summary>
    private int cnt_lottery;
    /// <summary>
    /// Index into list_guid of the item being revealed; incremented once per item, either at the
    /// end of SphereBreakAnim or in the WAIT_BREAK skip branch, never both, because the skip stops
    /// the coroutine first.
    /// </summary>
    private int cnt_break;
    /// <summary>
    /// GUIDs returned by ItemManager.Add, in draw order; reveal code reads list_guid[cnt_break], so
    /// it must hold at least cnt_lottery entries before the first reveal. Created in DoInit and
    /// cleared in Open.
    /// </summary>
    private List<string> list_guid;
    private GachaManager gacha_manager;
    private GameObject obj_gacha_prefab;
    /// <summary>
    /// Set when the finger is released after is_gacha_start is on; only then does a click in state
    /// NONE call gacha_manager.Skip.
    /// </summary>
    private bool is_orb_throw;
    private bool is_gacha_start;
    private bool isClick;
    /// <summary>
    /// Kept so the WAIT_BREAK branch of OnClick can stop exactly the running SphereBreakAnim
    /// instance.
    /// </summary>
    private IEnumerator gachaBreakCoroutine;
    /// <summary>
    /// Rarity value of each draw, filled by a lottery method and passed to gacha_manager.gachaSet
    /// together with cnt_lottery.
    /// </summary>
    private int[] array_item_grade;
    private State state;

    [SerializeField]
    private MotionTweenManager motionTweenManager;

    //---------------------------------------------------
    public State GachaState
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }

    /// <summary>
    /// Resets the menu to its pre-draw state; also called at the end of every session from
    /// OnClickItemListClose, so each field cleared here must be one that a session changes.
    /// list_guid must already exist (DoInit), or Clear would fail.
    /// </summary>
    public void Open()
    {
        //ロジックステップで毎回落下モーションを流したいのでここに記載
        motionTweenManager.StartMotion();

        SetCurrentRoot(Root.FRIEND);
        cnt_lottery = 0;
        list_guid.Clear();
        is_orb_throw = false;
        is_gacha_start = false;

        sp_fade.enabled = false;
        tex_equip.enabled = false;
        label_equip.enabled = false;
        sp_rarity.enabled = false;
        sp_equip_back.enabled = false;
        sp_rarity_back.enabled = false;
        state = State.NONE;

        label_fp.text = SaveDataManager.Fp.ToString();

        Scene_Home.Instance.SetBackButton(true, () => {
            Scene_Home.Instance.OnClickHome();
        });

        // Multi buttons are greyed and their colliders turned off when fewer than two units are
        // affordable; e.g. Fp 150 is below 200, so the FP multi button is inactive.
        if (SaveDataManager.Fp < GACHA_FP_UNIT * 2)
        {
            widget_mulit_fp.alpha = 0.5f;
            col_multi_fp.enabled = false;
            label_multi_fp.text = StringTable.LAYOUT_GACHA_NONE_MULTI;
        }
        else
        {
            widget_mulit_fp.alpha = 1f;
            col_multi_fp.enabled = true;
            // Integer division gives the whole draws affordable, e.g. Fp 1250 / 100 = 12, which
            // then goes through SystemCalc.CheckValueLimit with GACHA_MULTI_MAX and 0 before it is
            // shown in the caption.
            int cnt = SystemCalc.CheckValueLimit(SaveDataManager.Fp / GACHA_FP_UNIT, GACHA_MULTI_MAX, 0);
            label_multi_fp.text = StringTable.LAYOUT_GACHA_MULTI_CAPTION.Replace("<cnt>", cnt.ToString());
        }

        if (SaveDataManager.Orb < GACHA_CURRENCY_UNIT * 2)
        {
            widget_multi_orb.alpha = 0.5f;
            col_multi_orb.enabled = false;
            label_multi_orb.text = StringTable.LAYOUT_GACHA_NONE_MULTI;
        }
        else
        {
            widget_multi_orb.alpha = 1f;
            col_multi_orb.enabled = true;
            // Same derivation as the FP button but per 300 Orb; e.g. Orb 1000 / 300 = 3.
            int cnt = SystemCalc.CheckValueLimit(SaveDataManager.Orb / GACHA_CURRENCY_UNIT, GACHA_MULTI_MAX, 0);
            label_multi_orb.text = StringTable.LAYOUT_GACHA_MULTI_CAPTION.Replace("<cnt>", cnt.ToString());
        }

       // While the gacha tutorial step is at or below GENERAL, the navigator opens, and closing it
       // marks the tutorial FIN, so it appears only until that callback has run once.
       if (CommonLib.Singleton<SaveDataManager>.Instance.GetTutorialData((int)ExcelData_Navigator.TutorialType.GACHA) <= (int)ExcelData_Navigator.TutorialStepType.GENERAL)
        {
            //ナビゲーターアバター表示(ガチャ準備OK)
            CommonLib.Singleton<DialogManager>.Instance.OpenNavigator(
                () =>
                {
                    //ガチャチュートリアル終了
                    CommonLib.Singleton<SaveDataManager>.Instance.SetTutorialData((int)ExcelData_Navigator.TutorialType.GACHA, (int)ExcelData_Navigator.TutorialStepType.FIN);
                },
                ExcelData_Navigator.SceneType.TutorialGacha);
            return;
        }
    }
		
    /// <summary>
    /// Each array position is used as a rarity value: the index returned by
    /// SystemCalc.GetRandomIndex is cast straight to ExcelData_Item.Rarity, so the order must match
    /// that enum.
    /// </summary>
    private static int[] FRIEND_WEIGHT_LIST = new int[4]{80, 17, 3, 0};
    private static int[] CURRENCY_WEIGHT_LIST = new int[4] { 0, 83, 17, 0 };

	/// <summary>
	/// Draws _cnt items for the FP gacha, adds each to the inventory and shows it in array_item. It
	/// returns the rarity of each draw in order. array_item needs at least _cnt slots; every slot
	/// is hidden first so that leftovers from an earlier session do not show.
	/// </summary>
	private int[] LotteryFriendGachaList(int _cnt)
	{
		ExcelData_Item data_item = DatabaseManager.Item;
		int[] array_result = new int[_cnt];

		foreach (var item in array_item)
		{
			item.gameObject.SetActive(false);
		}


		for (int i = 0; i < _cnt; i++)
		{
			int rarity = SystemCalc.GetRandomIndex(FRIEND_WEIGHT_LIST);

			//レア度によってリストを作る
			List<ExcelData_Item.ItemData> list_tmp = new List<ExcelData_Item.ItemData>();
            int category;
			// Every category below CARD goes into the pool whatever its gacha_type; cards are
			// added separately below and only when their type is FP.
			for(category = 0; category < (int)ExcelData_Item.Category.CARD; category++)
			{
				List<ExcelData_Item.ItemData> _list = data_item.GetItemListAtRarity(category, (ExcelData_Item.Rarity)rarity);

				foreach (ExcelData_Item.ItemData _item in _list)
				{
					list_tmp.Add(_item);
				}
			}

            //カードの時はガチャ可能なアイテムのみを抽選
			List<ExcelData_Item.ItemData> list_card = data_item.GetItemListAtRarity((int)ExcelData_Item.Category.CARD, (ExcelData_Item.Rarity)rarity);

			foreach (ExcelData_Item.ItemData _item in list_card)
			{
				if (_item.gacha_type == ExcelData_Item.GachaType.FP)
				{
					list_tmp.Add(_item);
				}
			}

			//抽選
			ExcelData_Item.ItemData result = list_tmp[UnityEngine.Random.Range(0, list_tmp.Count)];

            //結果の扱い
			list_guid.Add(ItemManager.Add(result.id));
			array_item[i].SetData(result);
			array_item[i].gameObject.SetActive(true);
			array_result[i] = (int)result.rarity;
		}

		//セーブ
        CommonLib.Singleton<SaveDataManager>.Instance.Save();

		//FPを消費する
		SaveDataManager.Fp -= GACHA_FP_UNIT * _cnt;

		return array_result;
	}

	/// <summary>
	/// Orb counterpart of LotteryFriendGachaList. Its pool keeps only items below CARD whose
	/// gacha_type is DEFAULT, so no cards come from it. The cost is 300 × _cnt Orb.
	/// </summary>
	private int[] LotteryCurrencyGachaList(int _cnt)
	{
		ExcelData_Item data_item = DatabaseManager.Item;
		int[] array_result = new int[_cnt];

		foreach (var item in array_item)
		{
			item.gameObject.SetActive(false);
		}

		for (int i = 0; i < _cnt; i++)
		{
			// CURRENCY_WEIGHT_LIST has a different spread from the FP list; the returned index is
			// again cast to a rarity.
			int rarity = SystemCalc.GetRandomIndex(CURRENCY_WEIGHT_LIST);

			//レア度によってリストを作る
			List<ExcelData_Item.ItemData> list_tmp = new List<ExcelData_Item.ItemData>();

			for(int j = 0; j < (int)ExcelData_Item.Category.CARD; j++)
			{
                //アイテムのみ
				List<ExcelData_Item.ItemData> _list = data_item.GetItemListAtRarity(j, (ExcelData_Item.Rarity)rarity);

				foreach (ExcelData_Item.ItemData _item in _list)
				{
					if (_item.gacha_type == ExcelData_Item.GachaType.DEFAULT)
					{
						list_tmp.Add(_item);
					}
				}
					
			}

			//抽選
			ExcelData_Item.ItemData result = list_tmp[UnityEngine.Random.Range(0, list_tmp.Count)];

            //結果更新
			list_guid.Add(ItemManager.Add(result.id));
			array_item[i].SetData(result);
			array_item[i].gameObject.SetActive(true);
			array_result[i] = (int)result.rarity;
		}

		//セーブ
        CommonLib.Singleton<SaveDataManager>.Instance.Save();

		//贄を消費する
		SaveDataManager.Orb -= GACHA_CURRENCY_UNIT * _cnt;

		return array_result;
	}

	/// <summary>
	/// Single FP draw; a slot check with the consumable check on comes first, then the balance,
	/// then a confirm dialog. In that dialog the first callback blocks touch, the second runs the
	/// lottery and the reveal, and the third unblocks touch.
	/// </summary>
	public void OnClickFriendSingle()
	{
		if (CheckSlot(true)) {
			return;
		}

		if (SaveDataManager.Fp < GACHA_FP_UNIT)
		{
			//FP不足
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.SHORTAGE_FP, ()=>{}, null, null);
		}
		else
		{
			//ガチャ確認
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm, StringTable.LAYOUT_GACHA_FRIEND_SINGLE_CONFIRM.Replace("<num>", GACHA_FP_UNIT.ToString()),
				() =>
				{
					//バリア開始
					ScreenManager.TouchBlock(true);
				},
				() =>
				{
					//ガチャ抽選
					cnt_lottery = 1;
					// cnt_lottery is set here rather than before the dialog because OnClick later
					// compares it with cnt_break to decide the reveal is finished.
					array_item_grade = LotteryFriendGachaList(cnt_lottery);

					//演出開始
					StartCoroutine(GachaProduct(Root.FRIEND));
				},
				() =>
				{
					//バリア終了
					ScreenManager.TouchBlock(false);
				});
		}
	}

	/// <summary>
	/// Multi FP draw: the count is fixed before confirmation, so the confirm text and the lottery
	/// use the same value, e.g. Fp 350 gives 3 draws costing 300.
	/// </summary>
	public void OnClickFriendMulti()
	{
		if (CheckSlot(true)) {
			return;
		}

		cnt_lottery = SystemCalc.CheckValueLimit(SaveDataManager.Fp / GACHA_FP_UNIT, GACHA_MULTI_MAX, 0);

		if (SaveDataManager.Fp < GACHA_FP_UNIT * cnt_lottery)
		{
			//FP不足
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.SHORTAGE_FP, ()=>{}, null, null);
		}
		else
		{
			//ガチャ確認
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm, 
				StringTable.LAYOUT_GACHA_FRIEND_MULTI_CONFIRM.Replace("<num>", (GACHA_FP_UNIT * cnt_lottery).ToString()).Replace("<cnt>", cnt_lottery.ToString()),
				() =>
				{
					//バリア開始
					ScreenManager.TouchBlock(true);
				},
				() =>
				{
					//ガチャ抽選
					array_item_grade = LotteryFriendGachaList(cnt_lottery);

					//演出開始
					StartCoroutine(GachaProduct(Root.FRIEND));
				},
				() =>
				{
					//バリア終了
					ScreenManager.TouchBlock(false);
				});
		}
	}

	public void OnClickBanner()
	{
		CommonLib.Singleton<DialogManager>.Instance.OpenWebView(DialogWebView.Type.Gacha);
	}

	//アイテム取得の演出
	private IEnumerator GachaProduct(Root _root)
	{
        CommonLib.Singleton<AudioManager>.Instance.StopBgm();

        ScreenManager.FadeIn(0.3f, ScreenManager.FadeColor.Black);
        bool is_fade_wait = true;
        // The callback clears the flag when the fade finishes; polling once per frame keeps the
        // prefab load from starting while the screen is still visible.
        ScreenManager.WaitFadeAfterExec(() => { is_fade_wait = false; });
        while (is_fade_wait)
        {
            yield return new WaitForEndOfFrame();
        }
            
		//----------------

		if (!SaveDataManager.IsNoAds)
		{
			AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
		}

		//ガチャの演出を読み込み
		ResourceRequest resReq = null;
		switch (_root)
		{
		case Root.FRIEND:
			resReq = Resources.LoadAsync<GameObject>("Home/GachaAnimator_Frend");
			break;
		case Root.CURRENCY:
			resReq = Resources.LoadAsync<GameObject>("Home/GachaAnimator_Orb");
			break;
		}

		// Resources.LoadAsync finishes over later frames, so the loop waits before the asset is
		// instantiated.
		while (!resReq.isDone) {
			yield return new WaitForEndOfFrame();
		}

		//ファーストタッチに戻る処理を削除
		Scene_Home.Instance.SetBackButton(false);

		//ガチャの作成
		obj_gacha_prefab = (GameObject)Instantiate(resReq.asset, Vector3.zero, Quaternion.identity);
		gacha_manager = obj_gacha_prefab.GetComponent<GachaManager>();

		Scene_Home.ObjTexCommon.SetActive(false);
		Scene_Home.ObjPanelCommon.SetActive(false);
		root_menu.SetActive(false);

		ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);
		ScreenManager.TouchBlock(false);
		// The hardware back key stays off for the whole reveal and is switched back on only in
		// OnClickItemListClose.
		InputManager.IsBackKeyAccept = false;

		//Gachaは同じ　
		CommonLib.Singleton<AudioManager>.Instance.PlayBgm(AudioManager.BGM.Gacha);

		// One frame is let pass after instantiation so the new prefab's components are set up
		// before gachaSet is called on them.
		yield return new WaitForEndOfFrame();

		//アイテムリストとキャンパスをセットしてから開始する
		switch (_root) 
		{
		case Root.FRIEND:
			gacha_manager.gachaSet(cnt_lottery, array_item_grade);
			break;

		case Root.CURRENCY:
			gacha_manager.gachaSet(cnt_lottery, array_item_grade);
			break;
		}

		//演出開始
		gacha_manager.gachaSceneIn();

		RenderSettings.fogColor = new Color32(216, 200, 135, 255);
		RenderSettings.fogDensity = 0.002f;
		// The gacha collider is switched on only after the scene has started, when gacha_manager
		// is set.
		col_gacha.enabled = true;
	}

	/// <summary>
	/// Orb single draw. CheckSlot runs without the consumable check here, so only the equipment
	/// slot limit blocks an Orb draw.
	/// </summary>
	public void OnClickCurrencySingle()
	{
		if (CheckSlot()) {
			return;
		}

		if (SaveDataManager.Orb < GACHA_CURRENCY_UNIT)
		{
			//贄不足
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.SHORTAGE_DP, ()=>{}, null, null);
		}
		else
		{
			//ガチャ確認
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm, StringTable.LAYOUT_GACHA_ORB_SINGLE_CONFIRM.Replace("<num>", GACHA_CURRENCY_UNIT.ToString()),
				() =>
				{
					//バリア開始
					ScreenManager.TouchBlock(true);
				},
				() =>
				{
					//通信開始
					CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData( _data => { 
						
						if(!_data.success)
						{
							ScreenManager.TouchBlock(false);
							CommonLib.Singleton<Layout_Etc>.Instance.LoadTitleScene();
							return;
						}

						CommonLib.Singleton<DialogManager>.Instance.CloseWait(() => { 
                            
							//ガチャ抽選
							cnt_lottery = 1;
							array_item_grade = LotteryCurrencyGachaList(cnt_lottery);

							//演出開始
							StartCoroutine(GachaProduct(Root.CURRENCY));
						});

					})).CallSetOrb(SaveDataManager.Orb - GACHA_CURRENCY_UNIT);

				},
				() =>
				{
					//バリア終了
					ScreenManager.TouchBlock(false);
				});
		}
	}

	/// <summary>
	/// Multi Orb draw; the count is fixed before the dialog as in the FP version, e.g. Orb 1000
	/// gives 3 draws, so the server is sent 1000 − 900 = 100.
	/// </summary>
	public void OnClickCurrencyMulti()
	{
		if (CheckSlot()) {
			return;
		}

		cnt_lottery = SystemCalc.CheckValueLimit(SaveDataManager.Orb / GACHA_CURRENCY_UNIT, GACHA_MULTI_MAX, 0);

		if (SaveDataManager.Orb < GACHA_CURRENCY_UNIT * cnt_lottery)
		{
			//贄不足
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.SHORTAGE_DP, ()=>{}, null, null);
		}
		else
		{
			//ガチャ確認
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm, 
                                                                          StringTable.LAYOUT_GACHA_ORB_MULTI_CONFIRM.Replace("<num>", (GACHA_CURRENCY_UNIT * cnt_lottery).ToString()).Replace("<cnt>", cnt_lottery.ToString()),
				() =>
				{
					
					//バリア開始
					ScreenManager.TouchBlock(true);
				},
				() =>
				{

					// Same server-first sequence as the single Orb draw, with the balance reduced
					// by the whole batch.
					CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData( _data => { 
						
						if(!_data.success)
						{
							ScreenManager.TouchBlock(false);
							CommonLib.Singleton<Layout_Etc>.Instance.LoadTitleScene();
							return;
						}

						CommonLib.Singleton<DialogManager>.Instance.CloseWait(()=>{ 
						
							//ガチャ抽選
							array_item_grade = LotteryCurrencyGachaList(cnt_lottery);

							//演出開始
							StartCoroutine(GachaProduct(Root.CURRENCY));
						});

					})).CallSetOrb(SaveDataManager.Orb - GACHA_CURRENCY_UNIT * cnt_lottery);

				},
				() =>
				{
					//バリア終了
					ScreenManager.TouchBlock(false);
				});
		}
	}

	//演出終わり
	public void OnClickItemListClose()
	{
		//リザルト
		ScreenManager.FadeIn(0.3f, ScreenManager.FadeColor.Black);

		ScreenManager.WaitFadeAfterExec(
			() => {
				//バックボタンを戻す
				InputManager.IsBackKeyAccept = true;
				Debug.Log("演出-終わり");
				root_menu.SetActive(true);
				Destroy(obj_gacha_prefab);

				ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);

				Scene_Home.ObjTexCommon.SetActive(true);
				Scene_Home.ObjPanelCommon.SetActive(true);

				if (!SaveDataManager.IsNoAds)
				{
					AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
				}

				CommonLib.Singleton<AudioManager>.Instance.PlayBgm(AudioManager.BGM.Home);

				Open();
			});
	}

	/// <summary>
	/// array_obj_root must have at least three entries: 0 and 1 are shown for both draw screens, 2
	/// only for the result list.
	/// </summary>
	private void SetCurrentRoot(Root _root)
	{
		switch (_root) 
		{
		case Root.FRIEND:
		case Root.CURRENCY:
			root_fp.gameObject.SetActive(true);
			obj_caption_title.SetActive(true);
			foreach (var obj in array_obj_hide) {
				obj.SetActive(true);
			}
			array_obj_root[0].SetActive(true);
			array_obj_root[1].SetActive(true);
			array_obj_root[2].SetActive(false);
			break;

		case Root.ITEM_LIST:
			root_fp.gameObject.SetActive(false);
			obj_caption_title.SetActive(false);
			foreach (var obj in array_obj_hide) {
				obj.SetActive(false);
			}
			array_obj_root[0].SetActive(false);
			array_obj_root[1].SetActive(false);
			array_obj_root[2].SetActive(true);
			break;
		}
	}

	/// <summary>
	/// アイテムスロットが足りていない時はガチャが回せません
	/// </summary>
	/// <returns><c>true</c>,スロット不足<c>false</c>,足りている.</returns>
	private bool CheckSlot(bool _is_item_slot = false)
	{
		//装備スロットが足りないとき
		if (SaveDataManager.ItemEquipSlotCurrent > SaveDataManager.ItemEquipSlotMax) {
			CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Slot_Select,
				StringTable.SHOTAGE_ITEM_EQUIP_SLOT,
				() => {},
				() => {
					//ショップへ遷移
					CommonLib.Singleton<Scene_Home>.Instance.OnClickShop();
				},
				() => {
					//装備アイテムを開く
					CommonLib.Singleton<Scene_Home>.Instance.OnClickItem();
				});
			return true;
		}

		//消耗品スロットが足りないとき(アイテム検索の時は処理を通る)
		if (SaveDataManager.ItemConsumeSlotCurrent > SaveDataManager.ItemConsumeSlotMax) {
			if (_is_item_slot) {
				CommonLib.Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Slot_Select,
					StringTable.SHOTAGE_ITEM_CONSUME_SLOT,
					() => {},
					() => {
						//ショップへ遷移
						CommonLib.Singleton<Scene_Home>.Instance.OnClickShop();
					},
					() => {
						//消耗品のアイテムを開く
						CommonLib.Singleton<Scene_Home>.Instance.OnClickItem();
					});
				return true;
			}
		}
		return false;
	}

	//スワイプでも球割りの処理＋急ぐ演出
	private void OnDrag(Vector2 delta)
	{
		if (delta.y / Screen.height >= 0.05f)
		{
			OnClick();
		}
	}

	//OnPressのコールバックメソッド
	private void OnPress(bool _is_down)
	{
		if (!_is_down)
		{
			if (is_gacha_start) {
				is_orb_throw = true;
			}
		}
	}

	//ガチャ球の処理
	//State進行
	//球タップ待ち ⇒球タップ中⇒アイテム表示中タップ待ち⇒アイテムが複数ならば球タップ待ちへ。一つならば演出終了
	private void OnClick()
	{
		Debug.Log("OnClick");
		// WAIT_SPHERE never gets assigned in this class; it can arrive only through the GachaState
		// setter, while WAIT_BREAK and WAIT_TAP come from SphereBreakAnim.
		switch (state) 
		{
		case State.NONE :
			if (is_orb_throw)
			{
				gacha_manager.Skip();
			}
			break;

		case State.WAIT_SPHERE :
			//球を割ってからeffect中
			cnt_break = 0;
			gacha_manager.orbSwipe();

			state = State.NONE;

            //演出スキップができるように投擲時間を遅らせる
            CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Gacha_Throw);
            // The delayed tasks run 0.5, 0.75 and 1.3 seconds after the swipe: the first allows
            // skipping and the other two play sound effects in time with the throw.
            TaskManager.WaitAfterExec(0.5f, () => { 
                is_gacha_start = true;
            });

            TaskManager.WaitAfterExec(0.75f, () => { 
                CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Gacha_Water);
            });

            TaskManager.WaitAfterExec(1.3f, () => { 
                CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Evo);
            });

			break;

		case State.WAIT_BREAK :
			// A tap during the break animation stops the coroutine, the fade and the iTweens, then
			// applies the layout the animation would end with. It shows the item full size, the
			// rarity sprite already gray and the name shown, then moves to WAIT_TAP.
			StopCoroutine(gachaBreakCoroutine);
			ScreenManager.StopFade();
			iTween.Stop(tex_equip.gameObject);
			iTween.Stop(sp_rarity.gameObject);
			ExcelData_Item.ItemData data = ItemManager.GetItemData(list_guid[cnt_break]).ItemData;
			Texture2D tex = null;
			Texture2D tex_mask = null;
			if (ExcelData_Item.IsEquipCategory((ExcelData_Item.Category)data.category)) {
				tex = (Texture2D)Resources.Load("Image/Equip/" + data.sprite + "_detail");
				tex_mask = (Texture2D)Resources.Load("Image/Equip/" + data.sprite + "_detailMask");
			} else {
				tex = (Texture2D)Resources.Load("Image/Item/" + data.sprite + "_detail");
				tex_mask = (Texture2D)Resources.Load("Image/Item/" + data.sprite + "_detailMask");
			}

			tex_equip.enabled = true;
			tex_equip.mainTexture = tex;
			tex_equip.material.SetTexture("_Mask", tex_mask);
			tex_equip.transform.SetLocalScale(new Vector3(1f, 1f, 1f));

			sp_fade.enabled = true;

			//レア度表示
			sp_rarity.transform.SetLocalScale(new Vector3(1f, 1f, 1f));
			sp_rarity.enabled = true;
			sp_rarity.color = Color.gray;
			switch (data.rarity) 
			{
			case ExcelData_Item.Rarity.NORMAL:
				sp_rarity.spriteName = "gacha_N";
				break;
			case ExcelData_Item.Rarity.RARE:
				sp_rarity.spriteName = "gacha_R";
				break;
			case ExcelData_Item.Rarity.HIGH_RARE:
				sp_rarity.spriteName = "gacha_HR";
				break;
			case ExcelData_Item.Rarity.SUPER_RARE:
				sp_rarity.spriteName = "gacha_SR";
				break;
			}
			//リサイズ
			UISpriteData skip_sp_data = sp_rarity.GetAtlasSprite();
			UIRect skip_rect = sp_rarity.GetComponent<UIRect>();
			Vector3 skip_pos = skip_rect.transform.localPosition;
			// Width is the atlas sprite width plus left and right padding, height is the sprite
			// height; the local position is saved and restored so the resize leaves the sprite
			// where it was.
			skip_rect.SetRect(0, 0, skip_sp_data.width + skip_sp_data.paddingLeft + skip_sp_data.paddingRight, skip_sp_data.height);
			skip_rect.transform.localPosition = skip_pos;

			//背景
			sp_rarity_back.transform.SetLocalScale(new Vector3(1f, 1f, 0f));
			sp_rarity_back.enabled = true;

			//テキスト
			label_equip.transform.SetLocalScale(new Vector3(1f, 1f, 1f));
			label_equip.enabled = true;
			label_equip.text = data.name;

			//背景
			sp_equip_back.transform.SetLocalScale(new Vector3(1f, 1f, 0f));
			sp_equip_back.enabled = true;

			// This increment stands in for the one at the end of SphereBreakAnim, which the
			// stopped coroutine never reaches.
			cnt_break++;
			state = State.WAIT_TAP;
			Debug.Log("スキップ");
			break;

		case State.WAIT_TAP :
			gacha_manager.SphereBreakEffect.Stop();
			if(gacha_manager.SphereBreakEffect!=null){
                gacha_manager.SphereBreakEffect.gameObject.SetActive (false);
			}

			Debug.Log("次の演出へ");

			gacha_manager.itemTap();

			state = State.NONE;

			//アイテム表示演出終わり
			if (cnt_break >= cnt_lottery) {
				//一つだけなら遷移
				if (cnt_break == 1) {
					OnClickItemListClose();
				} else {
					root_menu.SetActive(true);
					SetCurrentRoot(Root.ITEM_LIST);
					tex_equip.enabled = false;
					tex_equip.mainTexture = null;
					label_equip.enabled = false;
					sp_rarity.enabled = false;
					sp_equip_back.enabled = false;
					sp_rarity_back.enabled = false;
					is_orb_throw = false;
					Resources.UnloadUnusedAssets();
				}
			} 
			//連続ガチャ演出
			else {
				sp_fade.enabled = false;
				tex_equip.enabled = false;
				label_equip.enabled = false;
				sp_rarity.enabled = false;
				sp_equip_back.enabled = false;
				sp_rarity_back.enabled = false;
			}
			break;
		}
	}
		
	/// <summary>
	/// Keeps the IEnumerator in gachaBreakCoroutine before starting it so OnClick can stop this
	/// exact instance.
	/// </summary>
	public void StartSphireBreakAnim()
	{
		gachaBreakCoroutine = SphereBreakAnim ();
		StartCoroutine (gachaBreakCoroutine);
	}

	/// <summary>
	/// Reveal for one item, about 1.9 seconds in total. It runs a white flash (0.15 s in, 0.18 s
	/// hold, 0.2 s out plus 0.1 s), then scales the item from 2 to 1 over 0.5 s. After that it
	/// brings in the rarity sprite, fading from white to gray, waits 0.25 s, brings in the name,
	/// waits 0.5 s more, then advances cnt_break and waits for a tap.
	/// </summary>
	public IEnumerator SphereBreakAnim()
	{
		float FADE_IN_TIME = 0.15f;
		float FADE_OUT_TIME = 0.2f;
		float WHITE_TIME = 0.18f;
		float FADE_END_TIME = 0.1f;

		CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.Crystal);

		//実装：白フェード
		ScreenManager.FadeIn(FADE_IN_TIME, ScreenManager.FadeColor.White);
		yield return new WaitForSeconds(FADE_IN_TIME);
		// WAIT_BREAK is set only once the screen is fully white, so a tap during the fade-in still
		// reaches the NONE branch instead of the skip branch.
		state = Layout_Gacha.State.WAIT_BREAK;

		yield return new WaitForSeconds(WHITE_TIME);
		ScreenManager.FadeOut(FADE_OUT_TIME ,ScreenManager.FadeColor.White);

		yield return new WaitForSeconds(FADE_OUT_TIME+FADE_END_TIME);
		CommonLib.Singleton<AudioManager>.Instance.PlaySe(AudioManager.SE.GachaItem);

		// list_guid[cnt_break] must exist here; the index is still the one for this item because
		// cnt_break advances only at the end.
		ExcelData_Item.ItemData data = ItemManager.GetItemData(list_guid[cnt_break]).ItemData;
		Texture2D tex = null;
		Texture2D tex_mask = null;
		if (ExcelData_Item.IsEquipCategory((ExcelData_Item.Category)data.category)) {
			tex = (Texture2D)Resources.Load("Image/Equip/" + data.sprite + "_detail");
			tex_mask = (Texture2D)Resources.Load("Image/Equip/" + data.sprite + "_detailMask");
		} else {
			tex = (Texture2D)Resources.Load("Image/Item/" + data.sprite + "_detail");
			tex_mask = (Texture2D)Resources.Load("Image/Item/" + data.sprite + "_detailMask");
		}

		tex_equip.enabled = true;
		tex_equip.mainTexture = tex;
		tex_equip.material.SetTexture("_Mask", tex_mask);
		tex_equip.transform.SetLocalScale(new Vector3(2f, 2f, 2f));
		iTween.ScaleTo(tex_equip.gameObject, iTween.Hash( "x", 1f, "y" , 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		sp_fade.enabled = true;

		{
			float ITEM_SCALE_TIME = 0.5f;
			yield return new WaitForSeconds(ITEM_SCALE_TIME);
		}

		//レア度アニメーション
		sp_rarity.transform.SetLocalScale(new Vector3(0f,0f,0f));
		iTween.ScaleTo(sp_rarity.gameObject, iTween.Hash( "x", 1f, "y" , 1f, "time", 1.0f, "easetype", iTween.EaseType.easeOutBack));
		sp_rarity.enabled = true;
		sp_rarity.color = Color.white;

		{
			float DARK_SCALE_TIME = 0.85f;

			var tweenColor = TweenColor.Begin(sp_rarity.gameObject, DARK_SCALE_TIME, Color.gray);
			// ignoreTimeScale is set to false on this and the scale tweens so that they use the
			// game's time scale.
			tweenColor.ignoreTimeScale = false;
		}

		//レア度表示
		switch (data.rarity) 
		{
		case ExcelData_Item.Rarity.NORMAL:
			sp_rarity.spriteName = "gacha_N";
			break;
		case ExcelData_Item.Rarity.RARE:
			sp_rarity.spriteName = "gacha_R";
			break;
		case ExcelData_Item.Rarity.HIGH_RARE:
			sp_rarity.spriteName = "gacha_HR";
			break;
		case ExcelData_Item.Rarity.SUPER_RARE:
			sp_rarity.spriteName = "gacha_SR";
			break;
		}
		//リサイズ
		UISpriteData sp_data = sp_rarity.GetAtlasSprite();
			// Same resize as the skip branch: sprite width plus padding, with the position kept.
			UIRect rect = sp_rarity.GetComponent<UIRect>();
		Vector3 pos = rect.transform.localPosition;
		rect.SetRect(0, 0, sp_data.width + sp_data.paddingLeft + sp_data.paddingRight, sp_data.height);
		rect.transform.localPosition = pos;

		//背景
		sp_rarity_back.transform.SetLocalScale(new Vector3(1f,0f,0f));
		var tweenScaleBack = TweenScale.Begin(sp_rarity_back.gameObject, 0.2f, Vector3.one);
		tweenScaleBack.ignoreTimeScale = false;
		sp_rarity_back.enabled = true;

		{
			float TEXT_SCALE_DELAY = 0.25f;

			yield return new WaitForSeconds(TEXT_SCALE_DELAY);
		}

		//テキストアニメーション
		label_equip.transform.SetLocalScale(new Vector3(0f,0f,0f));
		label_equip.enabled = true;
		label_equip.text = data.name;
		iTween.ScaleTo(label_equip.gameObject, iTween.Hash( "x", 1f, "y" , 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));

		//背景
		sp_equip_back.transform.SetLocalScale(new Vector3(1f,0f,0f));
		var tweenScaleBackground = TweenScale.Begin(sp_equip_back.gameObject, 0.2f, Vector3.one);
		tweenScaleBackground.ignoreTimeScale = false;
		sp_equip_back.enabled = true;

		//タップ待ちへ
		{
			float WAIT_TAP_TIME = 0.5f;
			yield return new WaitForSeconds(WAIT_TAP_TIME);
		}

		// Incremented before the state change, so by the time a tap reaches WAIT_TAP, cnt_break
		// already counts this item as shown.
		cnt_break++;
		state = State.WAIT_TAP;
	}

	public override void DoUpdate () {

	}

	/// <summary>
	/// Creates list_guid, which Open clears and the lottery methods fill; this must run before Open
	/// is first called.
	/// </summary>
	public override void DoInit () {
		list_guid = new List<string>();
	}
}
