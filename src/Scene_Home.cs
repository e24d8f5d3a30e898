/*
 * Controls the home scene as a singleton. _SetRoot switches between the home, main-game and
 * colosseum root objects, while SetCurrentLayout shows one home panel at a time, chosen by a
 * Layout value used as an array index. The OnClick handlers set the layout and then open that
 * layout's singleton; entering Home saves and may open navigator dialogs for quest and colosseum
 * results. Start registers the shared windows, enters the home root and layout, then either starts
 * a dungeon or fades in and runs the chain of away-time result dialogs.
 */
using System;
using UnityEngine;


public class Scene_Home : CommonLib.Singleton<Scene_Home>
{
    #region Enum
    /// <summary>
    /// Each value is also an index into array_obj_layout and array_sp_frame, so those arrays must
    /// follow this order; Debug is 9, so array_obj_layout needs at least ten entries.
    /// </summary>
    public enum Layout
    {
        Home,
        Quest,
        Item,
        Shop,
        Gacha,
        Etc,
        Colosseum, // 闘技場
        Bar,
        LegionBranch,
        Debug
    }

    /// <summary>
    /// _SetRoot turns on exactly one of the three root objects for each value.
    /// </summary>
    public enum Root
    {
        Home,
        MainGame,
        Colosseum, // 闘技場
    }
    #endregion

    const float POS_CAPTION_OUT = -700f;
    const float POS_CAPTION_IN = -380f;

    private const string SUPPORT_MAIL_ADDRESS = "userhelp@support.example";

    //区切りの部分では改行文字を入れたい
    private const string NEW_LINE_STRING = "\n";

    /// <summary>
    /// One panel per Layout value in enum order. DoBack asks only the active panels, but every
    /// panel gets DoUpdate and DoInit.
    /// </summary>
    public CommonLib.BaseTask[] array_obj_layout;

    public GameObject obj_item_window;

    public GameObject obj_panel_common;
    public GameObject[] array_prefab_preload;

    public GameObject obj_root_home;
    public GameObject obj_root_maingame;
    public GameObject obj_root_colosseum;

    public GameObject obj_menu_home;
    public GameObject obj_back_button;
    public GameObject obj_other_button;
    public GameObject obj_navigator_button;
    public GameObject obj_beta_post_button;

    public HomeObj home_obj;
    public UITexture tex_common_back;
    public UISprite[] array_sp_frame;

    /// <summary>
    /// Set by SetBackButton and run by OnClickBackButton when not null; every layout change clears
    /// it.
    /// </summary>
    private System.Action act_back; // back button action
    private bool is_login_navi;
    /// <summary>
    /// Set through IsReleseBossArea and cleared by CheckReleaseBossArea when it shows its message,
    /// so the message appears once per setting.
    /// </summary>
    private bool is_release_boss_area;

    private Layout current_layout;
    private Root current_root;

    #region Property
    public bool IsReleseBossArea
    {
        set { is_release_boss_area = value; }
    }

    public Root CurrentRoot
    {
        get
        {
            return current_root;
        }
    }

    public static GameObject ObjTexCommon
    {
        get { return instance.tex_common_back.gameObject; }
    }
    public static GameObject ObjPanelCommon
    {
        get { return instance.obj_panel_common; }
    }



    #endregion

    #region StaticMethod
    /// <summary>
    /// Lets callers switch the root view without holding a reference, by forwarding to _SetRoot on
    /// the singleton instance.
    /// </summary>
    public static void SetRoot(Root _root)
    {
        instance._SetRoot(_root);
    }
    #endregion


    #region EventHandler
    public void OnClickBackButton()
    {
        if (act_back != null)
        {
            act_back();
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// Shows or hides the back button and replaces its action; passing no action leaves a visible
    /// button whose click does nothing.
    /// </summary>
    public void SetBackButton(bool _enable, System.Action _act = null)
    {
        obj_back_button.SetActive(_enable);
        act_back = _act;
    }

    public void OnClickHome()
    {
        // SetCurrentLayout runs before Open in every handler, so any back action Open installs
        // through SetBackButton survives the reset inside SetCurrentLayout.
        SetCurrentLayout(Layout.Home);
        Layout_Home.Instance.Open();
    }

    public void OnClickQuest()
    {
        SetCurrentLayout(Layout.Quest);
        Layout_Quest.Instance.Open();
    }

    public void OnClickItem()
    {
        SetCurrentLayout(Layout.Item);
        Layout_Item.Instance.Open();
    }

    public void OnClickShop()
    {
        SetCurrentLayout(Layout.Shop);
        Layout_Shop.Instance.Open();
    }

    public void OnClickGacha()
    {
        SetCurrentLayout(Layout.Gacha);
        Layout_Gacha.Instance.Open();
    }

    public void OnClickEtc()
    {
        SetCurrentLayout(Layout.Etc);
        Layout_Etc.Instance.Open();
    }

    public void OnClickColosseum()
    {
        SetCurrentLayout(Layout.Colosseum);
        Layout_Colosseum.Instance.Open();
    }

    public void OnClickBar()
    {
        SetCurrentLayout(Layout.Bar);
        Layout_Bar.Instance.Open();
    }

    public void OnClickBBS()
    {
        DialogManager.Instance.OpenWebView(DialogWebView.Type.Info);
    }

    public void OnClickLegionBranch()
    {
        SetCurrentLayout(Layout.LegionBranch);
        Layout_LegionBranch.Instance.Open();
    }

    public void OnClickNavigator()
    {
        DialogManager.Instance.OpenNavigator(() => { }, ExcelData_Navigator.SceneType.HomeCall);
    }

    public void OnClickBetaPost()
    {
        // The mail body holds two caution texts and then the device model, OS, build version and
        // system language, one per line.
        string device = SystemInfo.deviceModel;
        string subject = StringTable.MAIL_SUBJECT_BETA;
        string body = StringTable.MAIL_BETA_CATION + NEW_LINE_STRING + NEW_LINE_STRING;
        body += StringTable.MAIL_SYSTEM_CATION + NEW_LINE_STRING;
        body += "device   : " + device + NEW_LINE_STRING;
        body += "os       : " + SystemInfo.operatingSystem + NEW_LINE_STRING;
        body += "version  : " + BuildSetting.version + NEW_LINE_STRING;
        body += "language : " + Application.systemLanguage + NEW_LINE_STRING;

        // Both parts go into a mailto query, so they are percent-encoded: a newline becomes %0A
        // and a space %20, and any & or ? in the text cannot cut the query short.
        body = System.Uri.EscapeDataString(body);
        subject = System.Uri.EscapeDataString(subject);

        Application.OpenURL("mailto:" + SUPPORT_MAIL_ADDRESS + "?subject=" + subject + "&body=" + body);
    }

    public void OnClickDebug()
    {
        SetCurrentLayout(Layout.Debug);
        Layout_Debug.Instance.Open();
    }

    private void SetCurrentLayout(Layout _layout)
    {
        // All panels are deactivated before the chosen one is enabled, so exactly one panel is
        // active afterwards.
        foreach (var o in array_obj_layout)
        {
            o.gameObject.SetActive(false);
        }
        array_obj_layout[(int)_layout].gameObject.SetActive(true);
        
        current_layout = _layout;
        // Clears any back action left by the previous panel.
        SetBackButton(false, null);

        // The other, navigator and beta-post buttons appear only on the Home layout.
        obj_other_button.SetActive(_layout == Layout.Home);
        obj_navigator_button.SetActive(_layout == Layout.Home);
        obj_beta_post_button.SetActive(_layout == Layout.Home);
        Window_Item.Instance.Close(Window_Item.Mode.HOME);
        tex_common_back.color = Color.white;

        // Only the frame whose index equals the layout gets the highlight colour; for example,
        // Layout.Shop (3) lights frame 3 and turns the rest white.
        for (int i = 0; i < array_sp_frame.Length; ++i)
        {
            array_sp_frame[i].color = (i == (int)_layout) ? ColorTable.SortFrameEnable : Color.white;
        }

        Window_PlayerStatus.Instance.SetEquipButtonEnable(_layout != Layout.Item);

        switch (_layout)
        {
            // Entering Home saves first. If CheckChangeDay reports a new day, the server time is
            // fetched and the login date checked before CheckNavigator runs; otherwise
            // CheckNavigator runs at once.
            case Layout.Home:
                // セーブ処理
                SaveDataManager.Instance.Save();
                if (NiftyNetwork.Instance.CheckChangeDay())
                {
                    DialogManager.Instance.StartConnect( _data =>
                    {
                        SaveDataManager.Instance.CheckLoginDateTime( _data.time.nowDateTime ) ;
                        CheckNavigator();
                    }).CallTime();
                }
                else
                {
                    CheckNavigator();
                }
                break;
        }
    }

    private void CheckNavigator()
    {
        // クエスト画面で結果を見てからクエスト帰環時に出し分けようとすると
        // 戦闘初期化に伴うローカルクエスト情報リセットが発生して、そのクエストのイベントが発生してしまう

        switch (MainGameManager.QuestResult)
        {
            case MainGameManager.Result.Success:
                // Each quest result is reset to Default before its navigator opens, so the next
                // return home does not show it again.
                MainGameManager.QuestResult = MainGameManager.Result.Default;
                // The first successful quest shows the home tutorial and marks it done in that
                // dialog's callback; the return skips the colosseum check for this call. Later
                // successes show the after-quest navigator, followed by the boss-area message.
                if (SaveDataManager.Instance.GetTutorialData((int)Tutorial.HOME) <= 0)
                {
                    DialogManager.Instance.OpenNavigator(() => { SaveDataManager.Instance.SetTutorialData((int)Tutorial.HOME, 1); }, ExcelData_Navigator.SceneType.TutorialHome);
                    return;
                }
                else
                {
                    DialogManager.Instance.OpenNavigator(() => { CheckReleaseBossArea(); }, ExcelData_Navigator.SceneType.QuestAfter);
                }
                break;

            case MainGameManager.Result.Failure:
                MainGameManager.QuestResult = MainGameManager.Result.Default;
                DialogManager.Instance.OpenNavigator(() => { }, ExcelData_Navigator.SceneType.QuestGameOver);
                break;
        }
        // Colosseum results are checked separately from quest results, so one call can open both a
        // quest navigator and a colosseum navigator.
        switch (ColosseumBase.instance.CheckResult())
        {
            case ColosseumBase.Result.None:
                break;
            case ColosseumBase.Result.Win:
                DialogManager.Instance.OpenNavigator(() => { }, ExcelData_Navigator.SceneType.ColosseumWin);
                break;
            case ColosseumBase.Result.Lose:
                DialogManager.Instance.OpenNavigator(() => { }, ExcelData_Navigator.SceneType.ColosseumLose);
                break;
        }
    }

    public void CheckReleaseBossArea()
    {
        if (is_release_boss_area)
        {
            is_release_boss_area = false;
            DialogManager.Instance.OpenCommonMessage(
                DialogCommonMessage.Type.Simple_Close, 
                StringTable.BETA_LAST_AREA_CLEAR, 
                () => {}, null, null);
        }
    }

    // ルートビューセット関数
    private void _SetRoot(Root _root)
    {
        switch (_root)
        {
            case Root.Home:
                // Going home restores the frame rate and time scale, clears the logs, enemies and
                // main-game state, and fully recovers the player before the home objects are
                // shown.
                ScreenManager.IsTitleExec = false;
                Application.targetFrameRate = 60;
                Time.timeScale = 1.0f;
                Window_Log.Clear();
                Window_SkillLog.Clear();
                EnemyManager.Instance.Clear();
                MainGameManager.Instance.Clear();
                PlayerManager.Instance.AllRecovery();

                obj_root_home.SetActive(true);
                obj_menu_home.SetActive(true);
                obj_root_maingame.SetActive(false);
                obj_root_colosseum.SetActive(false);
                Window_PlayerStatus.Instance.gameObject.SetActive(true);

                Camera.main.backgroundColor = ColorTable.HomeBackground;
                Window_PlayerStatus.Instance.gameObject.SetActive(true);
                break;

            // Main game and colosseum each hide the home root, the menu and the player status
            // window, and show only their own root.
            case Root.MainGame:
                Application.targetFrameRate = 60;
                obj_root_home.SetActive(false);
                obj_menu_home.SetActive(false);
                obj_root_maingame.SetActive(true);
                obj_root_colosseum.SetActive(false);
                Window_PlayerStatus.Instance.gameObject.SetActive(false);
                break;

            case Root.Colosseum:
                Application.targetFrameRate = 60;
                obj_root_home.SetActive(false);
                obj_menu_home.SetActive(false);
                obj_root_maingame.SetActive(false);
                obj_root_colosseum.SetActive(true);
                Window_PlayerStatus.Instance.gameObject.SetActive(false);
                break;
        }

        // Read by CurrentRoot and DoBack; a value matching no case changes only this field.
        current_root = _root;
    }

    public void CheckOutTimeEvent()
    {
        // Dialog chaining stays on until the final branch. Each result dialog's callback calls
        // this method again, so dialogs open one after another in this priority: colosseum
        // results, greeting, together, then cheer. The chain ends only when none of the four
        // conditions hold, so each dialog must clear its own condition or it opens again.
        DialogManager.Instance.ChainSet(true);
        if( SaveDataManager.ColosseumWinCnt != SaveDataManager.LocalWinCnt ||
            SaveDataManager.ColosseumLoseCnt != SaveDataManager.LocalLoseCnt )
        {
            // 闘技場勝敗報酬を表示し終えたら再帰
            DialogManager.Instance.OpenOutTimeColosseumResult(
            () =>
            {
                CheckOutTimeEvent();
            });
        }
        else if( SaveDataManager.temp_greeting_cnt > 0 )
        {
            // あいさつを表示したら再起
            DialogManager.Instance.OpenGreetingResult(
            () =>
            {
                CheckOutTimeEvent();
            });
        }
        else if( SaveDataManager.temp_togerther_cnt > 0 )
        {
            // マイサポ一緒の結果を表示したら再起
            DialogManager.Instance.OpenTogertherResult(
            () =>
            {
                CheckOutTimeEvent();
            });
        }
        else if( SaveDataManager.temp_cheer_cnt > 0 )
        {
            // マイサポ応援結果を表示したら再起
            DialogManager.Instance.OpenCheerResult(
            () =>
            {
                CheckOutTimeEvent();
            });
        }
        else
        {
            // With nothing left to show, chaining ends, the fade closes and the login navigator
            // opens.
            DialogManager.Instance.ChainSet(false);
            DialogManager.Instance.CloseFade();
            DialogManager.Instance.OpenNavigator(() =>
            {
            }, ExcelData_Navigator.SceneType.LogIn);
        }
    }

    public override void DoUpdate()
    {
        // Forwards the update to every layout panel, active or not, and then to home_obj.
        foreach (var o in this.array_obj_layout)
        {
            o.DoUpdate();
        }
        this.home_obj.DoUpdate();
    }

    public override void DoInit()
    {
        foreach (var o in this.array_obj_layout)
        {
            o.DoInit();
        }
        this.home_obj.DoInit();

        // Auto-save is turned on only after the panels and home_obj have initialised.
        SaveDataManager.IsAutoSave = true;
    }
    #endregion

    #region BaseMethod
    void Awake()
    {
        base.Awake();
        // The title scene object is hidden as soon as this scene wakes.
        Scene_Title.Instance.gameObject.SetActive(false);
    }

    void Start()
    {
        // The five shared windows are registered with TaskManager first; this object registers
        // itself only after the home root and layout are set up.
        TaskManager.Add(Window_Item.Instance);
        TaskManager.Add(Window_Equip.Instance);
        TaskManager.Add(Window_Log.Instance);
        TaskManager.Add(Window_SkillLog.Instance);
        TaskManager.Add(Window_PlayerStatus.Instance);
        PlayerManager.CalcEquipStatus(false);

        MainGameManager.Instance.SetUp();

        SetRoot(Root.Home);

        // OnClickHome goes through SetCurrentLayout, so startup already saves and may run the
        // day-change and navigator checks.
        OnClickHome();

        TaskManager.Add(this);

		// 非出力モード以外は広告を表示
        AdManager.Instance.RefreshNativeAd();
        // The native ad is refreshed in every case, but the bottom banner appears only when the
        // no-ads flag is off.
        if (SaveDataManager.IsNoAds == false)
        {
			AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM,true);
		}

        // 最初のダイアログはロード後に出したいのでここで
        if (CommonLib.Singleton<SaveDataManager>.Instance.GetTutorialData((int)Tutorial.DUNGEON) <= 0)
        {
            // Until the dungeon tutorial is recorded, startup goes straight into event dungeon
            // list 22 at stage 0, area 0 instead of the home screen.
            var dData = DatabaseManager.DungeonAreaEvent.GetList(22);
            MainGameManager.Instance.SetDungeonArea(Layout_Quest.DungeonType.Event, dData, 0, 0);
            MainGameManager.Instance.SetTipsLoad();
        }
        else if (PlayerPrefs.GetInt("SAVE_IS_ENTER") == 1)
        {
            ExcelData_DungeonArea.DungeonAreaList dData = null;
            Layout_Quest.DungeonType dType = Layout_Quest.DungeonType.Normal;
            // A saved run is looked up by name among normal areas first and then among event
            // areas; the fallback also switches the type to Event.
            dData = DatabaseManager.DungeonArea.GetListAtName(PlayerPrefs.GetString("SAVE_DUNGEON_NAME"));
            if (dData == null)
            {
                dData = DatabaseManager.DungeonAreaEvent.GetListAtName(PlayerPrefs.GetString("SAVE_DUNGEON_NAME"));
                dType = Layout_Quest.DungeonType.Event;
            }
            // The saved text is "area,stage": for example, "3,5" gives now_area 3 and now_stage 5,
            // which SetDungeonArea receives stage first. Text with fewer than two parts, or parts
            // that are not numbers, throws from the index or from int.Parse.
            string[] area_stage = PlayerPrefs.GetString("SAVE_AREA_STAGE").Split(',');
            int now_stage = int.Parse(area_stage[1]);
            int now_area = int.Parse(area_stage[0]);
            MainGameManager.Instance.SetDungeonArea(dType, dData, now_stage, now_area);
            MainGameManager.Instance.SetTipsLoad();
        }
        else
        {
            // Only this plain home start plays the home music, fades, and runs CheckOutTimeEvent
            // after the fade wait; the dungeon paths do not run that chain here.
            CommonLib.Singleton<AudioManager>.Instance.PlayBgm(AudioManager.BGM.Home, true);
            ScreenManager.FadeIn(0.3f, ScreenManager.FadeColor.Black);
            ScreenManager.WaitFadeAfterExec(() => {
                ScreenManager.SetLoadTips(false);
                ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);
                CheckOutTimeEvent();
            });
            CommonLib.Singleton<Layout_Shop>.Instance.CheckNoAds_Calc();
        }
    }
    #endregion


    #region implements

    #region Override_IBackEvent
    public override bool DoBack()
    {
        // Only the home root handles the back key here; for other roots DoBack returns false.
        switch (current_root)
        {
            case Root.Home:
                // Active panels are asked first, and the first one whose DoBack returns true
                // consumes the key.
                foreach (var o in array_obj_layout)
                {
                    if (o.gameObject.activeSelf)
                    {
                        if (o.DoBack())
                        {
                            return true;
                        }
                    }
                }

                // Away from the Home layout, back is always consumed, but it switches to Home only
                // while no dialog is shown.
                if (current_layout != Layout.Home)
                {
                    if(!DialogManager.Instance.IsShowDialog()) 
                        OnClickHome();
                    return true;
                }
                else
                {
                    // On the Home layout, back shows the end ad and is consumed while this object
                    // is active; otherwise it falls through to false.
                    if (gameObject.activeSelf)
                    {
                        AdManager.Instance.ShowEnd();
                        return true;
                    }
                }
                break;
        }

        return false;
    }
    #endregion
    #endregion
}
