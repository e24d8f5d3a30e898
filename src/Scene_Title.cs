/*
 * Runs the title screen's start flow. On the first run, the start button hands out initial
 * equipment and opens the registration panel. Once registered, it logs in directly with the saved
 * name and team. Both paths go through Connect, which takes a snapshot of level, attack, base
 * status and weapons, then sends it through a network dialog. The dialog's callback, OnConnect,
 * applies rewards, counts unreceived presents, saves and activates the home object. The is_connect
 * flag is shared by the buttons and the back key, so nothing else starts while a request is
 * pending. A separate take-over panel loads a save by ID and reloads the Title scene.
 */
using UnityEngine;
using CommonLib;

/// <summary>
/// タイトル画面: オープニング (TitleOpening、タップで TitleAnimation へ) とスタートボタン。
/// 初回は登録画面 (軍団と名前 → CallSignUp)、2回目からは CallLogin してホームを出す
/// (Scene_Home.Awake がタイトルを隠す)
/// </summary>
public class Scene_Title : Singleton<Scene_Title>
{
	/// <summary>
	/// Number of leading ArrayEquip entries that WeaponString serialises.
	/// </summary>
	const int WEAPON_NUM = 3;
	const int ITEM_ID_COLOSSEUM_TICKET = 8001;
	const int FP_GREET = 10;			// あいさつ 1 件
	const int FP_TOGETHER = 10;			// 同行 1 回
	const int FP_CHEER = 100;			// 応援 1 件 (+ コロシアムチケット 1 枚)
	/// <summary>
	/// The take-over ID must have exactly this length. Any other length is rejected before the
	/// server is contacted.
	/// </summary>
	const int TAKE_OVER_ID_LENGTH = 12;

	public GameObject obj_home;			// Scene_Home のオブジェクト (最初は非アクティブ)
	public GameObject obj_register;		// 登録画面 (最初は非アクティブ)
	public UILabel label_team_head;		// 選んだ軍団の軍団長
	public UILabel label_team_name;		// 選んだ軍団の名前
	public UILabel label_team_info;		// 選んだ軍団の説明
	public UIInput input_name;
	public GameObject obj_take_over;	// 引き継ぎ画面 (最初は非アクティブ)
	public UIInput input_take_over;

	/// <summary>
	/// -1 means no team is chosen. OnClickRegister refuses to connect while this is negative.
	/// </summary>
	int select_team = -1;
	/// <summary>
	/// Set from Connect until OnConnect runs. It blocks start, register and take-over, and makes
	/// DoBack swallow the back key.
	/// </summary>
	bool is_connect;

	// 登録済みか (NiftyNetwork が登録に成功した時に立てる)
	public static bool IsRegistered
	{
		get { return PlayerPrefs.GetInt(NiftyNetwork.DEFINE_SIGN_UP, 0) == 1; }
	}

	void Start()
	{
		obj_register.SetActive(false);
		// サーバの区切り文字などは入れさせない
		EventDelegate.Set(input_name.onChange, () => { input_name.value = InputCheck.DelWord(input_name.value); });
		// Starts with no team selected, which clears the three team labels.
		OnClickTeam(-1);
		Singleton<AudioManager>.Instance.PlayBgm(AudioManager.BGM.Title, true);
		// Registering here lets TaskManager route the back key to DoBack.
		TaskManager.Add(this);
	}

	public override bool DoBack()
	{
		if (is_connect) return true;
		// Returning false lets TaskManager offer the back key to the next task.
		if (!obj_register.activeSelf && !obj_take_over.activeSelf) return false;
		obj_register.SetActive(false);
		obj_take_over.SetActive(false);
		return true;
	}

	#region ボタン
	// スタート: 初回は登録画面、登録済みならログイン
	public void OnClickStart()
	{
		if (is_connect || obj_register.activeSelf) return;
		if (IsRegistered)
		{
			string name = SaveDataManager.UserName;
			// The saved user name comes first. The PlayerPrefs name key is the fallback when it is
			// empty.
			if (string.IsNullOrEmpty(name)) name = PlayerPrefs.GetString(NiftyNetwork.DEFINE_USER_NAME);
			Connect(false, name, SaveDataManager.TeamCode);
			return;
		}
		// 初期装備を渡してから登録画面へ (プロフィールの武器になる)
		if (!SaveDataManager.IsItemData) Singleton<ItemManager>.Instance.SetInitialEquip();
		obj_register.SetActive(true);
	}

	// 軍団選択 (0..5、-1 = 未選択)。ボタン毎に EventDelegate の引数で番号を渡す
	public void OnClickTeam(int _team)
	{
		// The bounds come from the team-name table. Any out-of-range value, such as -1 or the
		// table length, clears the selection and all three labels.
		bool is_select = _team >= 0 && _team < StringTable.ARRAY_TITLE_TEAM_NAME.Length;
		select_team = is_select ? _team : -1;
		label_team_head.text = is_select ? StringTable.ARRAY_TITLE_TEAM_HEAD_NAME[_team] : string.Empty;
		label_team_name.text = is_select ? StringTable.ARRAY_TITLE_TEAM_NAME[_team] : string.Empty;
		label_team_info.text = is_select ? StringTable.ARRAY_TITLE_TEAM_INFO[_team] : string.Empty;
	}

	// 登録画面の OK
	public void OnClickRegister()
	{
		if (is_connect) return;
		// Null input becomes empty. A name made only of spaces trims to length 0 and shows the
		// not-input message.
		string name = InputCheck.DelWord(input_name.value ?? string.Empty).Trim();
		// The team is checked before the name, so with neither set only the team message appears.
		if (select_team < 0)
		{
			OpenMessage(StringTable.REGISTER_EMBLEM_NOT_SELECT);
		}
		else if (name.Length == 0)
		{
			OpenMessage(StringTable.REGISTER_NAME_NOT_INPUT);
		}
		else
		{
			Connect(true, name, select_team);
		}
	}

	// 引き継ぎ: ID の入力画面
	public void OnClickTakeOver()
	{
		if (is_connect || obj_register.activeSelf) return;
		obj_take_over.SetActive(true);
	}

	// 引き継ぎ画面の OK: 見つかればセーブを読み、スタートから前の端末のプレイヤーでログインする
	public void OnClickTakeOverOk()
	{
		string id = input_take_over.value ?? string.Empty;
		if (id.Length != TAKE_OVER_ID_LENGTH)
		{
			OpenMessage(StringTable.TAKE_OVER_ID_SHORTAGE);
			return;
		}
		Singleton<DialogManager>.Instance.StartConnect(_data =>
		{
			// 見つからない・OFF なら error (見つかった時は続く引継ぎ設定が count などを消している)
			if (!_data.takeOver.error)
			{
				Singleton<SaveDataManager>.Instance.SetInputString(_data.takeOver.data);
				// 読み込んだセーブでタイトルからやり直す
				Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, StringTable.TAKE_OVER_SUCCESS,
					() => { UnityEngine.SceneManagement.SceneManager.LoadScene("Title"); }, null, null);
			}
			else
			{
				// On error, a count of 0 means the ID did not match. Any other count shows the
				// take-over-off message.
				OpenMessage(_data.takeOver.count == 0 ? StringTable.TAKE_OVER_ID_NOT_MATCH : StringTable.TAKE_OVER_OFF);
			}
		}).CallTakeOver(id);
	}
	#endregion

	#region 通信
	void Connect(bool _sign_up, string _name, int _team)
	{
		// Values are captured before the dialog starts, so the server receives the player's state
		// at the moment of the tap. Sign-up and login send the same arguments.
		is_connect = true;
		int nickname = SaveDataManager.NicknameId;
		int level = PlayerManager.BaseStatus.level;
		int power = PlayerManager.EquipStatus.atk;
		string weapon = WeaponString();
		string status = StatusString();
		// The closure carries the name and team so that sign-up stores them only after the server
		// accepts them.
		DialogNetworkConnect connect = Singleton<DialogManager>.Instance.StartConnect(_data => OnConnect(_sign_up, _name, _team, _data));
		if (_sign_up)
		{
			connect.CallSignUp(_name, nickname, level, power, _team, weapon, status);
		}
		else
		{
			connect.CallLogin(_name, nickname, level, power, _team, weapon, status);
		}
	}

	// 通信成功時 (失敗は DialogNetworkConnect がタイトルへ戻す)
	void OnConnect(bool _sign_up, string _name, int _team, NiftyNetwork.ReturnData _data)
	{
		// Cleared first so that every return path, including failure, re-enables the buttons.
		is_connect = false;
		if (!_data.success) return;
		// サーバ停止中・古いバージョンは通信が途中で終わっている
		if (_data.serverData.oldVersion)
		{
			OpenMessage(StringTable.TITLE_OLD_VERSION);
			return;
		}
		if (_data.serverData.serviceStop)
		{
			OpenMessage(_data.serverData.message);
			return;
		}

		if (_sign_up)
		{
			// 名前が使われていたら登録画面のままやり直し
			if (_data.signUp.overLap)
			{
				// The registration panel stays open, so the player can change the name and press
				// OK again.
				OpenMessage(StringTable.REGISTER_NAME_OVERLAP);
				return;
			}
			// Stored only after the name passes the overlap check.
			SaveDataManager.UserName = _name;
			SaveDataManager.TeamCode = _team;
		}
		else
		{
			// 留守の間の結果 (ホームの CheckOutTimeEvent が見せる)。報酬はここで渡す
			SaveDataManager.temp_greeting_cnt = _data.greet.num;
			SaveDataManager.temp_togerther_cnt = _data.together.num;
			SaveDataManager.temp_cheer_cnt = _data.cheer.num;
			SaveDataManager.temp_list_cheer_name = _data.cheer.userName;
			// Example: 2 greetings, 1 together and 3 cheers give 2*10 + 1*10 + 3*100 = 330 FP. The
			// loop below also adds three colosseum tickets.
			SaveDataManager.Fp += _data.greet.num * FP_GREET + _data.together.num * FP_TOGETHER + _data.cheer.num * FP_CHEER;
			for (int i = 0; i < _data.cheer.num; i++) ItemManager.Add(ITEM_ID_COLOSSEUM_TICKET);
			// Orbs are overwritten with the server's value, not added to it.
			SaveDataManager.Orb = _data.orb.orb;
		}

		// 未受け取りのプレゼント数
		int present = 0;
		foreach (NiftyNetwork.ReturnData.Present p in _data.presentData.present)
		{
			// A present counts when its date is not marked as received. Login and sign-up both
			// count them.
			if (!SaveDataManager.PresentReceive.IsCheckReceived(p.date)) present++;
		}
		SaveDataManager.temp_present_notify_cnt = present;

		// The login date check runs before Save, so the save holds the rewards and the date
		// together.
		Singleton<SaveDataManager>.Instance.CheckLoginDateTime(_data.time.nowDateTime);
		Singleton<SaveDataManager>.Instance.Save();

		// ホームを出す: Awake がタイトルを隠し、Start がホーム (初回はチュートリアル) へ
		obj_register.SetActive(false);
		// The registration panel is hidden before home is activated. Home's Awake then hides the
		// title.
		obj_home.SetActive(true);
	}

	void OpenMessage(string _text)
	{
		// The close action is empty, so the message only dismisses itself.
		Singleton<DialogManager>.Instance.OpenCommonMessage(DialogCommonMessage.Type.Simple_Close, _text, () => { }, null, null);
	}
	#endregion

	#region プロフィール (NetworkDataDefine の並び)
	// 素のステータス "atk/def/mat/mdf/spd"
	static string StatusString()
	{
		// Each value goes to the index that NetworkDataDefine gives. The joined order follows
		// those constants, not the assignment order. This uses the base status, so equipment
		// bonuses are not included.
		Status_Player s = PlayerManager.BaseStatus;
		string[] a = new string[5];
		a[NetworkDataDefine.STATUS_DATA_ATK] = s.atk.ToString();
		a[NetworkDataDefine.STATUS_DATA_DEF] = s.def.ToString();
		a[NetworkDataDefine.STATUS_DATA_MAT] = s.mat.ToString();
		a[NetworkDataDefine.STATUS_DATA_MDF] = s.mdf.ToString();
		a[NetworkDataDefine.STATUS_DATA_SPD] = s.spd.ToString();
		return string.Join("/", a);
	}

	// 武器スロット 1-3 を "id/level/enchant" にして ':' でつなぐ (空きスロットは空文字)
	static string WeaponString()
	{
		// Empty slots leave an empty segment. With only the first slot filled, the result is
		// "id/level/enchant::", which always has WEAPON_NUM - 1 colons.
		string[] w = new string[WEAPON_NUM];
		for (int i = 0; i < WEAPON_NUM; i++)
		{
			w[i] = string.Empty;
			string guid = PlayerManager.ArrayEquip[i];
			if (string.IsNullOrEmpty(guid)) continue;
			Item._Data d = ItemManager.GetItemData(guid);
			string[] a = new string[3];
			a[NetworkDataDefine.WEAPON_DATA_ID] = d.item_id.ToString();
			a[NetworkDataDefine.WEAPON_DATA_LEVEL] = d.level.ToString();
			a[NetworkDataDefine.WEAPON_DATA_ENCHANT_ID] = d.enchant_id.ToString();
			w[i] = string.Join("/", a);
		}
		return string.Join(":", w);
	}
	#endregion
}
