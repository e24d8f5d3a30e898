// The scene "Title" (build index 0): the objects of the game's scene, wired as the editor holds them.
// References that the code indexes by meaning are wired here; every other one is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

public static class TitleScene
{
	// 並びに意味のある配列の要素数
	static readonly Dictionary<string, int> counts = new Dictionary<string, int>
	{
		{ "Scene_Home.array_sp_frame", 10 },
		{ "DialogCommonMessage.array_root", 5 },
		{ "DialogWebView.webViewList", 4 },
		{ "DialogSortSetting.array_sp_frame", 5 }, { "DialogSortSetting.array_button", 5 },
		{ "UiMainGame.array_sp_menu_frame", 5 }, { "UiMainGame.array_sp_menu_caption", 5 },
		{ "UiMainGame.array_menu_button_col", 5 }, { "UiMainGame.array_col_menu", 5 }, { "UiMainGame.array_danger_frame", 2 },
		{ "Window_WeaponSet.array_root_weapon", 3 }, { "Window_WeaponSet.array_sp_frame", 3 },
		{ "Window_WeaponSet.array_slider_sp", 3 }, { "Window_WeaponSet.array_col_weapon", 3 },
		{ "Window_Equip.array_button_slot", 8 }, { "Window_Equip.array_sp_slot_frame", 8 },
		{ "Window_Item.array_sp_tab", 2 },
		{ "Window_Parameter.array_label_status", 7 }, { "Window_Parameter.array_label_fx", 7 },
		{ "Layout_Alloc.array_label_add", 7 }, { "Layout_Alloc.array_button_add", 7 }, { "Layout_Alloc.array_button_sub", 7 },
		{ "Layout_BattlePlayerStatus.array_sp_aliment", 5 },
		{ "EnemyDataInfo.array_sp_aliment", 5 }, { "EnemyDataInfo.array_sp_debuff", 5 },
		{ "Layout_Bar.array_sp_tab", 4 }, { "Layout_Bar.array_label_tab", 4 },
		{ "Layout_LegionBranch.array_sp_tab", 4 }, { "Layout_LegionBranch.array_label_tab", 4 },
		{ "Layout_Gacha.array_obj_root", 3 }, { "Layout_Gacha.array_item", 11 },
		{ "Layout_Shop.array_button_iab", 5 },
		{ "Layout_Select.array_label_up", 5 },
		{ "Item_Detail.array_label_skill_name", 3 }, { "Item_Detail.array_label_skill_text", 3 },
		{ "Quest_Friend_Row.array_weapon_item", 3 }, { "Quest_Friend_Row.array_label_lv", 3 }, { "Quest_Friend_Row.array_friend_obj", 2 },
		{ "OtherPlayer_List_Row.array_obj_root_button", 4 },
		{ "TitleAnimation.charaList", 2 }, { "TitleAnimation.moveList", 2 },
		{ "ColosseumBattle.array_player", 5 }, { "ColosseumBattle.array_rival", 5 },
		{ "ColosseumSetting.array_piece", 5 }, { "ColosseumAnimeEffect.Effect", 6 },
		{ "GachaManager.array_obj_sphere", 4 },
	};

	public static void Build()
	{
		SceneBuilder.Counts = counts;
		SceneBuilder.Refs = Prefabs();
		var b = new SceneBuilder();

		// カメラとライト
		var cam_root = b.Root("Root_MainCamera");
		var cam = b.Child(cam_root, "Main Camera");
		cam.tag = "MainCamera";
		// ルートの少し後ろから前を見る (足元の拾い物とドロップが画面に入り、タップの届く 30 以内)
		cam.transform.localPosition = new Vector3(0f, 0f, -15f);
		b.Add<Camera>(cam);
		b.Add<Animator>(cam);
		b.Add<Grayscale>(cam).enabled = false;
		b.Root("Light_Directional");

		// 常駐するマネージャ
		var sys = Managers(b);
		b.Add<ColosseumAudio>(b.Child(sys, "ColosseumAudio"));
		b.Add<InputManager>(b.Child(sys, "InputManager"));
		b.Add<SkillManager>(b.Child(sys, "SkillManager"));
		b.Add<BattleManager>(b.Child(sys, "BattleManager"));
		b.Add<EnemyBehaviorManager>(b.Child(sys, "EnemyBehaviorManager"));
		var enemy = b.Child(sys, "EnemyManager");
		b.Add<EnemyManager>(enemy, ("obj_root_enemy", b.Child(enemy, "Root_Enemy")), ("obj_root_shadow", b.Child(enemy, "Root_Shadow")));
		var main_game = b.Child(sys, "MainGameManager");
		b.Add<MainGameManager>(main_game, ("obj_root_map", b.Child(main_game, "Root_Map")), ("obj_root_dynamic", b.Child(main_game, "Root_Dynamic")));

		// UI
		var ui = b.Root("UI Root");
		b.Add<UIRoot>(ui);
		b.Add<Camera>(ui);
		var ui_camera = b.Add<UICamera>(ui);
		var panel = b.Child(ui, "Panel");
		b.Add<UIPanel>(panel);
		var screen = b.Add<ScreenManager>(ui, ("obj_panel_root", panel), ("sp_fade", Sprite(b, ui, "Fade", false)),
			("obj_touch_block", b.Child(ui, "TouchBlock", false)), ("obj_load_tips", b.Child(ui, "LoadTips", false)));

		Title(b, panel, Home(b, panel));
		Dialogs(b, panel);
		b.Done();

		// どこからも登録されないマネージャをタスクに登録する (DialogManager は自分で登録する)
		TaskManager.Add(ItemManager.Instance);
		// クエスト中に開いたアイテム・装備のウィンドウは、戻るキーをメニューより先に受け取る (Scene_Home の登録は二重にならない)
		TaskManager.Add(Window_Item.Instance);
		TaskManager.Add(Window_Equip.Instance);
		TaskManager.Add(MainGameManager.Instance);
		TaskManager.Add(InputManager.Instance);
		TaskManager.Add(BattleManager.Instance);
		TaskManager.Add(EnemyManager.Instance);
		TaskManager.Add(PlayerManager.Instance);
	}

	// セーブ・プレイヤー・所持品・通信・音・広告のマネージャ (通信テストの画面も使う)
	public static GameObject Managers(SceneBuilder b)
	{
		var sys = b.Root("System");
		b.Add<SaveDataManager>(b.Child(sys, "SaveDataManager"));
		b.Add<PlayerManager>(b.Child(sys, "PlayerManager"));
		// 所持品の詳細 (暗幕と詳細の窓) はパネルの下。パネルの透明度で開け閉めする
		var item = b.Child(sys, "ItemManager");
		var item_panel = b.Child(item, "root_panel");
		b.Add<ItemManager>(item, ("root_panel", item_panel), ("sp_fade", Sprite(b, item_panel, "sp_fade")), ("item_detail", b.Child(item_panel, "item_detail")));
		b.Add<NiftyNetwork>(b.Child(sys, "NiftyNetwork"));
		b.Add<AudioManager>(b.Child(sys, "AudioManager"));
		// 広告は根に置く (自分を DontDestroyOnLoad で残す)。ネイティブ広告の枠の読み込み画面 (自社広告を出す) はその下で共に残る
		var ad = b.Root("AdManager");
		b.Add<AdManager>(ad, ("mImNativeAdParam", new AdManager.NATIVE_AD_PARAM { mAdObj = b.Add<Layout_LoadingAd>(b.Child(ad, "Layout_LoadingAd", false)) }),
			("mNativeHouseAd", new[] { new Texture2D(), new Texture2D() }), ("mNativeHouseAdEn", new[] { new Texture2D(), new Texture2D() }));
		return sys;
	}

	static GameObject Sprite(SceneBuilder b, GameObject parent, string name, bool active = true)
	{
		var go = b.Child(parent, name, active);
		b.Add<UISprite>(go);
		return go;
	}

	static UIButton Button(SceneBuilder b, GameObject parent, string name, MonoBehaviour target, string method, params int[] args)
	{
		var go = b.Child(parent, name);
		b.Add<BoxCollider>(go);
		var button = b.Add<UIButton>(go);
		var d = new EventDelegate(target, method);
		if (args.Length > 0)
		{
			d.parameters[0].value = args[0];
		}
		button.onClick.Add(d);
		return button;
	}

	// タイトル: オープニング、タイトルアニメ、登録画面
	static void Title(SceneBuilder b, GameObject panel, GameObject home)
	{
		var root = b.Child(panel, "Title");
		var title = b.Add<Scene_Title>(root, ("obj_home", home));
		var anim_obj = b.Child(root, "TitleAnimation");
		var anim = b.Add<TitleAnimation>(anim_obj);
		var start = Button(b, anim_obj, "StartButton", title, "OnClickStart").gameObject;
		b.Add<UIWidget>(start);
		SceneBuilder.Set(anim, "buttonObject", start);
		SceneBuilder.Set(anim, "logoTexture", b.Add<UITexture>(b.Child(anim_obj, "Logo")));
		var story = EngineHost.NewPrefab("StoryLabel");
		story.AddComponent<UILabel>();
		b.Add<TitleOpening>(b.Child(root, "TitleOpening"), ("titleAnim", anim), ("storyLabel", story), ("textSpeed", 60f),
			("texFadeList", new TitleOpening.TextureFade[0]));

		var reg = b.Child(root, "Register", false);
		SceneBuilder.Set(title, "obj_register", reg);
		for (int i = 0; i < 6; i++)
		{
			Button(b, reg, "Team" + i, title, "OnClickTeam", i);
		}
		var input = b.Add<UIInput>(b.Child(reg, "InputName"));
		SceneBuilder.Set(title, "input_name", input);
		Button(b, reg, "OK", title, "OnClickRegister");

		// 引き継ぎ: スタートの横のボタンと ID の入力画面
		Button(b, anim_obj, "TakeOverButton", title, "OnClickTakeOver");
		var take_over = b.Child(root, "TakeOver", false);
		SceneBuilder.Set(title, "obj_take_over", take_over);
		SceneBuilder.Set(title, "input_take_over", b.Add<UIInput>(b.Child(take_over, "InputId")));
		Button(b, take_over, "OK", title, "OnClickTakeOverOk");
	}

	// ホーム: レイアウト、ウィンドウ、メインゲームと闘技場のルート
	static GameObject Home(SceneBuilder b, GameObject panel)
	{
		var home = b.Child(panel, "Home", false);
		var root_home = b.Child(home, "Root_Home");
		var root_main = b.Child(home, "Root_MainGame", false);
		var root_colosseum = b.Child(home, "Root_Colosseum", false);
		var common = b.Child(home, "Panel_Common");

		var layouts = new CommonLib.BaseTask[]
		{
			b.Add<Layout_Home>(b.Child(root_home, "Layout_Home")),
			b.Add<Layout_Quest>(b.Child(root_home, "Layout_Quest", false)),
			b.Add<Layout_Item>(b.Child(root_home, "Layout_Item", false)),
			b.Add<Layout_Shop>(b.Child(root_home, "Layout_Shop", false)),
			b.Add<Layout_Gacha>(b.Child(root_home, "Layout_Gacha", false)),
			b.Add<Layout_Etc>(b.Child(root_home, "Layout_Etc", false)),
			b.Add<Layout_Colosseum>(b.Child(root_home, "Layout_Colosseum", false)),
			b.Add<Layout_Bar>(b.Child(root_home, "Layout_Bar", false)),
			b.Add<Layout_LegionBranch>(b.Child(root_home, "Layout_LegionBranch", false)),
			b.Add<Layout_Debug>(b.Child(root_home, "Layout_Debug", false)),
		};
		// 闘技場のメニューと対戦相手のリスト、地方支部のリストと応援 (スクロールビューはリストの中)
		var colosseum_layout = layouts[(int)Scene_Home.Layout.Colosseum].gameObject;
		var opponent_list = b.Child(colosseum_layout, "Root_OpponentList");
		var opponent_scroll = b.Child(opponent_list, "ScrollView");
		var opponent_dummy = b.Child(opponent_scroll, "_dummy");
		b.Add<Layout_Colosseum>(colosseum_layout, ("obj_root_menu_list", b.Child(colosseum_layout, "Root_MenuList")), ("obj_root_opponent_list", opponent_list),
			("scroll_view", opponent_scroll), ("sp_dummy", opponent_dummy), ("col_dummy", opponent_dummy));
		var legion_layout = layouts[(int)Scene_Home.Layout.LegionBranch].gameObject;
		var legion_list = b.Child(legion_layout, "Layout_List");
		var legion_scroll = b.Child(legion_list, "ScrollView");
		var legion_dummy = b.Child(legion_scroll, "_dummy");
		var legion_cheer = b.Child(legion_layout, "Layout_Cheer", false);
		b.Add<Layout_LegionBranch>(legion_layout, ("obj_layout_list", legion_list), ("obj_layout_cheer", legion_cheer), ("scroll_view", legion_scroll),
			("sp_dummy", legion_dummy), ("col_dummy", legion_dummy), ("input_name", b.Child(legion_cheer, "InputName")));
		var select = b.Child(layouts[(int)Scene_Home.Layout.Item].gameObject, "Layout_Select", false);
		b.Add<Layout_Select>(select);
		SceneBuilder.Set(layouts[(int)Scene_Home.Layout.Item], "dialog_sale",
			b.Add<DialogSaleCation>(b.Child(layouts[(int)Scene_Home.Layout.Item].gameObject, "DialogSaleCation", false)));
		// ガチャのレア度の絵 (演出がアトラスから絵の大きさを読む)
		var gacha_atlas = EngineHost.NewPrefab("Atlas_Gacha").AddComponent<UIAtlas>();
		foreach (var r in new[] { "gacha_N", "gacha_R", "gacha_HR", "gacha_SR" })
		{
			gacha_atlas.spriteList.Add(new UISpriteData { name = r, width = 240, height = 120 });
		}
		var gacha_rarity = Sprite(b, layouts[(int)Scene_Home.Layout.Gacha].gameObject, "sp_rarity");
		gacha_rarity.GetComponent<UISprite>().atlas = gacha_atlas;
		SceneBuilder.Set(layouts[(int)Scene_Home.Layout.Gacha], "sp_rarity", gacha_rarity);
		// ガチャのメニューと連続ガチャのボタン (2 回分に満たないと当たり判定が切れる)
		var gacha = layouts[(int)Scene_Home.Layout.Gacha];
		var gacha_menu = b.Child(gacha.gameObject, "root_menu");
		b.Add<Layout_Gacha>(gacha.gameObject, ("root_menu", gacha_menu),
			("col_multi_fp", Button(b, gacha_menu, "MultiFp", gacha, "OnClickFriendMulti").gameObject),
			("col_multi_orb", Button(b, gacha_menu, "MultiOrb", gacha, "OnClickCurrencyMulti").gameObject));
		// その他の引き継ぎ画面: ID、ON/OFF、切り替えとコピーのボタン
		var etc = layouts[(int)Scene_Home.Layout.Etc];
		var etc_take_over = b.Child(etc.gameObject, "TakeOver", false);
		b.Add<Layout_Etc>(etc.gameObject, ("obj_take_over", etc_take_over), ("label_take_over_id", b.Child(etc_take_over, "label_take_over_id")),
			("label_take_over_flg", b.Child(etc_take_over, "label_take_over_flg")));
		Button(b, etc_take_over, "SwitchButton", etc, "OnClickTakeOverSwitch");
		Button(b, etc_take_over, "CopyButton", etc, "OnClickTakeOverCopy");

		var window_item = b.Child(common, "Window_Item");
		b.Add<Window_Item>(window_item);
		b.Add<Window_Equip>(b.Child(common, "Window_Equip"));
		var player_status = b.Add<Window_PlayerStatus>(b.Child(common, "Window_PlayerStatus"));
		// ステータス画面: 振り分けのタブと称号のタブ (称号の一覧はスクロールビューの中)
		var parameter = b.Child(player_status.gameObject, "DialogParameter", false);
		var alloc_tab = b.Child(parameter, "Alloc");
		var nickname_tab = b.Child(parameter, "Nickname", false);
		b.Add<DialogParameter>(parameter, ("obj_alloc", alloc_tab), ("obj_nickname", nickname_tab), ("layout_alloc", b.Child(alloc_tab, "Layout_Alloc")),
			("scroll_view", b.Child(nickname_tab, "ScrollView")), ("label_current_nickname", b.Child(nickname_tab, "label_current_nickname")),
			("label_current_text", b.Child(nickname_tab, "label_current_text")));
		SceneBuilder.Set(player_status, "dialog_parameter", parameter);
		var menu = b.Child(home, "Menu_Home");
		var scene_home = b.Add<Scene_Home>(home, ("array_obj_layout", layouts), ("obj_item_window", window_item), ("obj_panel_common", common),
			("obj_root_home", root_home), ("obj_root_maingame", root_main), ("obj_root_colosseum", root_colosseum), ("obj_menu_home", menu));
		foreach (var m in new[] { "OnClickHome", "OnClickQuest", "OnClickItem", "OnClickShop", "OnClickGacha", "OnClickEtc", "OnClickColosseum", "OnClickBar", "OnClickLegionBranch", "OnClickDebug" })
		{
			Button(b, menu, m.Substring(7), scene_home, m);
		}

		// メインゲーム (ダンジョン) の UI
		var ui_main = b.Child(root_main, "UiMainGame");
		// 戦闘のターゲットカーソル: 動く的 (当たり判定と絵) と空振りの面
		var cursor = b.Child(ui_main, "TargetCursor");
		var target = b.Child(cursor, "Target");
		var blank = b.Child(cursor, "Blank");
		b.Add<BoxCollider>(target);
		b.Add<BoxCollider>(blank);
		b.Add<TargetCursor>(cursor, ("obj_tex_target", target), ("sp_target", target), ("call_target", target),
			("obj_sp_blank", blank), ("call_blank", blank));
		var layout_clear = b.Add<Layout_Clear>(b.Child(ui_main, "Layout_Clear"));
		// ボーナス (広告で 2 倍) のダイアログは閉じた状態で置く
		SceneBuilder.Set(layout_clear, "dialog_bonus", b.Child(layout_clear.gameObject, "dialog_bonus", false));
		b.Add<UiMainGame>(ui_main, ("layout_clear", layout_clear),
			("layout_gameover", b.Add<Layout_GameOver>(b.Child(ui_main, "Layout_GameOver"))), ("target_cursor", cursor));
		// 敵の名前・HP・属性は敵のルートの下 (戦闘の外では消える)
		// 必殺技名は root_name の下 (技の後で消える)
		var root_enemy = b.Child(ui_main, "root_enemy");
		var deathblow = b.Child(ui_main, "layout_deathblow");
		var deathblow_name = b.Child(deathblow, "root_name");
		b.Add<UiMainGame>(ui_main, ("root_enemy", root_enemy), ("label_enemy_name", b.Child(root_enemy, "label_enemy_name")),
			("slider_enemy_hp", b.Child(root_enemy, "slider_enemy_hp")), ("sp_enemy_element", b.Child(root_enemy, "sp_enemy_element")),
			("layout_deathblow", b.Add<Layout_Deathblow>(deathblow, ("root_name", deathblow_name), ("label_name", b.Child(deathblow_name, "label_name")),
				("widget_name", deathblow_name))));
		b.Add<Window_Log>(b.Child(ui_main, "Window_Log"));
		// スキルログの行は一つの物: その上の UIWidget と SkillLogUnit (消えると空き)、下に文字と枠
		var skill_log = b.Child(ui_main, "Window_SkillLog");
		var log_rows = new UIWidget[3];
		var log_frames = new UISprite[3];
		var log_units = new SkillLogUnit[3];
		for (int i = 0; i < log_rows.Length; i++)
		{
			var row = b.Child(skill_log, "Log" + i);
			log_rows[i] = b.Add<UIWidget>(row);
			log_units[i] = b.Add<SkillLogUnit>(row, ("label", b.Child(row, "label")));
			log_frames[i] = b.Add<UISprite>(b.Child(row, "sp_frame"));
		}
		b.Add<Window_SkillLog>(skill_log, ("array_root_widget", log_rows), ("array_sp_frame", log_frames), ("array_log", log_units));
		var weapon_set = b.Child(ui_main, "Window_WeaponSet");
		var layout_menu = b.Add<Layout_Menu>(b.Child(weapon_set, "Layout_Menu", false));
		// 取得アイテムのページはスクロールビューのグリッドの下に "0", "1", "2" の名で並ぶ (中央に来たページの名が番号)
		var menu_scroll = b.Child(layout_menu.gameObject, "ScrollView");
		var menu_grid = b.Child(menu_scroll, "Grid");
		b.Add<Layout_Menu>(layout_menu.gameObject, ("scroll_view", menu_scroll), ("onCenter", menu_grid),
			("array_obj_root", new[] { b.Child(menu_grid, "0"), b.Child(menu_grid, "1"), b.Child(menu_grid, "2") }));
		var window_weapon = b.Add<Window_WeaponSet>(weapon_set, ("layout_menu", layout_menu));
		// メニューのリタイアボタン
		SceneBuilder.Set(layout_menu, "col_retire_button", Button(b, layout_menu.gameObject, "RetireButton", window_weapon, "OnClick_Retire").gameObject);
		// 行動ボタン: 前進と攻撃は一つの当たり判定 (灰色のときは切れる)、左右は曲がれるときだけ出る。押すと ColMessage が行動を呼ぶ
		var action = b.Child(ui_main, "Layout_ActionButton");
		var col_center = b.Child(action, "col_center");
		var move_left = b.Child(action, "root_move_left");
		var move_right = b.Child(action, "root_move_right");
		var col_left = b.Child(move_left, "col_move_left");
		var col_right = b.Child(move_right, "col_move_right");
		b.Add<UiMainGame>(ui_main, ("col_center_button", col_center), ("root_move_left", move_left), ("root_move_right", move_right),
			("col_move_left", col_left), ("col_move_right", col_right));
		b.Add<Layout_ActionButton>(action, ("array_col_center", new[] { b.Add<ColMessage>(col_center) }),
			("array_col_left", new[] { b.Add<ColMessage>(col_left) }), ("array_col_right", new[] { b.Add<ColMessage>(col_right) }));

		// 闘技場
		var colosseum = b.Child(root_colosseum, "Colosseum");
		b.Add<ColosseumBase>(colosseum);
		b.Add<ColosseumManager>(colosseum, ("setting", b.Add<ColosseumSetting>(b.Child(colosseum, "Setting", false))),
			("battle", b.Add<ColosseumBattle>(b.Child(colosseum, "Battle", false))));
		return home;
	}

	// ダイアログ (閉じた状態で置く)
	public static void Dialogs(SceneBuilder b, GameObject panel)
	{
		var root = b.Child(panel, "Dialogs");
		var manager = b.Add<DialogManager>(root);
		var types = new[] { typeof(DialogCommonMessage), typeof(DialogNavigator), typeof(DialogWebView), typeof(DialogItemBuy),
			typeof(DialogCollectivelyReceive), typeof(DialogBeta), typeof(DialogSystemSetting), typeof(DialogColosseumResult),
			typeof(DialogGreetingResult), typeof(DialogTogertherResult), typeof(DialogCheerResult), typeof(DialogNetworkConnect) };
		var fields = new[] { "dialog_common_message", "dialog_navigator", "dialog_web_view", "dialog_item_buy", "dialog_collectively_receive",
			"dialog_beta", "dialog_system_setting", "dialog_colosseum_result", "dialog_greeting_result", "dialog_togerther_result",
			"dialog_cheer_result", "dialog_network_connect" };
		for (int i = 0; i < types.Length; i++)
		{
			var go = b.Child(root, types[i].Name, false);
			SceneBuilder.Set(manager, fields[i], go.AddComponent(types[i]));
		}
		// 購入ボタン (足りないと当たり判定が切れる)
		var item_buy = manager.dialog_item_buy;
		SceneBuilder.Set(item_buy, "col_button_buy", Button(b, item_buy.gameObject, "BuyButton", item_buy, "OnClickBuy").gameObject);
		var cheer_row = Row<CheerResultRow>();
		SceneBuilder.Set(manager.dialog_cheer_result, "prefab_cheer_row", cheer_row);
		SceneBuilder.Set(manager.dialog_collectively_receive, "prefab_cheer_row", cheer_row);
		var web = manager.dialog_web_view;
		var views = new UniWebView[4];
		// 各ウェブビューのページはエディタで入れたもの (DialogWebView.urlList と同じ並び)
		var urls = (string[])typeof(DialogWebView).GetField("urlList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(web);
		for (int i = 0; i < views.Length; i++)
		{
			var holder = b.Child(b.Child(web.gameObject, "WebRoot" + i), "Holder");
			views[i] = b.Add<UniWebView>(b.Child(holder, "WebView"), ("url", urls[i]));
		}
		SceneBuilder.Set(web, "webViewList", views);
	}

	// Resources.Load と PrefabManager が渡すプレハブ、リストの行のプレハブ
	static Dictionary<string, Object> Prefabs()
	{
		var refs = new Dictionary<string, Object>
		{
			{ "Layout_Quest.prefab_dungeon_row", Row<Quest_Dungeon_Row>() },
			{ "Layout_Quest.prefab_area_row", Row<Quest_Area_Row>() },
			{ "Layout_Quest.prefab_friend_row", Row<Quest_Friend_Row>() },
			{ "Layout_Colosseum.prefab_opponent_row", Row<Opponent_List_Row>() },
			{ "Layout_LegionBranch.prefab_mission", Row<Mission_Row>() },
			{ "Layout_LegionBranch.prefab_present", Row<Present_Row>() },
			{ "Layout_Bar.prefab_row", Row<OtherPlayer_List_Row>() },
			{ "DialogParameter.prefab_row", Row<DialogParameterNicknameRow>() },
			{ "Layout_Shop.prefab_row", Row<Shop_ItemList_Row>() },
		};
		Prefab<Inventory_Item_Row>("Prefab/Inventory_Item_Row", true);
		Prefab<ItemUnit>("Prefab/ItemUnit", true);
		Prefab<Inventory_Temp_Row>("Prefab/Inventory_Temp_Row", false);
		Prefab<Effect_MonsterSphere>("Effect/Effect_Monster_Shpere", false);
		Prefab<Effect_SphereGet>("Effect/Effect_Sphere_Get", false);
		Prefab<Effect_Strength_Material>("Effect/Effect_Strength_Material", false);
		Prefab<Effect_DamageFont>("Effect/Effect_Damage_Font", false);
		Prefab<Effect_GetItem>("Effect/Effect_Get_Item", false);
		Prefab<Effect_TuchMask>("Effect/Effect_TouchMask", false);
		// ガチャの演出 (球はレア度順、割れるエフェクト)
		Prefab<GachaManager>("Home/GachaAnimator_Frend", false);
		Prefab<GachaManager>("Home/GachaAnimator_Orb", false);
		var chest = Prefab<TreasureChest>("Dungeon/FieldObject/treasureChest", true);
		chest.AddComponent<Animator>();
		Pick(chest);
		Prefab<CoinAnimationScript>("Dungeon/FieldObject/coinBag", true).AddComponent<Animator>();
		foreach (var e in new[] { "fire", "water", "wind", "dark", "light" })
		{
			var sphere = Prefab<MonsterSphere>("Dungeon/FieldObject/monsterSphere_" + e, true);
			sphere.AddComponent<Animator>();
			Pick(sphere);
		}
		Dungeon();
		Minigame();
		return refs;
	}

	// DungeonMap が読むダンジョンの 3D モデル (種類ごとのフォルダに同じ名前で置く)
	static readonly string[] dungeon_models =
	{
		"straight", "bend", "T", "NoPasage", "door", "boss_room", "rock_top01", "rock_top02", "rock_under01", "rock_under02",
		"rock_under03", "rock_under04", "tree", "tree05", "grass01", "grass02", "grass03", "grass04", "grass05", "grass2",
		"candlestick", "anubisStatue", "pillar", "pillar_0", "pillar_1", "pillar01", "pillar02", "pillar01_ivy", "pillar02_ivy",
		"window", "TorchRight", "TorchLeft", "block01", "block02", "sun", "rockframe", "rock01", "rock02", "rock03", "rock04",
	};

	static void Dungeon()
	{
		foreach (var dir in new[] { "Cave", "Forest", "Temple", "Desert", "Tower", "Remains", "River" })
		{
			var path = "Dungeon/" + dir + "/";
			Prefab<ParticleSystem>(path + "mapEffect", false);
			foreach (var name in dungeon_models)
			{
				var model = Model(path + name);
				if (name == "door")
				{
					model.AddComponent<Animator>();
				}
			}
		}
		// 川の床は水面を子に持つ
		foreach (var name in new[] { "straight", "bend", "T", "NoPasage" })
		{
			Mesh((GameObject)Resources.Load("Dungeon/River/" + name), "River_river");
		}
		Model("Dungeon/FieldObject/torch");
		// タップで拾うもの (InputManager が "_3D" レイヤーの箱に当てて名前で見分ける)
		for (int i = 0; i < 5; i++)
		{
			Pick(Model("Dungeon/FieldObject/crystal" + i));
			Pick(Model("Dungeon/FieldObject/crystal_big" + i));
		}
		Pick(Model("Dungeon/FieldObject/pot"));
		foreach (var name in new[] { "coinGetEffect_Few", "coinGetEffect_Medium", "coinGetEffect_Many" })
		{
			Pick(Prefab<CoinAnimationScript>("Dungeon/FieldObject/" + name, true));
		}
		// 硬貨の演出は 1 枚ごとに跳ねる面と光の柱を子に持つ
		foreach (var name in new[] { "coinGetEffect_Few", "coinGetEffect_Medium", "coinGetEffect_Many", "coinBag" })
		{
			var prefab = (GameObject)Resources.Load("Dungeon/FieldObject/" + name);
			var coins = new GameObject[3];
			for (int i = 0; i < coins.Length; i++)
			{
				coins[i] = new GameObject("coin" + i);
				coins[i].transform.SetParent(prefab.transform, false);
				Mesh(coins[i], "coinMesh");
				new GameObject("lightPillar").transform.SetParent(coins[i].transform, false);
			}
			SceneBuilder.Set(prefab.GetComponent<CoinAnimationScript>(), "coins", coins);
		}
	}

	// 闘技場のミニゲーム (神経衰弱): 窓の根に Window_Minigame と MiniGameMain。カード、ヘルプとクリアのダイアログは別のプレハブ
	static void Minigame()
	{
		var window = EngineHost.NewPrefab("Window_Minigame");
		var main_window = window.AddComponent<Window_Minigame>();
		var main = window.AddComponent<MiniGameMain>();
		PrefabButton(window, "HelpButton", main, "OpenHelpDialog");

		var card = EngineHost.NewPrefab("Concentration");
		var concentration = card.AddComponent<Concentration>();
		SceneBuilder.Set(concentration, "sp_card", card.AddComponent<UISprite>());
		SceneBuilder.Set(concentration, "button", PrefabButton(card, null, concentration, "OnClickCard"));

		var help = EngineHost.NewPrefab("Window_Minigame_Help");
		var help_window = help.AddComponent<Window_Minigame>();
		PrefabButton(help, "CloseButton", help_window, "OnClickClose");

		var clear = EngineHost.NewPrefab("ClearDialog");
		clear.AddComponent<Window_Minigame>();
		var clear_dialog = clear.AddComponent<ClearDialog>();
		SceneBuilder.Set(clear_dialog, "label_turn", PrefabChild(clear, "label_turn").AddComponent<UILabel>());
		PrefabButton(clear, "CloseButton", clear_dialog, "OnClickClose");

		// 配り先は 3 通りの並び (4x3, 3x4, 6x2)
		var anchors = new GameObject[3][];
		int[] columns = { 4, 3, 6 };
		for (int k = 0; k < anchors.Length; k++)
		{
			anchors[k] = new GameObject[12];
			for (int i = 0; i < anchors[k].Length; i++)
			{
				anchors[k][i] = PrefabChild(window, "anchor" + k + "_" + i);
				anchors[k][i].transform.localPosition = new Vector3((i % columns[k]) * 150f, -(i / columns[k]) * 200f, 0f);
			}
		}
		var start_text = PrefabChild(window, "label_start_text");
		start_text.AddComponent<UILabel>();
		start_text.transform.localScale = Vector3.zero;
		SceneBuilder.Set(main, "card_pref", concentration);
		SceneBuilder.Set(main, "minigame_main_window", main_window);
		SceneBuilder.Set(main, "help_dialog", help_window);
		SceneBuilder.Set(main, "card_stack", PrefabChild(window, "card_stack"));
		SceneBuilder.Set(main, "clearDialog", clear);
		SceneBuilder.Set(main, "label_start_text", start_text);
		SceneBuilder.Set(main, "label_rest_num", PrefabChild(window, "label_rest_num").AddComponent<UILabel>());
		SceneBuilder.Set(main, "munirinSprite", PrefabChild(window, "munirin").AddComponent<UISprite>());
		SceneBuilder.Set(main, "card_position_anchor", anchors[0]);
		SceneBuilder.Set(main, "card_position_anchor_2", anchors[1]);
		SceneBuilder.Set(main, "card_position_anchor_3", anchors[2]);
		EngineHost.RegisterResource("Home/Window_Minigame", window);
	}

	static GameObject PrefabChild(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// プレハブの中のボタン (name が null ならその物自身)
	static UIButton PrefabButton(GameObject parent, string name, MonoBehaviour target, string method)
	{
		var go = name == null ? parent : PrefabChild(parent, name);
		go.AddComponent<BoxCollider>();
		var button = go.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	// 絵の代わりに色を持つ面 (DungeonMap が sharedMaterial の色を塗る)。面はモデルの根に付く
	static GameObject Model(string path)
	{
		var go = EngineHost.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = go.name };
		EngineHost.RegisterResource(path, go);
		return go;
	}

	static void Mesh(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = name };
	}

	static void Pick(GameObject go)
	{
		if (go.GetComponent<BoxCollider>() == null)
		{
			go.AddComponent<BoxCollider>();
		}
		go.layer = LayerMask.NameToLayer("_3D");
	}

	// リストの行: 行のコンポーネント、当たり判定、登場の動き
	static GameObject Row<T>() where T : MonoBehaviour
	{
		var go = EngineHost.NewPrefab(typeof(T).Name);
		go.AddComponent<BoxCollider>();
		go.AddComponent<MotionTween>();
		SceneBuilder.Fill(go.AddComponent<T>());
		return go;
	}

	static GameObject Prefab<T>(string path, bool collider) where T : Component
	{
		var go = EngineHost.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
		if (collider)
		{
			go.AddComponent<BoxCollider>();
		}
		var c = go.AddComponent<T>();
		if (c is MonoBehaviour)
		{
			SceneBuilder.Fill(c);
		}
		EngineHost.RegisterResource(path, go);
		return go;
	}
}
