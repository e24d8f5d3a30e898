/*
 * Drives the colosseum screen, which switches between a menu root and an opponent-list root, each
 * with its own motion tween, and points the shared back button at home or at the menu. The battle
 * button asks the server for rivals through a connect dialog, rebuilds the scroll view rows and
 * sizes a dummy sprite and collider to fit them. Tapping a row spends one colosseum stamina; with
 * none left it offers a ticket (item 8001) first, then a video ad with a cooldown. StartBattle
 * then fades to black, closes the loading layer, swaps the BGM and opens the battle. The minigame
 * opens at most once per server date, and DoBack swallows back presses while the minigame window
 * or either list is showing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CommonLib;

/// <summary>
/// コロシアムメニューのレイアウト.
/// </summary>
public class Layout_Colosseum : Singleton<Layout_Colosseum>
{
	/// <summary>
	/// Each row i is placed at x 7 and y = 423 + i * -241, so row 0 sits at 423 and row 2 at -59.
	/// </summary>
	private const float LIST_START_X = 7.0f;
	private const float LIST_START_Y = 423.0f;
	private const float LIST_OFFSET_Y = -241.0f;
	/// <summary>
	/// Minimum size of the dummy sprite and collider that span the scroll content; the height grows
	/// past 1100 only when the rows need more.
	/// </summary>
	private const float DUMMY_SIZE_WIDTH = 950.0f;
	private const float DUMMY_SIZE_HEIGHT = 1100.0f;

	public GameObject prefab_opponent_row;								// 対戦相手の行Prefab.
	
	public GameObject obj_root_menu_list;								// メニュールートオブジェ.
	public GameObject obj_root_opponent_list;							// 対戦相手のリストルートオブジェ.

	public UIScrollView scroll_view;									// スクロールビュー.
	public UISprite sp_dummy;											// ダミースプライト.
	public BoxCollider col_dummy;										// ダミーのBoxCollider.

	/// <summary>
	/// Empty while the rival request is pending, then replaced by the server's list on success.
	/// </summary>
	private List<NiftyNetwork.ReturnData.UserData> party_data;			// 対戦相手データ.

	public UILabel score_line;											// スコアライン.
	public UILabel login_time;											// ログインタイム.

	[SerializeField]
	private MotionTweenManager motionMenu;								// メニューモーションTween.

	[SerializeField]
	private MotionTweenManager motionOpponent;							// 対戦相手モーションTween.

	/// <summary>
	/// Set when the minigame window is created; DoBack blocks back navigation while it is non-null.
	/// </summary>
	private GameObject obj_minigame;									// ミニゲームオブジェ.
	
	/// <summary>作成.</summary>
	public override void DoInit()
	{
		// Starts on the menu with the opponent list hidden, the same state Open restores.
		obj_root_menu_list.SetActive(true);
		obj_root_opponent_list.SetActive(false);

		// Shows "battle available" when stamina is above zero, otherwise that battles open once
		// the date changes.
		if(SaveDataManager.ColosseumStamina > 0)
		{
			login_time.text = "対戦可能です";
		}
		else
		{
			login_time.text = "日付が変わると対戦できるようになります";
		}
	}
	
	/// <summary>更新.</summary>
	public override void DoUpdate()
	{
		// Checked again on every update so the label follows stamina changes made elsewhere, such
		// as a stamina reset.
		if(SaveDataManager.ColosseumStamina > 0)
		{
			login_time.text = "対戦可能です";
		}
		else
		{
			login_time.text = "日付が変わると対戦できるようになります";
		}
	}

	/// <summary>開く.</summary>
	public void Open()
	{
		obj_root_menu_list.SetActive(true);
		obj_root_opponent_list.SetActive(false);

		motionMenu.StartMotion();

		// 戻るボタンの設定.
		Scene_Home.Instance.SetBackButton(true, () =>
		                                  {
											// From the menu, back returns to the home screen.
											Scene_Home.Instance.OnClickHome();
		});

		// スコアライン.
		score_line.text = "あなたの戦績　"
						+ SaveDataManager.ColosseumWinCnt + "勝 "
						+ SaveDataManager.ColosseumLoseCnt + "敗";

		// チュートリアル未実施ならナビゲーターでチュートリアルをする.
		if(SaveDataManager.Instance.GetTutorialData((int)Tutorial.COLOSSEUM) <= 0)
		{
			// The navigator appears while the tutorial value is 0 or less; its callback stores 1,
			// so it stops appearing after it has been seen once.
			DialogManager.Instance.OpenNavigator(() => 
			{
				SaveDataManager.Instance.SetTutorialData((int)Tutorial.COLOSSEUM, 1);
			}, ExcelData_Navigator.SceneType.TutorialColosseum);
		}
	}

	/// <summary>メニュー対戦ボタン押す.</summary>
	public void OnClickMenuBattle()
	{
		obj_root_menu_list.SetActive(false);
		obj_root_opponent_list.SetActive(true);
		
		motionOpponent.StartMotion();

		// 戻るボタンの設定.
		Scene_Home.Instance.SetBackButton(true, () =>
		                                  {
											// From the opponent list, back reopens the menu, which
											// also replays the menu motion and rebinds back to
											// home.
											this.Open();
		});

		// クリア.
		foreach(Transform child in scroll_view.transform)
		{
			// Every old row is destroyed except the child named "_dummy", which is kept and
			// resized below.
			if(string.Compare(child.name, "_dummy") == 0) continue;
			UnityEngine.Object.Destroy(child.gameObject);
		}

		// 対戦相手リスト.
		party_data = new List<NiftyNetwork.ReturnData.UserData>();

		// 対戦相手検索したとき.
		DialogManager.Instance.StartConnect(new NiftyNetwork.CallBackData((ret) => {

			// If the rival request fails, the screen falls back to the menu.
			if(ret.success == false)
			{
				Open();
				return;
			}

			party_data = ret.party.party;

			// Ends equal to party_data.Count and drives the content height below.
			int count = 0;

			for(int i = 0; i < party_data.Count; ++i)
			{
				// クローンを生成.
				GameObject temp = NGUITools.AddChild(scroll_view.gameObject, prefab_opponent_row);

				// Each row's click is routed to OnClickOpponentRow, and its tween starts i *
				// LIST_INTERVAL_TIME late so the rows appear one after another.
				Opponent_List_Row scriptRow = temp.GetComponent<Opponent_List_Row>();
				temp.transform.SetLocalPosition(LIST_START_X, LIST_START_Y + (i * LIST_OFFSET_Y), 0.0f);

				scriptRow.act_click = OnClickOpponentRow;
				scriptRow.SetData(party_data[i]);

				++count;

				// 遅延起動.
				temp.GetComponent<MotionTween>().StartMotion(i * MotionTween.LIST_INTERVAL_TIME);
			}

			// Works out to max(1100, 241 * count): 4 rows give 964, which stays at 1100, while 6
			// rows give 1446.
			float sizeH = (Mathf.Abs(LIST_OFFSET_Y) * count) <= DUMMY_SIZE_HEIGHT ? (DUMMY_SIZE_HEIGHT) : (DUMMY_SIZE_HEIGHT) + ((Mathf.Abs(LIST_OFFSET_Y) * count) - DUMMY_SIZE_HEIGHT); 

			// ダミースプライト.
			sp_dummy.SetRect(0.0f, 0.0f, DUMMY_SIZE_WIDTH, sizeH);
			sp_dummy.transform.SetLocalPositionX(-50.0f);
			// Shifts the sprite down by half the extra height so its top edge stays in place; at
			// 1446 the y becomes -173.
			sp_dummy.transform.SetLocalPositionY(-((sizeH - DUMMY_SIZE_HEIGHT) / 2));
			
			// ダミーのBoxCollider.
			col_dummy.size = new Vector3(DUMMY_SIZE_WIDTH, sizeH, 0.0f);

			// スクロールビューをトップにリセット.
			scroll_view.ResetPosition();
		})).CallFindRival(PlayerManager.BaseStatus.level,
		                  PlayerManager.TeamCode);
	}
	
	/// <summary>メニューイベント情報ボタン押す.</summary>
	public void OnClickMenuEventInfo()
	{
		// がちょんダイアログ表示.
		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
		                                         StringTable.COLOSSEUM_EVENT_BETA_INFO,
		                                         () =>
		                                         {
		});
	}
	
	/// <summary>メニュー現在イベント戦況ボタン押す.</summary>
	public void OnClickMenuEventCurrent()
	{
		// がちょんダイアログ表示.
		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
		                                         "イベント戦況",
		                                         () =>
		                                         {
		});
	}
	
	/// <summary>メニューミニゲームボタン押す.</summary>
	public void OnClickMenuMinigame()
	{
		// Asks for server time first, so the once-per-day check uses the server's date rather than
		// the device clock.
		DialogManager.Instance.StartConnect(new NiftyNetwork.CallBackData((ret) => {
			// 通信に失敗したら抜ける.
			if(ret.success == false) return;

			// The window opens only when the saved date string differs from today's server short
			// date.
			if(SystemCalc.CheckMatch(SaveDataManager.MinigameDateTime, ret.time.nowDateTime.ToShortDateString()) == false)
			{
				// Loads the minigame window prefab from Resources and adds it as a child of this
				// layout.
				obj_minigame = NGUITools.AddChild(gameObject, (GameObject)Resources.Load("Home/Window_Minigame"));
				Window_Minigame scriptMiniGame = obj_minigame.GetComponent<Window_Minigame>();
				scriptMiniGame.SetDayData(ret);
				scriptMiniGame.Open();

				// Saves today's date at once, so a second tap on the same day shows the caution
				// message.
				SaveDataManager.MinigameDateTime = ret.time.nowDateTime.ToShortDateString();
				Singleton<SaveDataManager>.Instance.Save();
			}
			else
			{
				DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
				                                         StringTable.CATION_COLOSSEUM_MINIGAME,
				                                         () => {
				});
			}
		})).CallTime();
	}

	/// <summary>対戦相手行のボタンが押されたときのコールバック.</summary>
	public void OnClickOpponentRow(Opponent_List_Row _row)
	{
		// コロシアムスタミナが足りているかどうか.
		if(SaveDataManager.ColosseumStamina <= 0)
		{
			// 待ち時間が過ぎているか.
			bool canPlayVideo = true;
			if(string.IsNullOrEmpty(SaveDataManager.ColosseumAdsTime) == false)
			{
				// The last ad time is stored as a DateTime.ToBinary value written out as a string.
				DateTime dtLog = DateTime.FromBinary(Convert.ToInt64(SaveDataManager.ColosseumAdsTime));
				DateTime dtNow = NiftyNetwork.Instance.GetClock();

				TimeSpan span = dtNow - dtLog;
				// The ad is blocked while less than one hour has passed, or when the span is
				// negative: 45 minutes gives Days 0 and Hours 0 and is blocked, while 1h05 gives
				// Hours 1 and is allowed.
				if(span.Days <= 0 && span.Hours <= 0)
				{
					canPlayVideo = false;
				}
			}

			// A ticket takes priority over an ad; the current ticket count replaces "<ticket>" in
			// the prompt.
			if(ItemManager.GetItemCntAtId(8001) > 0)
			{
				// コロシアムスタミナが足りないのでチケットを使うか(確認)
				DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm,
				                                         StringTable.CATION_COLOSSEUM_TICKET.Replace("<ticket>", ItemManager.GetItemCntAtId(8001).ToString()),
				                                         () =>
				{

				},
				                                         () =>
				{
					// Only the second callback acts: it spends one ticket and starts the battle.
					ItemManager.Sub(8001);

					// バトルを開始する.
					this.StartBattle();
				},
				                                         () =>
				{

				});
			}
			else if(AdManager.Instance.IsCanPlayVideoAd() && canPlayVideo != false)
			{
				// Offered only when an ad can play and the cooldown has passed; the second
				// callback plays the ad.
				DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm,
				                                         StringTable.CATION_COLOSSEUM_VIDEO_AD,
				                                         () =>
				{
					
				},
				                                         () =>
				{
					// 動画広告を見てスタミナを回復する.
					ScreenManager.TouchBlock(true);
					// Touch stays blocked during playback. On completion the clock time is
					// recorded, which starts the one-hour cooldown, then saved before the battle
					// starts; on failure or cancel the input is only unblocked.
					AdManager.Instance.PlayVideoAd(() =>
					{
						// 再生完了.
						SaveDataManager.ColosseumAdsTime = Singleton<NiftyNetwork>.Instance.GetClock().ToBinary().ToString();
						Singleton<SaveDataManager>.Instance.Save();

						ScreenManager.TouchBlock(false);
						
						// バトルを開始する.
						this.StartBattle();
					}, 
					                              () =>
					{
						// 再生失敗/キャンセル.
						ScreenManager.TouchBlock(false);
					});
				},
				                                         () =>
				{
					
				});
			}
			else
			{
				// 他の方法でスタミナを回復してください(がちょん)
				DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close,
				                                         StringTable.SHORTAGE_COLOSSEUM_STAMINA,
				                                         () =>
				{
					
				});
			}
		}
		else
		{
			// コロシアムスタミナを消費する.
			SaveDataManager.ColosseumStamina -= 1;

			// ニフティ.
			NiftyNetwork.Instance.ColosseumDown();
			
			// バトルを開始する.
			this.StartBattle();
		}
	}

	/// <summary>対戦開始.</summary>
	private void StartBattle()
	{
		// ブラックアウト.
		ScreenManager.FadeIn(0.3f, ScreenManager.FadeColor.Black);
		// Everything below runs only after the fade to black completes, so the screen swap stays
		// hidden.
		ScreenManager.WaitFadeAfterExec(() =>
		                                {
			AdManager.Instance.ShowNativeAd(true); 			// ネイティブアド検知始める.
			Singleton<Layout_LoadingAd>.Instance.SetType(Layout_LoadingAd.Type.Colosseum);		// ローディング画面設定.
			// The BGM swap, the root change and the battle opening wait until the loading layer
			// has closed.
			Singleton<Layout_LoadingAd>.Instance.Close(() =>
			 																			{
				// ブラックイン.
				ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);

				// 現在のBGMを止める.
				Singleton<AudioManager>.Instance.StopBgm(false);

				// コロシアムのBGMを再生する.
				Singleton<AudioManager>.Instance.PlayBgm(AudioManager.BGM.Colosseum, true);
				// The home root is set to Colosseum before the battle layout opens.
				Scene_Home.SetRoot(Scene_Home.Root.Colosseum);

				// コロシアムのレイアウト起動(バトル)
				ColosseumManager.instance.OpenBattle();
			});
		});
	}

	/// <summary>設定ボタンイベント.</summary>
	public void OnClickSetting()
	{
		// ブラックアウト.
		ScreenManager.FadeIn(0.3f, ScreenManager.FadeColor.Black);
		// The root is set and the settings layout opened while the screen is black; after that the
		// fade back in begins.
		ScreenManager.WaitFadeAfterExec(() =>
		                                {
											Scene_Home.SetRoot(Scene_Home.Root.Colosseum);
			ColosseumManager.instance.OpenSetting();

			// ブラックイン.
			ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);
		});
	}

	/// <summary>戻るボタンが押されたとき</summary>
	/// <returns>The back.</returns>
	public override bool DoBack()
	{
		// ミニゲームが開いていたら何もしない.
		if(obj_minigame != null)
		{
			// Returning true consumes the back press, so back does nothing while the minigame
			// window exists.
			return true;
		}
		// メニュー画面が表示されているかどうか.
		else if(obj_root_opponent_list.gameObject.activeSelf
		        ||
		        obj_root_menu_list.activeSelf)
		{
			// ダイアログコントローラーにコントロールが残っていたら無視.
			if(DialogManager.Instance.IsShowDialog() == false)
			{
				// Back is forwarded only when no dialog is showing, yet the press is consumed
				// either way.
				Scene_Home.Instance.OnClickBackButton();
			}
			return true;
		}
		
		// False means neither colosseum view is active, which leaves the press to the caller.
		return false;
	}
}
