/// <summary>
/// Holds the game's Japanese user-facing text as public static string fields, grouped by screen:
/// scene captions, quest, shop and gacha prompts, battle log pieces, dungeon, dialog, mail,
/// purchase, friend and colosseum messages, plus the team descriptions. The class has no methods,
/// so every angle-bracket token such as &lt;num&gt;, &lt;enemy&gt; or &lt;price&gt; reaches the
/// reader unreplaced and must be filled in wherever the text is shown. Many battle strings begin
/// with a particle and hold no token, so the acting name has to be joined in front of them. The
/// fields are neither const nor readonly. The arrays are filled from fields declared above them
/// during static initialization, which runs in textual order.
/// </summary>
public static class StringTable
{
	//-----------------------------------------------------
	// 汎用
	//-----------------------------------------------------

	public static string PARAM_LEVEL	= "レベル"				;
	public static string PARAM_NONE		= "なし"				;
	


	//-----------------------------------------------------
	// シーン
	//-----------------------------------------------------

	public static string SCENE_CAPTION_HOME		= "ホームタウン";
	public static string SCENE_CAPTION_QUEST	= "クエスト"	;
	public static string SCENE_CAPTION_ITEM		= "所持品"		;
	public static string SCENE_CAPTION_SHOP		= "ショップ"	;
	public static string SCENE_CAPTION_ETC		= "その他"		;
	
	/// <summary>
	/// Five captions in the order home, quest, item, shop, other, so index 0 is the home caption
	/// and index 4 the other caption. The array copies the field references as they stand at
	/// initialization, so assigning a new string to SCENE_CAPTION_QUEST later leaves element 1
	/// unchanged. The array must stay below the five fields: moving it above them would fill it
	/// with nulls.
	/// </summary>
	public static string[]	SCENE_CAPTIONS 		= new string[]{
												SCENE_CAPTION_HOME	,
												SCENE_CAPTION_QUEST	,
												SCENE_CAPTION_ITEM	,
												SCENE_CAPTION_SHOP	,
												SCENE_CAPTION_ETC	,
											};


	//-----------------------------------------------------
	// ボタンレスポンス
	//-----------------------------------------------------

	//ベータ終了告知
	public static string	BETA_BLOCK_FUNC			=	"β版では利用できません\n正式版をお待ちください";
	/// <summary>
	/// The reward amounts 900 and 2000 are written into the text and are not tokens.
	/// </summary>
	public static string	BETA_NORMAL_REWARD		=	"β版プレイ称号\n900オーブ";
	public static string	BETA_CLEAR_REWARD		=	"β版プレイ称号\nβ版クリア称号\n2000オーブ";
	/// <summary>
	/// The doubled \n leaves a blank line between the clear message and the notice about added
	/// rewards.
	/// </summary>
	public static string	BETA_LAST_AREA_CLEAR       = "クリアおめでとうございます！\nベータ版でのノーマルダンジョンは\nここまでとなります\n\n正式版での特典が追加されましたので\n「その他」画面からご確認ください";
	
	// タイトル
	public static string	TITLE_OLD_VERSION		=	"新しいバージョンがあります\nアプリを更新して下さい"		;

	// メニューボタンカテゴリ
	public static string	LAYOUT_QUEST_CAPTION_DUNGEON	= "ダンジョン選択"					;
	public static string	LAYOUT_QUEST_CAPTION_EVENT	= "イベントダンジョン選択"				;
	public static string	LAYOUT_QUEST_CAPTION_AREA	= "エリア選択"						;
	public static string	LAYOUT_QUEST_CAPTION_FRIEND	= "同行者選択"						;
	public static string	LAYOUT_QUEST_CAPTION_CONFIRM= "開始確認"						;

	/// <summary>
	/// Forms a start/end pair with the next field. Each splits onto two lines at the \n.
	/// </summary>
	public static string	LAYOUT_QUEST_AD_LOADING_START = "クエスト\n読み込み中";
	public static string	LAYOUT_QUEST_AD_LOADING_END	= "クエスト\n読み込み完了"	;
	
	public static string	LAYOUT_COLOSSEUM_AD_LOADING_START = "コロシアム\n読み込み中";
	public static string	LAYOUT_COLOSSEUM_AD_LOADING_END	= "コロシアム\n読み込み完了"	;

	public static string	LAYOUT_QUEST_NO_FRIED		= "同行者なし"						;

	public static string	LAYOUT_QUEST_AREA_STAMINA	= "消費スタミナ"						;
	/// <summary>
	/// The two leading ideographic spaces pad the four-character label to six characters, the same
	/// width as the stamina label above it, so the two labels line up when stacked.
	/// </summary>
	public static string	LAYOUT_QUEST_AREA_FLOOR		= "　　フロア数"						;

	public static string	LAYOUT_QUEST_SWITCH_NORMAL	= "ノーマル"						;
	public static string	LAYOUT_QUEST_SWITCH_EVENT	= "イベント"						;

	public static string	LAYOUT_QUEST_WEEK_CHANGE		= "日付が変わりました\nダンジョン情報を読み込み直します"	;

	public static string	LAYOUT_QUEST_RESUME	= "クエストの中断データがあります\n\n再開しますか？"				;

	/// <summary>
	/// Same text as PARAM_NONE, but held in a separate field, so editing one leaves the other as it
	/// is.
	/// </summary>
	public static string	LAYOUT_QUEST_DUNGEON_TERMS_NONE			= "なし"														;
	public static string	LAYOUT_QUEST_DUNGEON_TERMS_SEARCH		= "一日一回限定\nモンスターの出現なし\n洞窟の最深部まで辿りつこう！"	;
	/// <summary>
	/// This entry and the boss entry end with a trailing \n, unlike the limited-time entries around
	/// them, so any text appended after them starts on a new line.
	/// </summary>
	public static string	LAYOUT_QUEST_DUNGEON_TERMS_FIX_WEPON	= "指定武器をひとつ以上装備している\n"							;
	public static string	LAYOUT_QUEST_DUNGEON_TERMS_BOSS			= "強敵モンスターのみ出現\n"								;
	public static string	LAYOUT_QUEST_DUNGEON_TERMS_WEEK_ORE	= "曜日限定\n各属性の鉱石獲得のチャンス！"					;
	public static string	LAYOUT_QUEST_DUNGEON_TERMS_WEEK_GOLD	= "曜日限定\n大量ゴールド獲得のチャンス！"					;
	public static string	LAYOUT_QUEST_DUNGEON_TERMS_EXPERIENCE	= "時間帯限定\n大量経験値獲得のチャンス！"					;
	public static string	LAYOUT_QUEST_DUNGEON_TERMS_REINBOW_ORE = "時間帯限定\n虹色鉱石獲得のチャンス！"					;
	public static string	LAYOUT_QUEST_DUNGEON_TERMS_ORE			= "一日一回限定\n各属性の鉱石獲得のチャンス！";

	/// <summary>
	/// Carries two tokens, &lt;dungeon&gt; and &lt;area&gt;. The \n puts the area on a second line.
	/// </summary>
	public static string LAYOUT_QUEST_DUNGEON_BOSS_AREA_RELEASE = "イベントダンジョン<dungeon>\n<area>が解放されました！";


	// 鍛冶屋
	public static string	LAYOUT_ITEM_CAPTION_SALE		=	"売却するアイテムを選択してください"		;
	public static string	LAYOUT_ITEM_CAPTION_STRENGTH	=	"ベース強化アイテムを選択してください"		;
	public static string	LAYOUT_ITEM_CATION_BASE_MAX	    =	"ベース強化アイテムは最大レベルです\n変更を行ってください"		;
	public static string	LAYOUT_ITEM_CAPTION_MATERIAL	=	"素材アイテムを選択してください"			;
	public static string	LAYOUT_ITEM_CAPTION_MONSTER	=	"素材モンスターを選択してください"			;

	/// <summary>
	/// The \n\n leaves a blank line before the confirmation question.
	/// </summary>
	public static string	LAYOUT_ITEM_MATERIAL_CATION	=	"HR以上のアイテムが\n素材に含まれています\n\n合成を開始しますか？"		;


	// 武器屋屋
	public static string	LAYOUT_ITEM_SHOP_STATUS_ATK		= "攻撃：" + "<num>";
	public static string	LAYOUT_ITEM_SHOP_STATUS_DEF		= "防御：" + "<num>";
	public static string	LAYOUT_ITEM_SHOP_STATUS_MAT		= "魔攻：" + "<num>";
	public static string	LAYOUT_ITEM_SHOP_STATUS_MDF		= "魔防：" + "<num>";
	public static string	LAYOUT_ITEM_SHOP_STATUS_SPD		= "敏捷：" + "<num>";
	
	
	/// <summary>
	/// Joins into a single string with the &lt;day&gt; token between the two fixed parts.
	/// </summary>
	public static string LAYOUT_ITEM_SHOP_ADS_DAYS = "残り" + "<day>" + "日";


	/// <summary>
	/// Carries three tokens, &lt;item&gt;, &lt;num&gt; and &lt;price&gt;, each on its own line.
	/// </summary>
	public static string	LAYOUT_ITEM_BUY_CATION = "<item> <num>個を\n<price>で\n購入しますか？";


	// 装備
	public static string	LAYOUT_EQUIP_CATION_MAIN_WEAPON = "武器が装備されていません\n武器は3つとも装備してください"	;


	// ガチャ
	public static string	LAYOUT_GACHA_MULTI_CAPTION			= "<cnt>" + "連ガチャ";
	public static string	LAYOUT_GACHA_NONE_MULTI				= "連続ガチャ";
	
	/// <summary>
	/// Single-draw confirmations take only the &lt;num&gt; cost. The multi-draw forms also take
	/// &lt;cnt&gt;.
	/// </summary>
	public static string	LAYOUT_GACHA_FRIEND_SINGLE_CONFIRM		= "<num>FPで\nフレンドガチャを引きますか？"						;
	public static string	LAYOUT_GACHA_FRIEND_MULTI_CONFIRM	= "<num>FPで\n<cnt>連フレンドガチャを引きますか？"					;
	public static string	LAYOUT_GACHA_ORB_SINGLE_CONFIRM		= "<num>オーブで\nオーブガチャを引きますか？"					;
	public static string	LAYOUT_GACHA_ORB_MULTI_CONFIRM		= "<num>オーブで\n<cnt>連オーブガチャを引きますか？"				;


	// その他
	public static string	LAYOUT_ETC_LOAD_TITLE_CONFIRM	= "タイトルへ戻ります"	;

	// 団長ブランチ
	public static string	LAYOUT_LEGION_BRANCH_ITEM_NUM	= " <num>個"						;
	/// <summary>
	/// Starts with \n, so whatever item text is joined before it stays on its own line above the
	/// received notice.
	/// </summary>
	public static string	LAYOUT_LEGION_BRANCH_ITEM_GET	= "\nを受け取りました"				;
	/// <summary>
	/// Shows a &lt;current&gt;/&lt;num&gt; tally after a label wrapped in a bracketed markup span
	/// that [-] closes.
	/// </summary>
	public static string	LAYOUT_LEGION_BRANCH_PERCENT	= "[FF4732FF]達成度[-] <current>/<num>"	;
	public static string	LAYOUT_LEGION_BRANCH_COLLECT_CATION	= "受け取れるアイテムがありません"	;

	public static string	LAYOUT_LEGION_BRANCH_COLLECT_GOLD	= "<cnt>"+"ゴールド"				;
	public static string	LAYOUT_LEGION_BRANCH_COLLECT_ORB	= "<cnt>"+"オーブ"				;


	//-----------------------------------------------------
	// バトル
	//-----------------------------------------------------

	public static string	BATTLE_ENCOUNT_ENEMY		= "が現れた！"								;
	
	/// <summary>
	/// The two halves hold no token, so any value shown between them must be joined in by the
	/// caller.
	/// </summary>
	public static string	BATTLE_ENEMY_DAMAGE_1		= "敵に"										;
	public static string	BATTLE_ENEMY_DAMAGE_2		= "ダメージを与えた！"								;
	public static string	BATTLE_ENEMY_DEAD			= "を倒した"								;
	public static string	BATTLE_ENEMY_FIRSTATTACK	= "の先制！"								;

	/// <summary>
	/// This group names the enemy through the &lt;enemy&gt; token. The defeat and first-strike
	/// lines above start with a particle instead and need the name joined in front.
	/// </summary>
	public static string	BATTLE_ENEMY_POWER_CHARGE			= "<enemy>は力をためている..."			;
	public static string	BATTLE_ENEMY_POWER_RELEASE			= "<enemy>はためていた力を解放した！！"	;
	public static string	BATTLE_ENEMY_MYSTERY_DANCE		= "<enemy>のゲージダウン！"			;
	public static string	BATTLE_ENEMY_SELF_RECOVERY		= "<enemy>は回復した！"				;
	public static string	BATTLE_ENEMY_CONTINUATION		= "<enemy>の連続攻撃！"				;



	/// <summary>
	/// Uses the &lt;player&gt; token, while the guard, counter and pursuit lines nearby start with
	/// a particle and expect the name prepended.
	/// </summary>
	public static string	BATTLE_PLAYER_ATTACK		= "<player>の攻撃！"							;
	public static string	BATTLE_PLAYER_DAMAGE		= "ダメージを受けた！"							;
	public static string	BATTLE_JUST_GUARD			= "はジャストガードした！"					;
	public static string	BATTLE_PLAYER_ITEM_USE		= "<player>は<item>を使った！"				;
	public static string	BATTLE_NULLITY_GUARD		= "はダメージを受けなかった！"				;
	public static string	BATTLE_PLAYER_MISS			= "攻撃を外した！"							;
	public static string	BATTLE_COUNTER				= "のカウンター！"							;
	public static string	BATTLE_FRIEND_PURSUIT		= "の追撃！"									;

	public static string	BATTLE_PRESENT_GIVE			= "はプレゼントを置いて去っていった...。"		;
	public static string	BATTLE_FRIEND_GUARD			= "<friend>が攻撃を軽減してくれた！"				;

	public static string	BATTLE_ENEMY_ESCAPE			= "は去っていった...。"	;
	public static string	BATTLE_ENEMY_RECOVERY		= "に回復してもらった！"				;
	public static string	BATTLE_ENEMY_TURN_WAIT		= "<enemy>は様子を見ている...。"		;
	public static string	BATTLE_DOWN_SP_GAGE			= "必殺技ゲージが減少した...。"					;

	public static string	BATTLE_ESCAPE_TRY			= "戦闘から逃げ出した！"						;
	public static string	BATTLE_ESCAPE_FAILURE		= "だが逃げ切れなかった！"						;
	public static string	BATTLE_ESCAPE_NOT			= "この敵から逃げることはできない！"				;

	/// <summary>
	/// These status report lines take the &lt;player&gt; token. The line for no status, below them,
	/// has no subject at all.
	/// </summary>
	public static string	BATTLE_OUTLOG_POISON		= "<player>は毒を受けている！"	;
	public static string	BATTLE_OUTLOG_SLEEP			= "<player>は眠っている！"	;
	public static string	BATTLE_OUTLOG_PARALYSIS		= "<player>は麻痺している！"	;
	public static string	BATTLE_OUTLOG_CONFUSION		= "<player>は混乱している！"	;
	public static string	BATTLE_OUTLOG_BLINDNESS		= "<player>は目が見えない！"	;
	public static string	BATTLE_OUTLOG_BERSERK		= "<player>は暴走している！"	;
	public static string	BATTLE_OUTLOG_NONE			= "現在は状態異常を受けていない！"						;

	public static string	BATTLE_ALREADY_POISON		= "は既に毒になっている！"			;
	public static string	BATTLE_ALREADY_SLEEP		= "は既に眠っている！"				;
	public static string	BATTLE_ALREADY_PARALYSIS	= "は既に麻痺している！"			;
	public static string	BATTLE_ALREADY_CONFUSION	= "は既に混乱している！"			;
	public static string	BATTLE_ALREADY_BLINDNESS	= "は既に目が見えない！"			;



	public static string	BATTLE_PLAYER_ADDPOISON		= "は毒になった！"							;
	public static string	BATTLE_PLAYER_ADDSLEEP		= "は眠った！"								;
	public static string	BATTLE_PLAYER_ADDPARALYSIS	= "は麻痺した！"							;
	public static string	BATTLE_PLAYER_ADDCONFUSION	= "は混乱した！"							;
	public static string	BATTLE_PLAYER_ADDBLINDNESS	= "は目が見えなくなった！"					;
	public static string	BATTLE_PLAYER_ADDBERSERK	= "は暴走状態になった！"					;

	public static string	PLAYER_TOLERANT_POISON		= "は毒にかからなかった！"					;
	public static string	PLAYER_TOLERANT_SLEEP		= "は眠らなかった！"							;
	public static string	PLAYER_TOLERANT_PARALYSIS	= "は麻痺しなかった！"						;
	public static string	PLAYER_TOLERANT_CONFUSION	= "は混乱しなかった！"						;
	/// <summary>
	/// Begins with には rather than は, so the same name-plus-string join still reads correctly.
	/// </summary>
	public static string	PLAYER_TOLERANT_BLINDNESS	= "には効果は無かった！"						;


	/// <summary>
	/// Ends mid-sentence after で, so the rest of the line must be appended after it.
	/// </summary>
	public static string	BATTLE_PLAYER_POISON		= "は毒で"									;
	public static string	BATTLE_PLAYER_NOTHIT		= "は攻撃を外した！"							;
	public static string	BATTLE_PLAYER_ATTACKME		= "はわけも分からず自分を攻撃した！"			;
	public static string	BATTLE_PLAYER_SLEEP_STATE	= "は眠っている...。"			;
	public static string	BATTLE_PLAYER_CONFUSION_STATE	= "は混乱している...。"			;
	public static string	BATTLE_PLAYER_BERSERK_STATE		= "は暴走状態だ！！"			;
	public static string	BATTLE_PLAYER_MP_EMPTY		= "MPが足りない！"							;
	public static string	BATTLE_PLAYER_NOTMOVE		= "は麻痺で動けない！"						;

	public static string	BATTLE_CURE_PARALYSIS		= "が麻痺から解放された！"					;
	public static string	BATTLE_CURE_POISON			= "は毒が回復した！"							;
	public static string	BATTLE_CURE_SLEEP			= "は目を覚ました！"							;
	public static string	BATTLE_CURE_BLINDNESS		= "は目が見えるようになった！"				;
	/// <summary>
	/// Has no leading particle, unlike the four cures above it, and reads as a complete sentence on
	/// its own.
	/// </summary>
	public static string	BATTLE_CURE_BERSERK			= "暴走状態が解除された"						;

	/// <summary>
	/// The &lt;skill&gt; token sits inside the 【】 brackets.
	/// </summary>
	public static string	BATTLE_SKILL_LOG			= "スキル【<skill>】を発動"					;

	/// <summary>
	/// If &lt;status&gt; were filled with BATTLE_ATK_STRING and the string joined after a name, the
	/// line would read "name の攻撃力が戻った！".
	/// </summary>
	public static string	BATTLE_CURE_DEBUFF	= "の<status>が戻った！";

	public static string	BATTLE_DEBUFF_DOWN_KARI		= "の<status>が低下した！"		;
	public static string	BATTLE_DEBUFF_NO		= "の";

	public static string	BATTLE_ATK_STRING		= "攻撃力"						;
	public static string	BATTLE_DEF_STRING		= "防御力"						;
	public static string	BATTLE_MAT_STRING		= "魔法攻撃力"					;
	public static string	BATTLE_MDF_STRING		= "魔法防御力"					;
	public static string	BATTLE_SPD_STRING		= "素早さ"					;

	/// <summary>
	/// Each degree piece starts with が, so a status name, then a degree piece, then
	/// BATTLE_DEBUFF_DOWN make one sentence. For example, 素早さ + が少し + 下がった gives 素早さが少し下がった.
	/// </summary>
	public static string	BATTLE_DEBUFF_LARGE		= "が大幅に"					;
	public static string	BATTLE_DEBUFF_NORMAL	= "が"						;
	public static string	BATTLE_DEBUFF_LITTLE	= "が少し"					;
	public static string	BATTLE_DEBUFF_DOWN		= "下がった"			;

	/// <summary>
	/// Joins the &lt;player&gt; token with the deathblow label. The next field adds a &lt;name&gt;
	/// token for the technique.
	/// </summary>
	public static string	BATTLE_DEATHBLOW_WAIT	= "<player>" + "の必殺技"		;
	public static string	BATTLE_DEATHBLOW_ACTION	= "<player>は<name>を放った！"		;


	//-----------------------------------------------------
	// ダンジョン
	//-----------------------------------------------------

	public static string	DUNGEON_BOSS_CATION		= "ただならない気配を感じる…"		;
	public static string	DUNGEON_DP_RETRY		= "は立ち上がった！"						;
	/// <summary>
	/// The &lt;price&gt; token here holds a gold amount, not an orb cost.
	/// </summary>
	public static string	DUNGEON_FIELD_JW	    = "<price>ゴールドを入手！";
	public static string	DUNGEON_FIELD_ITEM	    = "<item>を入手！";
	public static string	DUNGEON_FIELD_MONSTER_SPHERE	    = "モン魂「<item>」を入手！";
	/// <summary>
	/// The doubling factor is fixed in the text.
	/// </summary>
	public static string	DUNGEON_EXTRA_BONUS_GOLD	    = "今回の獲得ゴールドが2倍になりました！";
	public static string	DUNGEON_EXTRA_BONUS_EXP	    = "今回の獲得経験値が2倍になりました！";

	//-----------------------------------------------------
	// ステータス
	//-----------------------------------------------------

	public static string	STATUS_ALLOC_FREE_POINT		= "振り分けポイント　　"					;

	//-----------------------------------------------------
	// ティップス
	//-----------------------------------------------------

	public static string	TIPS_LOAD_CAPTION		= "読み込み中"						;

	//-----------------------------------------------------
	// ダイアログ
	//-----------------------------------------------------

	public static string	DIALOG_BUY_ITEM_TOTAL		= "合計："						;
	/// <summary>
	/// Unit labels for the total line. Gold and orbs each have their own field.
	/// </summary>
	public static string	DIALOG_BUY_ITEM_JW		= "ゴールド"							;
	public static string	DIALOG_BUY_ITEM_DP		= "オーブ"						;

	/// <summary>
	/// Takes &lt;select&gt; for the item count and &lt;price&gt; for the sale gold.
	/// </summary>
	public static string	DIALOG_SALE_CATION	    = "選択した所持品 <select> 個を\n<price> ゴールドで\n売却しますか？";

	/// <summary>
	/// The &lt;battle_num&gt; token sits inside a color span. The result line that follows takes
	/// &lt;win&gt; and &lt;lose&gt;.
	/// </summary>
	public static string	DIALOG_COLOSSEUM_MESSAGE	    = "コロシアムで[FF5959FF]<battle_num>人[-]と対戦して";
	public static string	DIALOG_COLOSSEUM_RESULT	    = "<win>勝<lose>敗";

	public static string	DIALOG_GREETING_MESSAGE	    = "他のプレイヤーから\n[FF5959FF]<cnt>件[-]\n挨拶を受けました";
	public static string	DIALOG_TOGERTHER_MESSAGE	    = "他のプレイヤーのクエストに\n[FF5959FF]<cnt>回[-]\n同行しました";

	/// <summary>
	/// Each of these two values sits inside its own bracketed span closed by [-].
	/// </summary>
	public static string	DIALOG_CHEER_FP	    = "フレンドポイント [75EC70FF]<fp>[-]";
	public static string	DIALOG_CHEER_TICKET	    = "コロシアムチケット [F0BD35FF]<ticket>枚[-]";

	public static string	DIALOG_NICKNAME_CAPTION	    = "称号：<nickname>";
	public static string	DIALOG_NICKNAME_UNKNOWN	    = "？？？？？？？";

	//-----------------------------------------------------
	// メール
	//-----------------------------------------------------

	public static string	MAIL_SYSTEM_CATION	= "---以下は自動記載される情報です---"	;

	/// <summary>
	/// Fixed mail subject line with no token.
	/// </summary>
	public static string	MAIL_SUBJECT_INQUIRY	= "クラスターバトル 問い合わせ" ;
	public static string	MAIL_BETA_CATION		= "【クラバトβ版に関するご意見・不具合報告など】" ;
	public static string	MAIL_SUBJECT_BETA		= "クラスターバトルβ版 意見・感想" ;

	//-----------------------------------------------------
	// その他
	//-----------------------------------------------------

	// 装備強化
	public static string	STRENGTH_START_CATION	= "必要なアイテムを選択してください";

	// モン魂
	public static string	MONSTER_ENCHANT_CATION	= "すでにモン魂が合成されています\n上書きしてもよろしいですか？\n[FF5959FF]（※現在のモン魂は消滅します）[-]"	;
	/// <summary>
	/// The &lt;skillrange&gt; token is placed inside the colored warning span. The notes after it
	/// sit outside that span.
	/// </summary>
	public static string	MONSTER_ENCHANT_SKILL_OUT	= "[F0BD35FF]選択したモン魂のスキルは<skillrange>のため、この装備では発動しません[-]\n（ステータスは上昇します）\n\n合成してもよろしいですか？"	;
		
	// アプリ内課金
	public static string	IAB_PURCHASE_SUCCESS	= "<orb>オーブを購入しました"	;
	public static string	IAB_PURCHASE_FAILURE	= "オーブの購入に失敗しました"	;

	public static string	SHORTAGE_JW =	"ゴールドが不足しています";
	public static string	SHORTAGE_DP =	"オーブが不足しています";
	public static string	SHORTAGE_FP =	"フレンドポイントが不足しています\n\n[F0BD35FF]フレンドポイントはフレンドへの挨拶や\nクエストでの同行、プレイヤーの応援で\n獲得することができます[-]";
	/// <summary>
	/// Equals SHORTAGE_MAX_STAMINA, then a \n, then CONFIRM_STMINA word for word. The three fields
	/// are separate, so editing one does not change the others.
	/// </summary>
	public static string	SHORTAGE_STAMINA = "スタミナが不足しています\n<price> オーブで\nスタミナを全回復しますか？";
	public static string	SHORTAGE_MAX_STAMINA = "スタミナが不足しています";

	public static string	SHORTAGE_COLOSSEUM_STAMINA = "コロシアムチケットが不足しています";

	/// <summary>
	/// The &lt;ticket&gt; count appears inside the colored span on the last line.
	/// </summary>
	public static string	CATION_COLOSSEUM_TICKET = "コロシアムチケットが不足しています\n手持ちのコロシアムチケットを\n消費しますか？\n\n[F0BD35FF]現在<ticket>枚所持[-]";
	public static string	CATION_COLOSSEUM_VIDEO_AD = "コロシアムチケットが不足しています\n動画視聴を行って回復しますか？";
	public static string	SPECIFICATION_NOT_WEPON = "指定武器が装備されていません\n\n指定武器を１つでも装備していないと\nダンジョンに入ることが出来ません\n武器を変更して下さい";

	/// <summary>
	/// The once-a-day limit is written into the text.
	/// </summary>
	public static string	CATION_COLOSSEUM_MINIGAME = "ミニゲームは一日一回\n遊ぶことができます\n\n日付が変更されるまでお待ちください";


	public static string	EQUIP_OPEN_LIMIT_QUEST = "クエスト中は装備を変更できません";

	public static string	SHOTAGE_ITEM_EQUIP_SLOT = "装備所持数が上限を超えています\n\n所持数を拡張するか、鍛冶屋で装備の\n売却、強化を行ってください";
	/// <summary>
	/// Breaks its lines at different points from the equipment message above it.
	/// </summary>
	public static string	SHOTAGE_ITEM_CONSUME_SLOT = "アイテム所持数が上限を超えています\n\n所持数を拡張するか、\n鍛冶屋でアイテムの\n売却を行ってください";

	public static string	CATION_FULL_STAMINA	= "スタミナは全快状態です";
	public static string	CONFIRM_STMINA		= "<price> オーブで\nスタミナを全回復しますか？" ;
	public static string	RECOVERY_STAMINA	= "スタミナが全回復しました";

	public static string	CATION_FULL_ITEM_EQUIP_SLOT	= "装備所持数は最大です\nこれ以上の拡張はできません";
	public static string	CONFIRM_ITEM_EQUIP_SLOT		= "装備所持枠を\n<price> オーブで拡張しますか？\n<current>➡\uFE0E<after>(+<addunit>)" ;
	public static string	EXTENSION_ITEM_EQUIP_SLOT	= "装備所持枠を拡張しました";

	public static string	CATION_FULL_ITEM_CONSUME_SLOT	= "アイテム所持数は最大です\nこれ以上の拡張はできません";
	/// <summary>
	/// Has the same token layout as the equipment-slot prompt, so both strings must be filled the
	/// same way.
	/// </summary>
	public static string	CONFIRM_ITEM_CONSUME_SLOT	= "アイテム所持枠を\n<price> オーブで拡張しますか？\n<current>➡\uFE0E<after>(+<addunit>)" ;
	public static string	EXTENSION_ITEM_CONSUME_SLOT	= "アイテム所持枠を拡張しました";

	public static string	CATION_BUY_NO_ADS = "広告非表示は購入済みです";
	/// <summary>
	/// The 30-day term is fixed in the text. The parenthetical note is inside a color span.
	/// </summary>
	public static string	CONFIRM_NO_ADS = "広告非表示を\n<price> オーブで購入しますか？\n30日間有効です\n\n[F0BD35FF]（画面下バナーとクエスト読込時の\n広告を非表示にします\n動画広告の視聴は行えます）[-]";
	public static string	EXTENSION_NO_ADS = "広告非表示を購入しました";

	public static string	WEAPON_SKILL_DEFAULT	= "通常攻撃";

	public static string	ITEM_DETAIL_SKILL_NAME	= "スキル：" + "<skill>";
	
	public static string	ITEM_DETAIL_SKILL_MONSTER	= "モン魂スキル：" + "<skill>";
	/// <summary>
	/// Wraps the &lt;item&gt; token in 「」 quotes, the same way the dungeon pickup message does.
	/// </summary>
	public static string	ITEM_DETAIL_MONSTER_SPHERE	= "モン魂「" + "<item>"+ "」" ;
	public static string	ITEM_DETAIL_MONSTER_SPHERE_CAPTION	= "モンスターの力が込められた魂\n装備に合成することで効果を発揮する\n\n" ;
	public static string	ITEM_DETAIL_MONSTER_SPHERE_STATUS	= "[F0BD35FF]【ステータス効果】[-]\n";
	/// <summary>
	/// The &lt;skill&gt; token and the label before it share one color span, which closes before
	/// the final \n.
	/// </summary>
	public static string ITEM_DETAIL_MONSTER_SPHERE_SKILL = "\n\n[F0BD35FF]【追加スキル】" + "<skill>" + "[-]\n";

	public static string	ITEM_DETAIL_SKILL_STRENGTH_NONE	= "強化レベル最大で解放されます";
	/// <summary>
	/// Each slot label ends with \n, so the skill text joined after it starts on the next line.
	/// </summary>
	public static string	ITEM_DETAIL_SKILL_WEAPON		= "【武器専用】\n";
	public static string	ITEM_DETAIL_SKILL_SHIELD		= "【盾専用】\n";
	public static string	ITEM_DETAIL_SKILL_HELMET		= "【頭専用】\n";
	public static string	ITEM_DETAIL_SKILL_ARMOR			= "【胴専用】\n";
	public static string	ITEM_DETAIL_SKILL_GAUNTLET		= "【腕専用】\n";
	public static string	ITEM_DETAIL_SKILL_SHOES			= "【足専用】\n";
	
	/* クエスト */
	public static string	QUEST_START			= "クエスト開始！"					;
	public static string	QUEST_FRIEND_START  = "<friend_name>が参戦！"			;
	/// <summary>
	/// The &lt;level&gt; token goes on the first of three lines.
	/// </summary>
	public static string	QUEST_LEVEL_UP			= "レベルが <level> にあがりました！\nステータスポイントを獲得しました\nスタミナが全回復しました"	;
	/// <summary>
	/// The notice about discarded items is placed inside a color span after a blank line.
	/// </summary>
	public static string	QUEST_GIVEUP		= "クエストを諦めてホーム画面に戻ります\n\n[F0BD35FF]（獲得したアイテム、経験値、ゴールドは破棄されます）[-]"							;
	public static string	QUEST_LOG_TREASURE_TRUE			= "洞窟の最深部に辿りついた！"					;
	public static string	QUEST_LOG_TREASURE_FALSE		= "どうやら道を間違ってしまったようだ..."			;
	public static string	QUEST_LOG_TREASURE_GET			= "財宝を獲得！"						;
	public static string	STAMINA_TIME_MAX_UPPER			= string.Empty						;
	public static string	STAMINA_TIME_WAIT				= "回復まで"						;
	public static string	NEXT_EXP_REMAINING				= "次のレベルまで"					;

	//登録画面
	public static string	REGISTER_EMBLEM_NOT_SELECT			=	"所属する軍団が選択されていません";
	public static string	REGISTER_NAME_NOT_INPUT				=	"名前が入力されていません";
	public static string	REGISTER_NAME_OVERLAP				=	"入力した名前はすでに使用されています";

	//共通ファイルに入れるほどでもない軍団のステータス（魔王戦以前の団長ブランチでの表示）
	public static string	TITLE_TEAM_RED_HEAD_NAME		=	"軍団長：アーサー";
	public static string	TITLE_TEAM_RED_NAME				=	"暁の騎士団・フォートレス";
	public static string	TITLE_TEAM_RED_INFO				=	"王国直属の守護騎士団。正義感に厚く、騎士道精神溢れる彼は多くの人に慕われている。";

	public static string	TITLE_TEAM_BLUE_HEAD_NAME		=	"軍団長：シルヴィア";
	public static string	TITLE_TEAM_BLUE_NAME			=	"碧の戦乙女・セイントヴァルキリー";
	public static string	TITLE_TEAM_BLUE_INFO			=	"女性のみで構成された槍騎兵団。確かな実力と高潔な人柄は、非の打ち所がない。";

	public static string	TITLE_TEAM_GREEN_HEAD_NAME		=	"軍団長：ネル";
	public static string	TITLE_TEAM_GREEN_NAME			=	"森の加工屋・エレメンタルスミス";
	public static string	TITLE_TEAM_GREEN_INFO			=	"人に慣れたドワーフ族の斧兵団。幼く見えるが怪力で、古代機械の知識にも長けている。";

	public static string	TITLE_TEAM_PURPLE_HEAD_NAME		=	"軍団長：ルミア";
	public static string	TITLE_TEAM_PURPLE_NAME			=	"闇夜の暗殺者・クイーンバタフライ";
	/// <summary>
	/// The only team info text with a line break.
	/// </summary>
	public static string	TITLE_TEAM_PURPLE_INFO			=	"忘却の谷に住むダークエルフ族の暗殺部隊\n残忍な性格だが、思慮深い一面もある。";

	public static string	TITLE_TEAM_YELLOW_HEAD_NAME		=	"軍団長：ヴァルゴ";
	public static string	TITLE_TEAM_YELLOW_NAME			=	"太陽の守護者・ビーストファング";
	public static string	TITLE_TEAM_YELLOW_INFO			=	"獣人族からなる剣兵団。温厚で普段は争いを好まないが、敵意を向ける者は容赦しない。";

	public static string	TITLE_TEAM_BLACK_HEAD_NAME		=	"軍団長：ユリウス";
	public static string	TITLE_TEAM_BLACK_NAME			=	"漆黒の魔術師・ナイトメア";
	public static string	TITLE_TEAM_BLACK_INFO			=	"魔術師たちによる魔法分隊。少数精鋭主義の彼らの素性は、謎のベールに包まれている。";

	
	/// <summary>
	/// Head names, team names and team info form three parallel arrays of six entries each, all in
	/// the order red, blue, green, purple, yellow, black. Index 3 gives the purple head name, name
	/// and info. Adding or reordering a team means editing all three arrays in the same way.
	/// </summary>
	public static string[]	ARRAY_TITLE_TEAM_HEAD_NAME 	= new string[]{
															TITLE_TEAM_RED_HEAD_NAME	,
															TITLE_TEAM_BLUE_HEAD_NAME	,
															TITLE_TEAM_GREEN_HEAD_NAME	,
															TITLE_TEAM_PURPLE_HEAD_NAME	,
															TITLE_TEAM_YELLOW_HEAD_NAME	,
															TITLE_TEAM_BLACK_HEAD_NAME	,
													};
	
	public static string[]	ARRAY_TITLE_TEAM_NAME 	= new string[]{
															TITLE_TEAM_RED_NAME		,
															TITLE_TEAM_BLUE_NAME	,
															TITLE_TEAM_GREEN_NAME	,
															TITLE_TEAM_PURPLE_NAME	,
															TITLE_TEAM_YELLOW_NAME	,
															TITLE_TEAM_BLACK_NAME	,
													};
	
	public static string[]	ARRAY_TITLE_TEAM_INFO 	= new string[]{
															TITLE_TEAM_RED_INFO		,
															TITLE_TEAM_BLUE_INFO	,
															TITLE_TEAM_GREEN_INFO	,
															TITLE_TEAM_PURPLE_INFO	,
															TITLE_TEAM_YELLOW_INFO	,
															TITLE_TEAM_BLACK_INFO	,
													};


	//コロシアム
	public static string CHEER_ERROR_MY_USER_ID	= "自分自身を応援することはできません";
	public static string CHEER_ERROR_ALREADY		= "そのユーザーは既に応援済みです";
	public static string CHEER_ERROR_NOTFOUND		= "一致するユーザーが\n見つかりませんでした";

	/// <summary>
	/// Takes &lt;name&gt; and &lt;price&gt;, where &lt;price&gt; is the friend points gained.
	/// </summary>
	public static string CHEER_SUCCESS			= "<name>を\n応援しました\nフレンドポイントを<price>獲得";
	/// <summary>
	/// The daily limit of three is written into the text and is not a token.
	/// </summary>
	public static string CHEER_MAX_OVER			= "応援は1日3回までです";

	//フレンド
	public static string FRIEND_FULL_MY				= "フレンドがいっぱいです\nフレンドを整理するか、\n申請中、承認待ちのユーザーを\n整理してください";
	public static string FRIEND_FULL_OPPONENT		= "相手のフレンド数がいっぱいです";
	public static string FRIEND_REQUEST_SEND		= "<name>に\nフレンド申請を送りました";
	public static string FRIEND_REQUEST_ACCEPT		= "<name>と\nフレンドになりました";
	public static string FRIEND_REQUEST_REFUSE		= "<name>の\nフレンド申請を断りました";
	public static string FRIEND_REQUEST_CANCEL		= "<name>への\nフレンド申請キャンセルしました";
	public static string FRIEND_CANCEL_CHECK		= "<name>と\nフレンドを解除しても\nよろしいですか？";
	public static string FRIEND_CANCEL				= "<name>と\nフレンドを解消しました";
	public static string GREET_SUCCESS				= "<name>に\n挨拶しました\nフレンドポイントを\n<price>獲得";
	/// <summary>
	/// The required ID length of 12 is fixed in the text.
	/// </summary>
	public static string TAKE_OVER_ID_SHORTAGE		= "IDは12文字入力してください";
	public static string TAKE_OVER_ID_NOT_MATCH		= "一致するIDがありませんでした\nもう一度IDを確認してください";
	public static string TAKE_OVER_OFF				= "引き継ぎ設定がOFFになっています";
	public static string TAKE_OVER_SUCCESS			= "引き継ぎに成功しました\nスタートからアプリを初めてください";														//引き継ぎ完了
/* コロシアム配置 */
	public static string COLOSSEUM_PIECE_MAX		= "これ以上は配置できません";			//desc_memberの状態が5人になった時
	
/* イベント */
	public static string COLOSSEUM_EVENT_BETA_INFO		= "[F0BD35FF]軍団対抗バトルイベント[-]を\n正式版で開催予定です\n\n正式版をお待ちください"	;

	public static string COLOSSEUM_FIRST_SET			= "対戦する前に右上の\n「配置」ボタンからピースの配置を\n行ってください"	;
	/// <summary>
	/// The count ５ is written in full-width digits inside the text, not as a token.
	/// </summary>
	public static string COLOSSEUM_SET_NUM				= "ピースを５つ配置して下さい";

}
