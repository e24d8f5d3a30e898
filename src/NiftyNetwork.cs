using CommonLib;
using NCMB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// ニフクラDBの送受信管理
/// </summary>
public class NiftyNetwork : CommonLib.Singleton<NiftyNetwork>
{
	/// <summary>
	/// Caps how many friends FindPartyFriendAsync keeps; the remaining slots up to PARTY_MAX go to
	/// non-friends, so with 7 friends found, 3 others are added.
	/// </summary>
	public const int PARTY_FRIEND_MAX = 7;          //共に行くリストのフレンドの最大
	/// <summary>
	/// Final size of a party or rival list, and also the number of friend candidates kept by
	/// FriendGetListAsync.
	/// </summary>
	public const int PARTY_MAX = 10;                //共に行くリストの最大
	/// <summary>
	/// Rivals are searched only among rows whose colosseumChallengeNum is below this; each
	/// colosseum result raises that counter on the opponent's row.
	/// </summary>
	public const int CHALLENGE_NUM_MAX = 20;        //コロシアムの挑戦数の上限
	/// <summary>
	/// Party searches skip rows whose togetherNum has reached this; TogetherAsync raises that
	/// counter and LoginAsync resets it to 0.
	/// </summary>
	public const int TOGETHER_NUM_MAX = 20;         //助太刀の上限
	/// <summary>
	/// Applies to the combined size of the friend, sent-request and received-request lists, not
	/// only to confirmed friends.
	/// </summary>
	public const int FRIEND_MAX = 20;               //フレンドの上限
	public const int CHEER_MAX = 3;                 //応援してにーちゃん数
	/// <summary>
	/// PlayerPrefs keys for state kept on the device between launches; DEFINE_SIGN_UP holds 1 once
	/// an account row exists for this device, 0 otherwise.
	/// </summary>
	public const string DEFINE_SIGN_UP = "DEFINE_SIGN_UP";
	public const string DEFINE_USER_ID = "DEFINE_USER_ID";
	public const string DEFINE_USER_NAME = "DEFINE_USER_NAME";
	public const string DEFINE_TAKE_OVER_ID = "DEFINE_TAKE_OVER_ID";
	public const string DEFINE_TAKE_OVER_FLG = "DEFINE_TAKE_OVER_FLG";
	public const string DEFINE_START_HEAL_TIME = "DEFINE_START_HEAL_TIME";
	public const string DEFINE_START_COLOSSEUM_HEAL_TIME = "DEFINE_START_COLOSSEUM_HEAL_TIME";
	/// <summary>
	/// The ID and time lists under these keys are parallel: index i of an ID list pairs with index
	/// i of its time list, and every add or prune touches both.
	/// </summary>
	public const string DEFINE_PARTY_ID_LIST = "DEFINE_PARTY_ID_LIST";
	public const string DEFINE_PARTY_TIME_LIST = "DEFINE_PARTY_TIME_LIST";
	public const string DEFINE_COLOSSEUM_ID_LIST = "DEFINE_COLOSSEUM_ID_LIST";
	public const string DEFINE_COLOSSEUM_TIME_LIST = "DEFINE_COLOSSEUM_TIME_LIST";
	public const string DEFINE_GREET_ID_LIST = "DEFINE_GREET_ID_LIST";
	public const string DEFINE_GREET_TIME_LIST = "DEFINE_GREET_TIME_LIST";
	public const string DEFINE_CHEER_NUM = "DEFINE_CHEER_NUM";
	public const string DEFINE_CHEER_TIME = "DEFINE_CHEER_TIME";
	public const string DEFINE_CHEER_LIST = "DEFINE_CHEER_LIST";
	public const string DEFINE_COLOSSEUM_PLAY_DAY = "DEFINE_COLOSSEUM_PLAY_DAY";
	/// <summary>
	/// Column names in the backend's UserData, TakeOverData, PresentData and EventTeamData classes;
	/// queries and writes use these exact strings.
	/// </summary>
	public const string FIELD_USER_ID = "userId";
	public const string FIELD_USER_NAME = "userName";
	public const string FIELD_LEVEL = "level";
	public const string FIELD_POWER = "power";
	public const string FIELD_TEAM = "team";
	public const string FIELD_WEAPON = "weapon";
	public const string FIELD_STATUS = "status";
	public const string FIELD_NICKNAME = "nickname";
	public const string FIELD_FRIEND_LIST = "friendList";
	public const string FIELD_FRIEND_REQUEST_LIST = "friendRequestList";
	public const string FIELD_FRIEND_RECEIVE_LIST = "friendReceiveList";
	public const string FIELD_FRIEND_DATA_NUM = "friendDataNum";
	public const string FIELD_PLATFORM = "platform";
	public const string FIELD_TOGETHER_LIST = "togetherList";
	public const string FIELD_TOGETHER_NUM = "togetherNum";
	public const string FIELD_CHEER_LIST = "cheerList";
	public const string FIELD_GREET = "greet";
	public const string FIELD_ORB = "orb";
	public const string FIELD_COLOSSEUM_WIN = "colosseumWin";
	public const string FIELD_COLOSSEUM_LOSE = "colosseumLose";
	public const string FIELD_COLOSSEUM_DATA = "colosseumData";
	public const string FIELD_COLOSSEUM_CHALLENGE_NUM = "colosseumChallengeNum";
	public const string FIELD_LOGIN_TIME = "loginTime";
	/// <summary>
	/// Columns of PresentData rows; PresentGetListAsync keeps a row only when target is all or this
	/// device's userId.
	/// </summary>
	public const string FIELD_PRESENT_DATE = "date";
	public const string FIELD_PRESENT_CODE = "code";
	public const string FIELD_PRESENT_NUM = "num";
	public const string FIELD_PRESENT_TARGET = "target";
	public const string FIELD_PRESENT_MESSAGE = "message";
	public const string FIELD_TAKE_OVER_ID = "takeOverId";
	public const string FIELD_TAKE_OVER_DATA = "takeOverData";
	public const string FIELD_TAKE_OVER_ENABLE = "enable";
	/// <summary>
	/// Selects the EventTeamData row; the per-team counters in that row are columns named team
	/// followed by a number.
	/// </summary>
	public const string FIELD_EVENT_NAME = "eventName";

	/// <summary>
	/// デバッグ用
	/// </summary>
	[SerializeField]
	private bool debugError;            //強制エラー
	/// <summary>
	/// Seconds to wait before each step's request; 0 sends at once. It applies per step, so a chain
	/// of four steps waits four times.
	/// </summary>
	[SerializeField]
	private float lagTime;              //送信するまで遅らせる時間
	/// <summary>
	/// Hours added to the server-derived clock in TimeAsync and again to nowTime in CheckChangeDay;
	/// 0 leaves times unshifted.
	/// </summary>
	[SerializeField]
	private int debugAddHour;           //時間をずらす

	/// <summary>
	/// 通信タイプ
	/// </summary>
	public NETWORK_KIND NetworkKind;
	/// <summary>
	/// 通信アクセスキュー
	/// </summary>
	public System.Collections.Generic.Queue<ACCESS_KIND> AceessQueue = new System.Collections.Generic.Queue<ACCESS_KIND>();

	/// <summary>
	/// 送る値
	/// </summary>
	private ArgData argData;
	/// <summary>
	/// 返された値
	/// </summary>
	private ReturnData returnData;
	/// <summary>
	/// 時刻
	/// </summary>
	private Clock clock;
	/// <summary>
	/// これを通信の後に実行する
	/// </summary>
	private CallBackData callbackData;

	/// <summary>
	/// 通信時間
	/// </summary>
	private float accessWaitTime;

	/// <summary>
	/// Does nothing; setup happens in Awake, which reads PlayerPrefs and initialises the argData,
	/// returnData and clock structs.
	/// </summary>
	public NiftyNetwork()
	{
		
	}

	/// <summary>
	/// クラウドDBのバージョン
	/// </summary>
	private int NETWORK_VERSION = 1; //1からスタート

	/// <summary>
	/// プレイヤーId
	/// </summary>
	private string userId = string.Empty;

	/// <summary>
	/// プレイヤー名
	/// </summary>
	private string userName = string.Empty;

	/// <summary>
	/// 引継ぎID
	/// </summary>
	private string takeOverId = string.Empty;

	/// <summary>
	/// プレイヤー攻撃力
	/// </summary>
	private int userPower = 500;

	/// <summary>
	/// ログイン時間
	/// </summary>
	private DateTime loginTime;

	/// <summary>
	/// プラットフォーム
	/// </summary>
	private PLATFORM_KIND platform;

	/// <summary>
	/// 定時通信であるか
	/// </summary>
	private bool accessFlg;

	/// <summary>
	/// 共に行くリストのIDリスト
	/// </summary>
	private List<string> partyIdList = new List<string>();

	/// <summary>
	/// 共に行くリストの時間リスト
	/// </summary>
	private List<DateTime> partyTimeList = new List<DateTime>();

	/// <summary>
	/// コロシアムのIDリスト
	/// </summary>
	private List<string> colosseumIdList = new List<string>();

	/// <summary>
	/// コロシアムの時間リスト
	/// </summary>
	private List<DateTime> colosseumTimeList = new List<DateTime>();

	/// <summary>
	/// あいさつのIDリスト
	/// </summary>
	private List<string> greetIdList = new List<string>();

	/// <summary>
	/// あいさつの時間リスト
	/// </summary>
	private List<DateTime> greetTimeList = new List<DateTime>();

	/// <summary>
	/// 応援回数
	/// </summary>
	private int cheerNum;

	/// <summary>
	/// 応援した時間
	/// </summary>
	private DateTime cheerTime;

	/// <summary>
	/// 応援リスト
	/// </summary>
	private List<string> cheerList = new List<string>();

	/// <summary>
	/// 日付変更チェックフラグ
	/// </summary>
	private bool checkChangeDayFlg;

	/// <summary>
	/// フレンドの数
	/// </summary>
	private int friendDataNum;

	/// <summary>
	/// フレンドデータのリスト
	/// </summary>
	private string[] friendData;

	/// <summary>
	/// 申請の数
	/// </summary>
	private int friendReceiveNum;

	/// <summary>
	/// リトライ判定
	/// </summary>
	private bool retryFlg;
	/// <summary>
	/// リトライ判定
	/// </summary>
	private bool autoRetry;

	/// <summary>
	/// 強制的に時間を受け取る
	/// </summary>
	private bool timeRemit;

	/// <summary>
	/// IDのリストの一時保存
	/// </summary>
	private string[] friendIdList;

	/// <summary>
	/// 起動時の処理
	/// </summary>
	public void Awake()
	{
		// The sign-up flag stays 0 until SignUpAsync, DataReset or ChangeIdAndName sets it, so
		// until an account is created every launch generates and stores a fresh 20-character ID.
		if (PlayerPrefs.GetInt(DEFINE_SIGN_UP, 0) == 0)
		{
			userId = GenerateId(20);
			PlayerPrefs.SetString(DEFINE_USER_ID, userId);
			PlayerPrefs.Save();
		}
		else
		{
			// Returning player: the stored ID, name and take-over ID are used, and a missing key
			// yields an empty string from PlayerPrefs.
			userId = PlayerPrefs.GetString(DEFINE_USER_ID);
			userName = PlayerPrefs.GetString(DEFINE_USER_NAME);
			takeOverId = PlayerPrefs.GetString(DEFINE_TAKE_OVER_ID);
		}

		// The platform value is sent as an int with a new account and selects which version column
		// TimeAsync compares; OTHER is treated like Android there.
		if (Application.platform == RuntimePlatform.Android)
		{
			platform = PLATFORM_KIND.ANDROID;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			platform = PLATFORM_KIND.iOS;
		}
		else
		{
			platform = PLATFORM_KIND.OTHER;
		}
		// These structs hold list and string fields that are null until Init runs, so Awake must
		// have run before any Call method.
		argData.Init();
		returnData.Init();
		clock.Init();

		// Restores the parallel ID and time lists that TimeAsync prunes and that exclude recent
		// partners, colosseum opponents and greeted friends from later requests.
		partyIdList = PlayerPrefsUtility.LoadList<string>(DEFINE_PARTY_ID_LIST);
		partyTimeList = PlayerPrefsUtility.LoadList<DateTime>(DEFINE_PARTY_TIME_LIST);
		colosseumIdList = PlayerPrefsUtility.LoadList<string>(DEFINE_COLOSSEUM_ID_LIST);
		colosseumTimeList = PlayerPrefsUtility.LoadList<DateTime>(DEFINE_COLOSSEUM_TIME_LIST);
		greetIdList = PlayerPrefsUtility.LoadList<string>(DEFINE_GREET_ID_LIST);
		greetTimeList = PlayerPrefsUtility.LoadList<DateTime>(DEFINE_GREET_TIME_LIST);
		cheerList = PlayerPrefsUtility.LoadList<string>(DEFINE_CHEER_LIST);
		cheerNum = PlayerPrefs.GetInt(DEFINE_CHEER_NUM, 0);
		// A missing key falls back to the default DateTime string, which parses to the minimum
		// date, so the first TIME sync sees a different day and resets cheerNum.
		cheerTime = DateTime.Parse(PlayerPrefs.GetString(DEFINE_CHEER_TIME, new DateTime().ToString()));
	}

	/// <summary>
	/// プレイヤーデータリセット
	/// </summary>
	public void DataReset()
	{
		// Marks the device as signed out, then clears both heal timers to the default-DateTime
		// value that StaminaDown and ColosseumDown treat as not started.
		PlayerPrefs.SetInt(DEFINE_SIGN_UP, 0);
		PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, new DateTime().ToString());
		PlayerPrefs.SetString(DEFINE_START_COLOSSEUM_HEAL_TIME, new DateTime().ToString());
		// A new random ID replaces the old one; the stored userName and take-over prefs are left
		// as they were.
		userId = GenerateId(20);
		PlayerPrefs.SetString(DEFINE_USER_ID, userId);
		// The flag ends at 1, so the next Awake loads this new ID instead of generating another.
		PlayerPrefs.SetInt(DEFINE_SIGN_UP, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void FixedUpdate()
	{
		//時間カウント開始
		if (clock.startClockFlg)
		{
			// Extrapolates server time from unscaled real time since the last sync: if the sync
			// gave 10:00:00 at realtime 100.0, then at realtime 130.5 clockTime reads 10:00:30.5.
			clock.clockTime = clock.startClockTime.AddSeconds(Time.realtimeSinceStartup - clock.startRealTime);
		}
		//フラグ立ってたら
		if (accessFlg)
		{
			//経過時間
			accessWaitTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// テストコールバック
	/// </summary>
	/// <param name="value"></param>
	private void TestCallBack(ReturnData value)
	{
		// Has the CallBackData signature, so it can be passed to any Call method to log whether
		// the chain ended in success.
		if (value.success)
		{
			Debug.Log("テスト成功");
		}
		else
		{
			Debug.Log("テスト失敗");
		}
	}

	/// <summary>
	/// キューに入れる処理
	/// </summary>
	/// <param name="kind"></param>
	private void AccessEnqueue(NETWORK_KIND kind)
	{
		// Records the requested kind and expands it into ACCESS_KIND steps; steps are appended, so
		// anything still in the queue runs first.
		NetworkKind = kind;
		switch (NetworkKind)
		{
			case NETWORK_KIND.TIME:
				// Only a TIME-only request sets this; TimeAsync then refreshes loginTime and
				// clears it, and CheckChangeDay returns false while it is set.
				checkChangeDayFlg = true;
				AceessQueue.Enqueue(ACCESS_KIND.TIME);
				break;
			case NETWORK_KIND.SIGN_UP:
				// Sign-up runs TIME first so the clock and returnData.time are set before
				// SignUpAsync stores loginTime, then issues a take-over code and fetches presents.
				AceessQueue.Enqueue(ACCESS_KIND.TIME);
				AceessQueue.Enqueue(ACCESS_KIND.SIGN_UP);
				AceessQueue.Enqueue(ACCESS_KIND.SET_TAKE_OVER);
				AceessQueue.Enqueue(ACCESS_KIND.PRESENT_GET_LIST);
				break;
			case NETWORK_KIND.LOGIN:
				// Same chain as sign-up with LOGIN in place of SIGN_UP; SetTakeOverAsync sees
				// argData.takeOver.login and leaves an existing row's enable column unchanged.
				AceessQueue.Enqueue(ACCESS_KIND.TIME);
				AceessQueue.Enqueue(ACCESS_KIND.LOGIN);
				AceessQueue.Enqueue(ACCESS_KIND.SET_TAKE_OVER);
				AceessQueue.Enqueue(ACCESS_KIND.PRESENT_GET_LIST);
				break;
			case NETWORK_KIND.UPDATE_USER_DATA:
				AceessQueue.Enqueue(ACCESS_KIND.UPDATE_USER_DATA);
				break;
			case NETWORK_KIND.FIND_PARTY:
				// TIME first prunes partners older than two hours from partyIdList; the friend
				// step must precede the other step because FindPartyOtherAsync sizes its share
				// from the friends already found.
				AceessQueue.Enqueue(ACCESS_KIND.TIME);
				AceessQueue.Enqueue(ACCESS_KIND.FIND_PARTY_FRIEND);
				AceessQueue.Enqueue(ACCESS_KIND.FIND_PARTY_OTHER);
				break;
			case NETWORK_KIND.FRIEND_REQUEST_SEND:
				AceessQueue.Enqueue(ACCESS_KIND.FRIEND_REQUEST_SEND);
				break;
			case NETWORK_KIND.FRIEND_REQUEST_SEND_INPUT:
				AceessQueue.Enqueue(ACCESS_KIND.FRIEND_REQUEST_SEND_INPUT);
				break;
			case NETWORK_KIND.FRIEND_REQUEST_ACCEPT:
				AceessQueue.Enqueue(ACCESS_KIND.FRIEND_REQUEST_ACCEPT);
				break;
			case NETWORK_KIND.FRIEND_REQUEST_REFUSE:
				AceessQueue.Enqueue(ACCESS_KIND.FRIEND_REQUEST_REFUSE);
				break;
			case NETWORK_KIND.FRIEND_REQUEST_CANCEL:
				AceessQueue.Enqueue(ACCESS_KIND.FRIEND_REQUEST_CANCEL);
				break;
			case NETWORK_KIND.FRIEND_CANCEL:
				AceessQueue.Enqueue(ACCESS_KIND.FRIEND_CANCEL);
				break;
			case NETWORK_KIND.FRIEND_GET_LIST:
				AceessQueue.Enqueue(ACCESS_KIND.TIME);
				AceessQueue.Enqueue(ACCESS_KIND.FRIEND_GET_LIST);
				break;
			case NETWORK_KIND.FIND_RIVAL:
				// TIME first drops colosseum opponents recorded more than a minute ago, so they
				// become searchable again.
				AceessQueue.Enqueue(ACCESS_KIND.TIME);
				AceessQueue.Enqueue(ACCESS_KIND.FIND_RIVAL);
				break;
			case NETWORK_KIND.TOGETHER:
				// TIME refreshes clock.clockTime, which TogetherAsync stores next to the partner's
				// ID.
				AceessQueue.Enqueue(ACCESS_KIND.TIME);
				AceessQueue.Enqueue(ACCESS_KIND.TOGETHER);
				break;
			case NETWORK_KIND.CHEER:
				AceessQueue.Enqueue(ACCESS_KIND.CHEER);
				break;
			case NETWORK_KIND.GREET:
				AceessQueue.Enqueue(ACCESS_KIND.GREET);
				break;
			case NETWORK_KIND.COLOSSEUMU_WIN_LOSE:
				// Both steps always run: the win step updates the winner's row and the lose step
				// the loser's row, whichever side the local player is on.
				AceessQueue.Enqueue(ACCESS_KIND.COLOSSEUMU_WIN);
				AceessQueue.Enqueue(ACCESS_KIND.COLOSSEUMU_LOSE);
				break;
			case NETWORK_KIND.COLOSSEUMU_DATA:
				AceessQueue.Enqueue(ACCESS_KIND.COLOSSEUMU_DATA);
				break;
			case NETWORK_KIND.GET_ORB:
				AceessQueue.Enqueue(ACCESS_KIND.GET_ORB);
				break;
			case NETWORK_KIND.SET_ORB:
				AceessQueue.Enqueue(ACCESS_KIND.SET_ORB);
				break;
			case NETWORK_KIND.SET_ORB_AND_TIME:
				// Same SET_ORB step preceded by a TIME sync, which also restarts the stamina and
				// colosseum timers through StartClock.
				AceessQueue.Enqueue(ACCESS_KIND.TIME);
				AceessQueue.Enqueue(ACCESS_KIND.SET_ORB);
				break;
			case NETWORK_KIND.DUMMY:
				AceessQueue.Enqueue(ACCESS_KIND.DUMMY);
				break;
			case NETWORK_KIND.PRESENT_GET_LIST:
				AceessQueue.Enqueue(ACCESS_KIND.TIME);
				AceessQueue.Enqueue(ACCESS_KIND.PRESENT_GET_LIST);
				break;
			case NETWORK_KIND.TAKE_OVER:
				// After TakeOverAsync adopts the old account, SetTakeOverAsync writes a new code
				// with enable forced to 0, so each code works once; if TakeOverAsync suspends the
				// queue this second step never runs.
				AceessQueue.Enqueue(ACCESS_KIND.TAKE_OVER);
				AceessQueue.Enqueue(ACCESS_KIND.SET_TAKE_OVER);
				break;
			case NETWORK_KIND.GET_TAKE_OVER:
				AceessQueue.Enqueue(ACCESS_KIND.GET_TAKE_OVER);
				break;
			case NETWORK_KIND.SET_TAKE_OVER:
				AceessQueue.Enqueue(ACCESS_KIND.SET_TAKE_OVER);
				break;
			case NETWORK_KIND.EVENT_GET_TEAM_DATA:
				AceessQueue.Enqueue(ACCESS_KIND.EVENT_GET_TEAM_DATA);
				break;

		}
	}

	/// <summary>
	/// スタート
	/// </summary>
	private void AccessStart()
	{
		//失敗デバック用。
		if (debugError)
		{
			// With debugError set no request is made and the step fails after one second.
			StartCoroutine(_DebugError());
		}
		else
		{
			//リトライならリミットタイムまで遅らせる。
			if (retryFlg)
			{
				// A retry waits one second; this writes the serialized lagTime field, so the
				// one-second delay also applies to later requests.
				lagTime = 1f;
			}
			//送る時間
			if (lagTime > 0f)
			{
				// Every step of a chain passes through AccessStart, so the lag is applied before
				// each step, not once per chain.
				StartCoroutine(_LagTime());
			}
			else
			{
				//通信スタートメソッド
				StartAccess();
			}
		}
	}

	/// <summary>
	/// デバック用処理
	/// </summary>
	/// <returns></returns>
	IEnumerator _DebugError()
	{
		// Takes the same path as a real error, including the automatic retry once accessWaitTime
		// has passed 5 seconds.
		yield return new WaitForSeconds(1f);
		AccessFailed();
	}

	/// <summary>
	/// わざと遅らせる
	/// </summary>
	/// <returns></returns>
	IEnumerator _LagTime()
	{
		// WaitForSeconds counts scaled time, unlike the clock, which follows unscaled real time.
		yield return new WaitForSeconds(lagTime);
		StartAccess();
	}

	/// <summary>
	/// きゅーに入れた順番で実行される
	/// </summary>
	private void StartAccess()
	{
		// Peeks without dequeuing; the step stays at the front until AccessSuccess removes it,
		// which lets Retry resend the same step.
		switch (AccessPeek())
		{
			case ACCESS_KIND.TIME:
				TimeAsync();
				break;
			case ACCESS_KIND.SIGN_UP:
				SignUpAsync();
				break;
			case ACCESS_KIND.LOGIN:
				LoginAsync();
				break;
			case ACCESS_KIND.UPDATE_USER_DATA:
				UpdateUserDataAsync();
				break;
			case ACCESS_KIND.FIND_PARTY_FRIEND:
				FindPartyFriendAsync();
				break;
			case ACCESS_KIND.FIND_PARTY_OTHER:
				FindPartyOtherAsync();
				break;
			case ACCESS_KIND.FRIEND_REQUEST_SEND:
				FriendRequestSendAsync();
				break;
			case ACCESS_KIND.FRIEND_REQUEST_SEND_INPUT:
				FriendRequestSendInputAsync();
				break;
			case ACCESS_KIND.FRIEND_REQUEST_ACCEPT:
				FriendRequestAcceptAsync();
				break;
			case ACCESS_KIND.FRIEND_REQUEST_REFUSE:
				FriendRequestRefuseAsync();
				break;
			case ACCESS_KIND.FRIEND_REQUEST_CANCEL:
				FriendRequestCancelAsync();
				break;
			case ACCESS_KIND.FRIEND_CANCEL:
				FriendCancelAsync();
				break;
			case ACCESS_KIND.FRIEND_GET_LIST:
				FriendGetListAsync();
				break;
			case ACCESS_KIND.FIND_RIVAL:
				FindRivalAsync();
				break;
			case ACCESS_KIND.TOGETHER:
				TogetherAsync();
				break;
			case ACCESS_KIND.CHEER:
				CheerAsync();
				break;
			case ACCESS_KIND.GREET:
				GreetAsync();
				break;
			case ACCESS_KIND.COLOSSEUMU_WIN:
				ColosseumWinAsync();
				break;
			case ACCESS_KIND.COLOSSEUMU_LOSE:
				ColosseumLoseAsync();
				break;
			case ACCESS_KIND.COLOSSEUMU_DATA:
				ColosseumDataAsync();
				break;
			case ACCESS_KIND.GET_ORB:
				GetOrbAsync();
				break;
			case ACCESS_KIND.SET_ORB:
				SetOrbAsync();
				break;
			case ACCESS_KIND.DUMMY:
				DummyAsync();
				break;
			case ACCESS_KIND.PRESENT_GET_LIST:
				PresentGetListAsync();
				break;
			case ACCESS_KIND.TAKE_OVER:
				TakeOverAsync();
				break;
			case ACCESS_KIND.SET_TAKE_OVER:
				SetTakeOverAsync();
				break;
			case ACCESS_KIND.GET_TAKE_OVER:
				GetTakeOverAsync();
				break;
			// AccessEnqueue never produces EVENT_SEND_TEAM_DATA; only CallColosseumWinLose puts it
			// in the queue directly.
			case ACCESS_KIND.EVENT_SEND_TEAM_DATA:
				EventSendTeamDataAsync();
				break;
			case ACCESS_KIND.EVENT_GET_TEAM_DATA:
				EventGetTeamDataAsync();
				break;
		}
	}

	/// <summary>
	/// 再通信
	/// </summary>
	public void Retry()
	{
		//リトライに切り替え
		retryFlg = true;
		//通信スタートメソッド
		AccessStart();
	}

	/// <summary>
	/// データのコールバックを設定などする。
	/// </summary>
	/// <param name="_callback"></param>
	public void AccessInit(CallBackData _callback)
	{
		//リトライじゃない
		retryFlg = false;
		//コールバック
		callbackData = _callback;
		//通信したままフラグ
		accessFlg = true;
		//通信した時間
		accessWaitTime = 0f;
	}

	/// <summary>
	/// 最初をピークする
	/// </summary>
	/// <returns></returns>
	public ACCESS_KIND AccessPeek()
	{
		// Throws InvalidOperationException when the queue is empty, as Queue<T>.Peek does.
		return AceessQueue.Peek();
	}

	/// <summary>
	/// うまく通信中止
	/// </summary>
	public void AccessSuspend()
	{
		// Dropping all pending steps makes the next AccessSuccess find an empty queue, skip the
		// dequeue and deliver the callback at once with success true; steps use this to end a
		// chain early while reporting a result flag.
		AceessQueue = new Queue<ACCESS_KIND>();
	}

	/// <summary>
	/// 通信成功
	/// </summary>
	public void AccessSuccess()
	{
		// Set before any following step runs; each step overwrites only its own part of
		// returnData, so other parts keep values from earlier steps.
		returnData.success = true;
		//カウントなくなるまで
		if (AceessQueue.Count > 0)
		{
			// Removes the step that just finished; the guard covers a queue already emptied by
			// AccessSuspend or TimeAsync.
			AceessQueue.Dequeue();
		}
		//カウントある
		if (AceessQueue.Count > 0)
		{
			//通信スタートメソッド
			AccessStart();
		}
		else
		{
			//通信終わったよ
			accessFlg = false;
			//コールバックメソッド
			CallbackData();
		}
	}

	/// <summary>
	/// 通信エラー
	/// </summary>
	public void AccessFailed()
	{
		//5秒かけてもタイムアウトの場合自動で再通信を行い
		//それでもダメだったらエラー扱いにする
		if (!autoRetry && accessWaitTime > 5)
		{
			// Only the first slow failure after a Call retries: each Call resets autoRetry, and a
			// failure under 5 seconds is reported at once. A step failing after 6 seconds is
			// resent after a one-second lag, and a second failure is then reported because
			// autoRetry is set.
			autoRetry = true;
			Retry();
			return;
		}
		// The failed step and those after it stay in the queue, so Retry resends from that step.
		returnData.success = false;
		//通信終わったよ
		accessFlg = false;
		//コールバックメソッド
		CallbackData();
	}

	/// <summary>
	/// コールバックメソッド
	/// </summary>
	public void CallbackData()
	{
		// Delivery goes through a coroutine so the callback never fires sooner than 0.5 seconds
		// after the request began.
		StartCoroutine(_CallbackData());
	}

	/// <summary>
	/// 通信の演出を入れるための時間
	/// </summary>
	/// <returns></returns>
	private IEnumerator _CallbackData()
	{
		// accessWaitTime stops growing once accessFlg is false, so it measures the whole chain:
		// 0.2 seconds of access gives a 0.3-second pause, 0.7 seconds gives none.
		var waitTime = 0.5f - accessWaitTime;
		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}

		// ReturnData is a struct, so the callback gets a copy of its value fields, but its lists
		// are the same objects this class keeps editing.
		callbackData(returnData);
	}

	/// <summary>
	/// デバックで体力開始時間を更新
	/// </summary>
	public void CallDebugStaminaStart()
	{
		// Restarts the clock from device time and reruns StaminaDown and ColosseumDown, which
		// resume any stored heal start times.
		StartClock(DateTime.Now);
	}

	/// <summary>
	/// 時間取得
	/// </summary>
	/// <param name="_callback"></param>
	public void CallTime(CallBackData _callback)
	{
		// Every Call method clears autoRetry so each request gets its own single automatic retry,
		// then AccessInit stores the callback and restarts the wait timer before any step is
		// queued.
		autoRetry = false;
		AccessInit(_callback);
		AccessEnqueue(NETWORK_KIND.TIME);
		AccessStart();
	}

	/// <summary>
	/// ログイン通信
	/// </summary>
	/// <param name="_callback"></param>
	public void CallLogin(CallBackData _callback)
	{
		autoRetry = false;
		AccessInit(_callback);
		// This overload queues only the TIME step; the account update runs in the overload that
		// takes player data.
		AccessEnqueue(NETWORK_KIND.TIME);
		AccessStart();
	}

	/// <summary>
	/// 新規登録通信
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_name"></param>
	/// <param name="_nickname"></param>
	/// <param name="_level"></param>
	/// <param name="_power"></param>
	/// <param name="_team"></param>
	/// <param name="_weapon"></param>
	/// <param name="_status"></param>
	public void CallSignUp(CallBackData _callback, string _user_name, int _nickname, int _level, int _power, int _team, string _weapon, string _status)
	{
		autoRetry = false;
		AccessInit(_callback);
		// Init clears only the signUp slot; the other argData slots keep values from earlier
		// calls.
		argData.signUp.Init();
		argData.signUp.userName = _user_name;
		argData.signUp.nickname = _nickname;
		argData.signUp.level = _level;
		argData.signUp.power = _power;
		argData.signUp.team = _team;
		argData.signUp.weapon = _weapon;
		argData.signUp.status = _status;
		argData.takeOver.Init();
		// Tells SetTakeOverAsync later in this chain to store the new code with enable 0.
		argData.takeOver.signup = true;
		AccessEnqueue(NETWORK_KIND.SIGN_UP);
		AccessStart();
	}

	/// <summary>
	/// ログイン通信 新規した人のみ入ってくる
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_name"></param>
	/// <param name="_nickname"></param>
	/// <param name="_level"></param>
	/// <param name="_power"></param>
	/// <param name="_team"></param>
	/// <param name="_weapon"></param>
	/// <param name="_status"></param>
	public void CallLogin(CallBackData _callback, string _user_name, int _nickname, int _level, int _power, int _team, string _weapon, string _status)
	{
		autoRetry = false;
		AccessInit(_callback);
		// LoginAsync overwrites the stored profile with these values after it has read the pending
		// lists and counters.
		argData.signUp.Init();
		argData.signUp.userName = _user_name;
		argData.signUp.nickname = _nickname;
		argData.signUp.level = _level;
		argData.signUp.power = _power;
		argData.signUp.team = _team;
		argData.signUp.weapon = _weapon;
		argData.signUp.status = _status;
		argData.takeOver.Init();
		// Marks the chain as a login so SetTakeOverAsync leaves an existing row's enable column
		// untouched.
		argData.takeOver.login = true;
		AccessEnqueue(NETWORK_KIND.LOGIN);
		AccessStart();
	}

	/// <summary>
	/// プレイヤーのデータをアップデート
	/// </summary>
	/// <param name="_level"></param>
	/// <param name="_power"></param>
	/// <param name="_team"></param>
	/// <param name="_weapon"></param>
	public void CallUpdateUserData(CallBackData _callback, int _level = -1, int _power = -1, int _team = -1, string _weapon = "")
	{
		autoRetry = false;
		AccessInit(_callback);
		// The -1 and empty-string defaults mean leave that column unchanged; UpdateUserDataAsync
		// writes only numbers of 0 or more and non-empty weapons.
		argData.updateUserData.Init();
		argData.updateUserData.level = _level;
		argData.updateUserData.power = _power;
		argData.updateUserData.team = _team;
		argData.updateUserData.weapon = _weapon;
		AccessEnqueue(NETWORK_KIND.UPDATE_USER_DATA);
		AccessStart();
	}

	/// <summary>
	/// 一緒に行く候補を探す
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_level"></param>
	public void CallFindParty(CallBackData _callback, int _level)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.findParty.Init();
		// Centre of FindPartyOtherAsync's level-distance ranking; the friend step does not read
		// it.
		argData.findParty.level = _level;
		AccessEnqueue(NETWORK_KIND.FIND_PARTY);
		AccessStart();
	}

	/// <summary>
	/// フレンド申請する
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_id"></param>
	public void CallFriendRequest(CallBackData _callback, string _user_id)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.friendRequest.Init();
		// The target is matched by userId; CallFriendRequestInput matches by userName instead.
		argData.friendRequest.userId = _user_id;
		AccessEnqueue(NETWORK_KIND.FRIEND_REQUEST_SEND);
		AccessStart();
	}

	/// <summary>
	/// フレンド申請する(ID入力)
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_name"></param>
	public void CallFriendRequestInput(CallBackData _callback, string _user_name)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.friendRequest.Init();
		// Only userName is filled, so friendRequest.userId stays empty after Init in this path.
		argData.friendRequest.userName = _user_name;
		AccessEnqueue(NETWORK_KIND.FRIEND_REQUEST_SEND_INPUT);
		AccessStart();
	}

	/// <summary>
	/// フレンド申請を受ける
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_id"></param>
	public void CallFriendAccept(CallBackData _callback, string _user_id)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.friendRequest.Init();
		// userId is the player who sent the request now being accepted.
		argData.friendRequest.userId = _user_id;
		AccessEnqueue(NETWORK_KIND.FRIEND_REQUEST_ACCEPT);
		AccessStart();
	}

	/// <summary>
	/// フレンド申請を断る
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_id"></param>
	public void CallFriendRefuse(CallBackData _callback, string _user_id)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.friendRequest.Init();
		// userId is the player whose received request is refused; both rows drop the pending
		// entry.
		argData.friendRequest.userId = _user_id;
		AccessEnqueue(NETWORK_KIND.FRIEND_REQUEST_REFUSE);
		AccessStart();
	}

	/// <summary>
	/// フレンド申請をキャンセルする
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_id"></param>
	public void CallFriendRequestCancel(CallBackData _callback, string _user_id)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.friendRequest.Init();
		// userId is the player a sent request was addressed to; the request is withdrawn from both
		// rows.
		argData.friendRequest.userId = _user_id;
		AccessEnqueue(NETWORK_KIND.FRIEND_REQUEST_CANCEL);
		AccessStart();
	}

	/// <summary>
	/// フレンドを解除する
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_id"></param>
	public void CallFriendCancel(CallBackData _callback, string _user_id)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.friendRequest.Init();
		// userId is the friend to remove; the friendship is removed from both rows.
		argData.friendRequest.userId = _user_id;
		AccessEnqueue(NETWORK_KIND.FRIEND_CANCEL);
		AccessStart();
	}

	/// <summary>
	/// フレンドのデータを取得する
	/// </summary>
	/// <param name="_callback"></param>
	public void CallFriendGetList(CallBackData _callback)
	{
		autoRetry = false;
		AccessInit(_callback);
		AccessEnqueue(NETWORK_KIND.FRIEND_GET_LIST);
		AccessStart();
	}

	/// <summary>
	/// 一緒に行く処理
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_id"></param>
	/// <param name="_exist_flg"></param>
	public void CallTogether(CallBackData _callback, string _user_id, bool _exist_flg)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.together.Init();
		argData.together.userId = _user_id;
		// With existFlg false TogetherAsync only refreshes friendReceiveNum and does not touch the
		// partner's row.
		argData.together.existFlg = _exist_flg;
		AccessEnqueue(NETWORK_KIND.TOGETHER);
		AccessStart();
	}

	/// <summary>
	/// 応援してにーちゃん
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_name"></param>
	public void CallCheer(CallBackData _callback, string _user_name)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.cheer.Init();
		// Cheers are addressed by userName; CheerAsync rejects the player's own name and names
		// already cheered from this device.
		argData.cheer.userName = _user_name;
		AccessEnqueue(NETWORK_KIND.CHEER);
		AccessStart();
	}

	/// <summary>
	/// あいさつ
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_user_id"></param>
	public void CallGreet(CallBackData _callback, string _user_id)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.greet.Init();
		// The greeted friend is recorded locally for today so FriendGetListAsync can mark them as
		// greeted.
		argData.greet.userId = _user_id;
		AccessEnqueue(NETWORK_KIND.GREET);
		AccessStart();
	}

	/// <summary>
	/// ライバルを探す
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_level"></param>
	/// <param name="_team"></param>
	public void CallFindRival(CallBackData _callback, int _level, int _team)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.findRival.Init();
		// FindRivalAsync excludes this team and compares candidates against userPower, which
		// sign-up or login set.
		argData.findRival.level = _level;
		argData.findRival.team = _team;
		AccessEnqueue(NETWORK_KIND.FIND_RIVAL);
		AccessStart();
	}

	/// <summary>
	/// コロシアムの勝敗処理
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_win_flg"></param>
	/// <param name="_user_id"></param>
	public void CallColosseumWinLose(CallBackData _callback, bool _win_flg, string _user_id)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.colosseumWinLose.Init();
		argData.colosseumWinLose.winFlg = _win_flg;
		argData.colosseumWinLose.userId = _user_id;
		// A win puts the event tally step ahead of the win and lose steps, giving the order
		// EVENT_SEND_TEAM_DATA, COLOSSEUMU_WIN, COLOSSEUMU_LOSE.
		if(argData.colosseumWinLose.winFlg)
		{
			AceessQueue.Enqueue(ACCESS_KIND.EVENT_SEND_TEAM_DATA);
		}
		AccessEnqueue(NETWORK_KIND.COLOSSEUMU_WIN_LOSE);
		AccessStart();
	}

	/// <summary>
	/// コロシアムに参加する処理
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_data"></param>
	public void CallColosseumuData(CallBackData _callback, string _data)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.colosseumData.Init();
		// Any non-empty string makes the player eligible as a rival, since FindRivalAsync skips
		// rows whose colosseumData is empty.
		argData.colosseumData.data = _data;
		AccessEnqueue(NETWORK_KIND.COLOSSEUMU_DATA);
		AccessStart();
	}

	/// <summary>
	/// オーブ取得
	/// </summary>
	/// <param name="_callback"></param>
	public void CallGetOrb(CallBackData _callback)
	{
		autoRetry = false;
		AccessInit(_callback);
		AccessEnqueue(NETWORK_KIND.GET_ORB);
		AccessStart();
	}

	/// <summary>
	/// オーブ設定
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_orb"></param>
	public void CallSetOrb(CallBackData _callback, int _orb)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.orb.Init();
		// An absolute count that replaces the stored orb value, not an amount to add.
		argData.orb.orb = _orb;
		AccessEnqueue(NETWORK_KIND.SET_ORB);
		AccessStart();
	}

	/// <summary>
	/// オーブ設定
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_orb"></param>
	public void CallSetOrbAndTime(CallBackData _callback, int _orb)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.orb.Init();
		// Same absolute orb value as CallSetOrb; the chain adds a TIME sync before the write.
		argData.orb.orb = _orb;
		AccessEnqueue(NETWORK_KIND.SET_ORB_AND_TIME);
		AccessStart();
	}

	/// <summary>
	/// ダミー
	/// </summary>
	/// <param name="_callback"></param>
	public void CallDummy(CallBackData _callback, int _time)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.dummy.Init();
		// Seconds _DummyAsync waits before reporting success; no backend call is made.
		argData.dummy.time = _time;
		AccessEnqueue(NETWORK_KIND.DUMMY);
		AccessStart();
	}

	/// <summary>
	/// プレゼント取得
	/// </summary>
	/// <param name="_callback"></param>
	public void CallPresentGetList(CallBackData _callback)
	{
		autoRetry = false;
		AccessInit(_callback);
		AccessEnqueue(NETWORK_KIND.PRESENT_GET_LIST);
		AccessStart();
	}

	/// <summary>
	/// 引継ぎ
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_takeOverId"></param>
	public void CallTakeOver(CallBackData _callback, string _takeOverId)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.takeOver.Init();
		// Look-up key for TakeOverAsync; the takeOver flag then makes SetTakeOverAsync disable the
		// newly issued code.
		argData.takeOver.takeOverId = _takeOverId;
		argData.takeOver.takeOver = true; //無効にする専用
		AccessEnqueue(NETWORK_KIND.TAKE_OVER);
		AccessStart();
	}

	/// <summary>
	/// 引継ぎデータ取得
	/// </summary>
	/// <param name="_callback"></param>
	/// <param name="_userId"></param>
	public void CallGetTakeOver(CallBackData _callback, string _userId)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.takeOver.Init();
		// GetTakeOverAsync matches this userId together with the take-over ID stored on this
		// device.
		argData.takeOver.userId = _userId;
		AccessEnqueue(NETWORK_KIND.GET_TAKE_OVER);
		AccessStart();
	}

	/// <summary>
	/// 引継ぎ有効無効設定
	/// </summary>
	/// <param name="_enable"></param>
	public void CallSetTakeOver(CallBackData _callback, bool _enable)
	{
		autoRetry = false;
		AccessInit(_callback);
		argData.takeOver.Init();
		// Applied only when no signup, login or takeOver flag is set, which the Init just above
		// guarantees.
		argData.takeOver.enable = _enable;
		AccessEnqueue(NETWORK_KIND.SET_TAKE_OVER);
		AccessStart();
	}

	/// <summary>
	/// イベント用チームデータ取得
	/// </summary>
	/// <param name="_callback"></param>
	public void CallEventGetTeamData(CallBackData _callback)
	{
		autoRetry = false;
		AccessInit(_callback);
		// Reads the tally counters of the event row into returnData.eventTeamData.
		AccessEnqueue(NETWORK_KIND.EVENT_GET_TEAM_DATA);
		AccessStart();
	}

	/// <summary>
	/// 現在時刻を取得
	/// </summary>
	private void TimeAsync()
	{
		//ネットワークに繋がらない場合は取得失敗に
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			// With no network the step fails right away; unless more than 5 seconds have already
			// passed in the chain, no automatic retry follows.
			AccessFailed();
			return;
		}

		// Reads the ServerData class and uses only its first row for version numbers, status and
		// message.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("ServerData");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			if (e != null)
			{
				AccessFailed();
				return;
			}

			returnData.serverData.Init();
			returnData.serverData.android = Convert.ToInt32(objectList[0]["android"]);
			returnData.serverData.ios = Convert.ToInt32(objectList[0]["iOS"]);
			returnData.serverData.message = Convert.ToString(objectList[0]["message"]);
			returnData.serverData.status = Convert.ToInt32(objectList[0]["status"]);

			//プラットフォームで更新バージョン検索
			int platformVersion = 0;
			// iOS devices compare the ios column; Android and OTHER devices compare the android
			// column.
			platformVersion = (platform == PLATFORM_KIND.iOS) ? returnData.serverData.ios : returnData.serverData.android;

			//ステータスが0以外はサーバー止まってる
			if (returnData.serverData.status != 0)
			{
				// A non-zero status empties the queue and reports success, so the callback sees
				// serviceStop and no later step of the chain runs.
				returnData.serverData.serviceStop = true;
				AceessQueue = new Queue<ACCESS_KIND>();
				AccessSuccess();
				return;
			} else
			{
				returnData.serverData.serviceStop = false;
			}

			//バージョンがアプリバージョンに達していなかったら終了
			if (platformVersion > NETWORK_VERSION)
			{
				// The server asks for a newer version than NETWORK_VERSION: an android column of 2
				// against 1 empties the queue and reports success with oldVersion set.
				returnData.serverData.oldVersion = true;
				AceessQueue = new Queue<ACCESS_KIND>();
				AccessSuccess();
				return;
			}
			else
			{
				returnData.serverData.oldVersion = false;
			}

			// A column is written and the row saved so that its UpdateDate reflects this moment;
			// that value is then read as the current server time.
			objectList[0]["field"] = 0;
			objectList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}

				//サーバー時刻と端末時刻の誤差は-9:00
				DateTime utcNow = (DateTime)objectList[0].UpdateDate;
				// UpdateDate is taken as UTC and shifted by nine hours, so 00:30 becomes 09:30;
				// values sent back, such as loginTime, subtract the nine hours again.
				DateTime clockTime = utcNow.AddHours(9);
				clockTime = clockTime.AddHours(debugAddHour); //デバック用

				returnData.time.Init();
				returnData.time.nowDateTime = clockTime;
				// Re-anchors the running clock and restarts the stamina and colosseum timers from
				// their stored start times.
				StartClock(clockTime);

				//共に行くリストのデータの削除処理
				if (partyTimeList.Count > 0)
				{
					bool flg = false;
					// Walks backwards so RemoveAt does not shift entries not yet visited; both
					// parallel lists lose the same index.
					for (int i = partyTimeList.Count - 1; i >= 0; i--)
					{
						// Partners chosen more than two hours ago are released: an entry from
						// 07:00 is dropped once the clock passes 09:00.
						if (partyTimeList[i] < clockTime.AddHours(-2))
						{
							partyIdList.RemoveAt(i);
							partyTimeList.RemoveAt(i);
							flg = true;
						}
					}
					// PlayerPrefs is written only when something was removed.
					if (flg)
					{
						PlayerPrefsUtility.SaveList<string>(DEFINE_PARTY_ID_LIST, partyIdList);
						PlayerPrefsUtility.SaveList<DateTime>(DEFINE_PARTY_TIME_LIST, partyTimeList);
					}
				}

				//コロシアムのデータの削除処理
				if (colosseumTimeList.Count > 0)
				{
					bool flg = false;
					for (int i = colosseumTimeList.Count - 1; i >= 0; i--)
					{
						// Colosseum opponents stay excluded from FindRivalAsync for one minute
						// after the match.
						if (colosseumTimeList[i] < clockTime.AddMinutes(-1))
						{
							colosseumIdList.RemoveAt(i);
							colosseumTimeList.RemoveAt(i);
							flg = true;
						}
					}
					if (flg)
					{
						PlayerPrefsUtility.SaveList<string>(DEFINE_COLOSSEUM_ID_LIST, colosseumIdList);
						PlayerPrefsUtility.SaveList<DateTime>(DEFINE_COLOSSEUM_TIME_LIST, colosseumTimeList);
					}
				}

				//あいさつのデータの削除処理
				if (greetTimeList.Count > 0)
				{
					bool flg = false;
					for (int i = greetTimeList.Count - 1; i >= 0; i--)
					{
						// Greet records are kept only for the current calendar day, so each friend
						// can be greeted again once the day changes.
						if (greetTimeList[i].Year != clockTime.Year ||
							greetTimeList[i].Month != clockTime.Month ||
							greetTimeList[i].Day != clockTime.Day)
						{
							greetIdList.RemoveAt(i);
							greetTimeList.RemoveAt(i);
							flg = true;
						}
					}
					if (flg)
					{
						PlayerPrefsUtility.SaveList<string>(DEFINE_GREET_ID_LIST, greetIdList);
						PlayerPrefsUtility.SaveList<DateTime>(DEFINE_GREET_TIME_LIST, greetTimeList);
					}
				}

				//ログイン時間の更新
				if (checkChangeDayFlg)
				{
					// Only a TIME-only request refreshes loginTime here; CheckChangeDay compares
					// the running clock against it.
					loginTime = returnData.time.nowDateTime.AddHours(debugAddHour);
					checkChangeDayFlg = false;
				}

				//日が変わったら応援回数の初期化
				if (cheerTime.Year != clockTime.Year ||
					cheerTime.Month != clockTime.Month ||
					cheerTime.Day != clockTime.Day)
				{
					// A new day resets the cheer count; the cheerList of names is not cleared
					// here.
					cheerNum = 0;
					PlayerPrefs.SetInt(DEFINE_CHEER_NUM, cheerNum);
				}

				AccessSuccess();
				return;
			});
		});
	}

	/// <summary>
	/// 新規登録
	/// </summary>
	private void SignUpAsync()
	{
		// User names must be unique: any existing row with this name ends the chain with overLap
		// true.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo("userName", argData.signUp.userName);
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//存在するプレイヤーの場合
			if (objectList.Count > 0)
			{
				returnData.signUp.Init();
				returnData.signUp.overLap = true;
				// Suspending removes the following SET_TAKE_OVER and PRESENT_GET_LIST steps, so no
				// take-over code is issued for a rejected name.
				AccessSuspend();
				AccessSuccess();
				return;
			}
			else
			{
				returnData.signUp.Init();
				returnData.signUp.overLap = false;

				//攻撃力更新
				userPower = argData.signUp.power;

				// Creates the row with empty friend, together and cheer lists and zero counters;
				// colosseumData starts empty, so the player is not a rival candidate until
				// CallColosseumuData sets it.
				NCMBObject obj = new NCMBObject("UserData");
				obj[FIELD_USER_ID] = userId;
				obj[FIELD_USER_NAME] = argData.signUp.userName;
				obj[FIELD_NICKNAME] = argData.signUp.nickname;
				obj[FIELD_LEVEL] = argData.signUp.level;
				obj[FIELD_POWER] = argData.signUp.power;
				obj[FIELD_TEAM] = argData.signUp.team;
				obj[FIELD_WEAPON] = argData.signUp.weapon;
				obj[FIELD_STATUS] = argData.signUp.status;
				obj[FIELD_FRIEND_LIST] = new string[0];
				obj[FIELD_FRIEND_REQUEST_LIST] = new string[0];
				obj[FIELD_FRIEND_RECEIVE_LIST] = new string[0];
				obj[FIELD_FRIEND_DATA_NUM] = friendDataNum;
				obj[FIELD_TOGETHER_LIST] = new string[0];
				obj[FIELD_TOGETHER_NUM] = 0;
				obj[FIELD_CHEER_LIST] = new string[0];
				obj[FIELD_GREET] = 0;
				obj[FIELD_COLOSSEUM_WIN] = 0;
				obj[FIELD_COLOSSEUM_LOSE] = 0;
				obj[FIELD_COLOSSEUM_DATA] = string.Empty;
				obj[FIELD_COLOSSEUM_CHALLENGE_NUM] = 0;
				// Stored as the enum's integer value.
				obj[FIELD_PLATFORM] = (int)platform;
				obj[FIELD_ORB] = 0;
				// clockTime carries the nine-hour shift added in TimeAsync; subtracting it stores
				// the time on the backend's scale.
				obj[FIELD_LOGIN_TIME] = clock.clockTime.AddHours(-9); //送られる時間は-9:00
				obj.SaveAsync((NCMBException e2) =>
				{
					//失敗したらエラー出力
					if (e2 != null)
					{
						AccessFailed();
						return;
					}
					//プレイヤー情報登録完了
					else
					{
						//Idをセーブ
						PlayerPrefs.SetInt(DEFINE_SIGN_UP, 1);
						// The sign-up flag set just above is not saved here; the SetTakeOverAsync
						// step that follows in the sign-up chain calls PlayerPrefs.Save on
						// success.
						userName = argData.signUp.userName;
						PlayerPrefs.SetString(DEFINE_USER_NAME, userName);
						// returnData.time was filled by the TIME step at the head of this chain.
						loginTime = returnData.time.nowDateTime;

						//改善されたメソッド
						AccessSuccess();
					}
				});
			}
		});
	}

	/// <summary>
	/// ログイン
	/// </summary>
	private void LoginAsync()
	{
		// Finds the player's oldest row by userId; a missing row fails the chain rather than
		// creating one.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.Limit = 1;
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.OrderByAscending("createDate");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//プレイヤーが見つからなかった
			if (objectList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//データ取得
			returnData.together.Init();
			// Clears the parts of returnData this step fills, so values from an earlier login do
			// not reach the callback.
			returnData.cheer.Init();
			returnData.greet.Init();
			returnData.orb.Init();
			returnData.friendData.Init();
			//共に行くリスト
			if (objectList[0].ContainsKey(FIELD_TOGETHER_LIST))
			{
				// The together and cheer lists are optional columns; when present their names go
				// to the caller and are cleared on the server below, so each entry is delivered
				// once.
				returnData.together.userName = new List<string>((string[])((System.Collections.ArrayList)objectList[0][FIELD_TOGETHER_LIST]).ToArray(typeof(string)));
				returnData.together.num = returnData.together.userName.Count;
			}
			//応援してにーちゃんリスト
			if (objectList[0].ContainsKey(FIELD_CHEER_LIST))
			{
				returnData.cheer.userName = new List<string>((string[])((System.Collections.ArrayList)objectList[0][FIELD_CHEER_LIST]).ToArray(typeof(string)));
				returnData.cheer.num = returnData.cheer.userName.Count;
			}
			//あいさつ
			returnData.greet.num = Convert.ToInt32(objectList[0][FIELD_GREET]);
			//オーブ
			returnData.orb.orb = Convert.ToInt32(objectList[0][FIELD_ORB]);
			//フレンドリスト
			returnData.friendData.friendIdList = (string[])((System.Collections.ArrayList)objectList[0][FIELD_FRIEND_LIST]).ToArray(typeof(string));
			//フレンド数
			friendDataNum = CheckFriendDataNum(objectList);
			//フレンド申請リスト
			var friendRequestList = (string[])((System.Collections.ArrayList)objectList[0][FIELD_FRIEND_REQUEST_LIST]).ToArray(typeof(string));
			//フレンド受信リスト
			var friendReceiveList = (string[])((System.Collections.ArrayList)objectList[0][FIELD_FRIEND_RECEIVE_LIST]).ToArray(typeof(string));
			//フレンド申請リストの数
			friendReceiveNum = friendReceiveList.Length;
			//実績
			AchievementManager.AddAchievementData(AchievementManager.Type.FriendNum, returnData.friendData.friendIdList.Length);
			//攻撃力更新
			userPower = Convert.ToInt32(objectList[0][FIELD_POWER]);

			//勝敗と敵データ
			SaveDataManager.ColosseumWinCnt = Convert.ToInt32(objectList[0][FIELD_COLOSSEUM_WIN]);
			// Colosseum totals come from the server and overwrite SaveDataManager's local values.
			SaveDataManager.ColosseumLoseCnt = Convert.ToInt32(objectList[0][FIELD_COLOSSEUM_LOSE]);
			SaveDataManager.ColosseumData = Convert.ToString(objectList[0][FIELD_COLOSSEUM_DATA]);

			//送ったデータに更新する
			objectList[0][FIELD_USER_NAME] = argData.signUp.userName;
			// From here the row takes the profile passed to CallLogin, and the pending counters
			// and lists just read are reset.
			objectList[0][FIELD_NICKNAME] = argData.signUp.nickname;
			objectList[0][FIELD_LEVEL] = argData.signUp.level;
			objectList[0][FIELD_POWER] = argData.signUp.power;
			objectList[0][FIELD_TEAM] = argData.signUp.team;
			objectList[0][FIELD_WEAPON] = argData.signUp.weapon;
			objectList[0][FIELD_STATUS] = argData.signUp.status;
			// Rewrites the friend count from the three lists, so a row without the column, or with
			// a stale one, is corrected at login.
			objectList[0][FIELD_FRIEND_DATA_NUM] = friendDataNum; //古いデータ対策
			// Resetting togetherNum and colosseumChallengeNum reopens the player to party and
			// rival searches, whose filters require these below 20.
			objectList[0][FIELD_TOGETHER_NUM] = 0;
			objectList[0][FIELD_COLOSSEUM_CHALLENGE_NUM] = 0;
			objectList[0][FIELD_LOGIN_TIME] = clock.clockTime.AddHours(-9); //送られる時間は-9:00
			// The three friend lists are written back as they were read.
			objectList[0][FIELD_FRIEND_LIST] = returnData.friendData.friendIdList;
			objectList[0][FIELD_FRIEND_REQUEST_LIST] = friendRequestList;
			objectList[0][FIELD_FRIEND_RECEIVE_LIST] = friendReceiveList;
			objectList[0][FIELD_TOGETHER_LIST] = new string[0];
			objectList[0][FIELD_CHEER_LIST] = new string[0];
			objectList[0][FIELD_GREET] = 0;
			objectList[0].SaveAsync((NCMBException e2) =>
			{
				//失敗したらエラー出力
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				//ログイン時間更新
				loginTime = returnData.time.nowDateTime;
				//改善されたメソッド
				AccessSuccess();
			});
		});
	}

	/// <summary>
	/// 引継ぎ処理
	/// </summary>
	private void TakeOverAsync()
	{
		// Looks up the code the player entered; the oldest matching row wins if several exist.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("TakeOverData");
		query.Limit = 1;
		query.WhereEqualTo(FIELD_TAKE_OVER_ID, argData.takeOver.takeOverId);
		query.OrderByAscending("createDate");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			returnData.takeOver.Init();
			// error and data are reset here because ReturnData.TakeOver.Init leaves them
			// untouched.
			returnData.takeOver.error = false;
			returnData.takeOver.data = string.Empty;

			// Reports 0 or 1 because of the limit of one row.
			returnData.takeOver.count = objectList.Count;							//ヒット数

			if (objectList.Count != 0)
			{
				returnData.takeOver.userId = Convert.ToString(objectList[0][FIELD_USER_ID]);   //利用者ID
				returnData.takeOver.userName = Convert.ToString(objectList[0][FIELD_USER_NAME]); //利用者名
				returnData.takeOver.takeOverId = Convert.ToString(objectList[0][FIELD_TAKE_OVER_ID]); //引継ぎID
				returnData.takeOver.data = Convert.ToString(objectList[0][FIELD_TAKE_OVER_DATA]); //利用者データ
				if (Convert.ToInt32(objectList[0][FIELD_TAKE_OVER_ENABLE]) == 1)
				{
					returnData.takeOver.enable = true;  //有効
					// Adopts the old account's ID and name and persists them, so the following
					// SetTakeOverAsync writes under the adopted ID.
					ChangeIdAndName(returnData.takeOver.userId, returnData.takeOver.userName); //Id入れ替え
				}
				else
				{
					returnData.takeOver.enable = false; //無効
					// A disabled code ends the chain with success true and error set, skipping
					// SET_TAKE_OVER.
					AccessSuspend();  //うまく通信中止
					returnData.takeOver.error = true;   //エラー
				}
			}
			else
			{
				// An unknown code ends the same way: success true, error set, no new code issued.
				AccessSuspend();    //うまく通信中止
				returnData.takeOver.error = true;       //エラー
			}

			AccessSuccess();
			return;
		});
	}

	/// <summary>
	/// 引継ぎ設定
	/// </summary>
	private void GetTakeOverAsync()
	{
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("TakeOverData");
		query.Limit = 1;
		// Both the given userId and this device's stored take-over ID must match; either mismatch
		// fails the chain.
		query.WhereEqualTo(FIELD_USER_ID, argData.takeOver.userId);
		query.WhereEqualTo(FIELD_TAKE_OVER_ID, takeOverId);
		query.OrderByAscending("createDate");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//プレイヤーが見つからなかった
			if (objectList.Count == 0)
			{
				AccessFailed();
				return;
			}

			returnData.takeOver.Init();
			returnData.takeOver.userId = Convert.ToString(objectList[0][FIELD_USER_ID]);   //利用者ID
			returnData.takeOver.userName = Convert.ToString(objectList[0][FIELD_USER_NAME]); //利用者名
			returnData.takeOver.takeOverId = Convert.ToString(objectList[0][FIELD_TAKE_OVER_ID]); //引継ぎID
			returnData.takeOver.data = Convert.ToString(objectList[0][FIELD_TAKE_OVER_DATA]); //利用者データ
			// The enable column holds 1 for enabled; any other value reads as disabled.
			if (Convert.ToInt32(objectList[0][FIELD_TAKE_OVER_ENABLE]) == 1)
			{
				returnData.takeOver.enable = true;  //有効
			}
			else
			{
				returnData.takeOver.enable = false; //無効
			}

			AccessSuccess();
			return;
		});
	}

	/// <summary>
	/// 引継ぎ設定
	/// </summary>
	private void SetTakeOverAsync()
	{
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("TakeOverData");
		// No limit or ordering here; with several rows for this user the first one returned is
		// updated.
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			// Without a row for this user a new TakeOverData row is created.
			NCMBObject obj = null;
			if (objectList.Count > 0)
			{
				//存在するプレイヤーの場合
				obj = objectList[0];
			}
			else
			{
				//存在しないプレイヤーの場合
				obj = new NCMBObject("TakeOverData");
			}

			// 引継ぎ用Idを発行
			string workId = GenerateId(12); //重複はないだろう

			//データを設定する
			obj[FIELD_USER_ID] = userId;
			obj[FIELD_USER_NAME] = userName;
			// A new 12-character code replaces the old one on every call, so a code shown earlier
			// stops matching TakeOverAsync.
			obj[FIELD_TAKE_OVER_ID] = workId;
			// Snapshot of the save data from SaveDataManager at this moment; TakeOverAsync later
			// hands it back as data.
			obj[FIELD_TAKE_OVER_DATA] = SaveDataManager.instance.GetOutputString();
			// Sign-up and completed take-overs force the code off, so it must be enabled
			// explicitly through CallSetTakeOver.
			if (argData.takeOver.signup || argData.takeOver.takeOver)
			{
				obj[FIELD_TAKE_OVER_ENABLE] = 0;	//強制的に無効に
			}
			// Only a plain CallSetTakeOver chain applies the requested value; a login chain leaves
			// the column as it was, and a row newly created during login then has no enable
			// column.
			if (!argData.takeOver.signup && !argData.takeOver.login && !argData.takeOver.takeOver)
			{
				//自分で設定した場合のみ
				if (argData.takeOver.enable)
				{
					obj[FIELD_TAKE_OVER_ENABLE] = 1;    //個別フラグ有効
				}
				else
				{
					obj[FIELD_TAKE_OVER_ENABLE] = 0;    //個別フラグ無効
				}
			}

			//データ保存
			obj.SaveAsync((NCMBException e2) =>
			{
				//失敗したらエラー出力
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					//次回登録できないようにセーブ
					takeOverId = workId;
					// The device keeps the new code so GetTakeOverAsync and GetTakeOverId can use
					// it.
					PlayerPrefs.SetString(DEFINE_TAKE_OVER_ID, takeOverId); //引継ぎIDをセーブ
					// On sign-up, login and take-over argData.takeOver.enable is false after Init,
					// so the local flag is stored as 0.
					if (argData.takeOver.enable)
					{
						PlayerPrefs.SetInt(DEFINE_TAKE_OVER_FLG, 1);        //フラグを保存する
					}
					else
					{
						PlayerPrefs.SetInt(DEFINE_TAKE_OVER_FLG, 0);        //フラグを保存する
					}
					// This Save also persists PlayerPrefs values set earlier in the chain, such as
					// the sign-up flag and user name.
					PlayerPrefs.Save();
					returnData.takeOver.Init();
					returnData.takeOver.enable = argData.takeOver.enable;   //有効フラグ
					returnData.takeOver.takeOverId = takeOverId;            //引継ぎID
					//改善されたメソッド
					AccessSuccess();
				}
			});
		});
	}

	/// <summary>
	/// プレイヤーデータ更新
	/// </summary>
	private void UpdateUserDataAsync()
	{
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.Limit = 1;
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.OrderByAscending("createDate");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//プレイヤーが見つからなかった
			if (objectList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//送ったデータに更新する
			if (argData.updateUserData.level >= 0)
			{
				// Negative numbers and empty strings mean no change; CallUpdateUserData(cb,
				// _power: 800) writes only the power column.
				objectList[0][FIELD_LEVEL] = argData.updateUserData.level;
			}
			if (argData.updateUserData.power >= 0)
			{
				objectList[0][FIELD_POWER] = argData.updateUserData.power;
			}
			if (argData.updateUserData.team >= 0)
			{
				objectList[0][FIELD_TEAM] = argData.updateUserData.team;
			}
			if (argData.updateUserData.weapon != string.Empty)
			{
				objectList[0][FIELD_WEAPON] = argData.updateUserData.weapon;
			}
			if (argData.updateUserData.status != string.Empty)
			{
				objectList[0][FIELD_STATUS] = argData.updateUserData.status;
			}
			objectList[0].SaveAsync((NCMBException e2) =>
			{
				//失敗したらエラー出力
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				//改善されたメソッド
				AccessSuccess();
			});
		});
	}

	/// <summary>
	/// フレンド申請処理
	/// </summary>
	private void FriendRequestSendAsync()
	{
		// Clears only the error flags; the friend lists left by the last FRIEND_GET_LIST stay, and
		// this method edits them.
		returnData.friendData.InitError();

		//フレンド数が20以上だったら終了
		if (friendDataNum >= FRIEND_MAX)
		{
			// The local count covers friends plus pending requests in both directions; at 20 the
			// request is refused with success true and errorMyFull.
			returnData.friendData.errorMyFull = true;
			AccessSuccess();
			return;
		}

		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, argData.friendRequest.userId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> receiveList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (receiveList.Count == 0)
			{
				// An unknown userId fails the chain; the name-based variant reports errorNotFound
				// instead.
				AccessFailed();
				return;
			}

			//フレンド数が20以上
			if(receiveList[0].ContainsKey(FIELD_FRIEND_DATA_NUM))
			{
				// The target's own count is checked only when its row has the column.
				if(Convert.ToInt32(receiveList[0][FIELD_FRIEND_DATA_NUM]) >= FRIEND_MAX)
				{
					returnData.friendData.errorFriendFull = true;
					AccessSuccess();
					return;
				}
			}

			// Adds the sender's ID, stripped of quotes and commas, to the target's received list
			// once only, then recounts the target's three lists.
			receiveList[0].AddUniqueToList(FIELD_FRIEND_RECEIVE_LIST, idCheck(userId));
			// CheckFriendDataNum also replaces this.friendData with the target's lists until the
			// sender's row is counted below.
			receiveList[0][FIELD_FRIEND_DATA_NUM] = CheckFriendDataNum(receiveList);
			receiveList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					// The second write goes to the sender's own row; if it fails, the received
					// entry already saved on the target remains.
					var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
					query2.WhereEqualTo(FIELD_USER_ID, userId);
					query2.Limit = 1;
					query2.FindAsync((List<NCMBObject> requestList, NCMBException e3) =>
					{
						//失敗
						if (e3 != null)
						{
							AccessFailed();
							return;
						}

						//該当するプレイヤーがいない
						if (requestList.Count == 0)
						{
							AccessFailed();
							return;
						}

						// Recording the target in the sender's sent list and recounting refreshes
						// friendDataNum, which gates further requests.
						requestList[0].AddUniqueToList(FIELD_FRIEND_REQUEST_LIST, idCheck(argData.friendRequest.userId));
						friendDataNum = CheckFriendDataNum(requestList);
						requestList[0][FIELD_FRIEND_DATA_NUM] = friendDataNum;
						requestList[0].SaveAsync((NCMBException e4) =>
						{
							if (e4 != null)
							{
								AccessFailed();
								return;
							}
							else
							{
								//フレンド要請に変更
								ReturnData.UserData userData = new ReturnData.UserData();
								userData.userId = Convert.ToString(receiveList[0][FIELD_USER_ID]);
								userData.userName = Convert.ToString(receiveList[0][FIELD_USER_NAME]);
								userData.nickname = Convert.ToInt32(receiveList[0][FIELD_NICKNAME]);
								userData.level = Convert.ToInt32(receiveList[0][FIELD_LEVEL]);
								userData.power = Convert.ToInt32(receiveList[0][FIELD_POWER]);
								userData.team = Convert.ToInt32(receiveList[0][FIELD_TEAM]);
								userData.weapon = Convert.ToString(receiveList[0][FIELD_WEAPON]);
								userData.status = Convert.ToString(receiveList[0][FIELD_STATUS]);
								// The target moves from the candidate list to the sent-requests
								// list that the caller displays.
								returnData.friendData.friendRequest.Add(userData);

								//フレンド候補のデータ削除
								for (int i = 0; i < returnData.friendData.friendCandidate.Count; i++)
								{
									if (returnData.friendData.friendCandidate[i].userId == argData.friendRequest.userId)
									{
										returnData.friendData.friendCandidate.RemoveAt(i);
									}
								}

								//改善されたメソッド
								AccessSuccess();
							}
						});
					});
				}
			});
		});
	}

	/// <summary>
	/// フレンド申請処理
	/// </summary>
	private void FriendRequestSendInputAsync()
	{
		returnData.friendData.InitError();

		//フレンド数が20以上だったら終了
		if (friendDataNum >= FRIEND_MAX)
		{
			returnData.friendData.errorMyFull = true;
			AccessSuccess();
			return;
		}

		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		// Matches the exact userName typed by the player.
		query.WhereEqualTo(FIELD_USER_NAME, argData.friendRequest.userName);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> receiveList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (receiveList.Count == 0)
			{
				// An unknown name is a reported result, not a failure: the chain ends with success
				// true and errorNotFound.
				returnData.friendData.errorNotFound = true;
				AccessSuccess();
				return;
			}

			//フレンド数が20以上
			if (receiveList[0].ContainsKey(FIELD_FRIEND_DATA_NUM))
			{
				if (Convert.ToInt32(receiveList[0][FIELD_FRIEND_DATA_NUM]) >= FRIEND_MAX)
				{
					returnData.friendData.errorFriendFull = true;
					AccessSuccess();
					return;
				}
			}

			receiveList[0].AddUniqueToList(FIELD_FRIEND_RECEIVE_LIST, idCheck(userId));
			receiveList[0][FIELD_FRIEND_DATA_NUM] = CheckFriendDataNum(receiveList);
			receiveList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
					query2.WhereEqualTo(FIELD_USER_ID, userId);
					query2.Limit = 1;
					query2.FindAsync((List<NCMBObject> requestList, NCMBException e3) =>
					{
						//失敗
						if (e3 != null)
						{
							AccessFailed();
							return;
						}

						//該当するプレイヤーがいない
						if (requestList.Count == 0)
						{
							AccessFailed();
							return;
						}

						// The target's ID comes from the found row, since argData holds only the
						// name in this path.
						requestList[0].AddUniqueToList(FIELD_FRIEND_REQUEST_LIST, idCheck(Convert.ToString(receiveList[0][FIELD_USER_ID])));
						friendDataNum = CheckFriendDataNum(requestList);
						requestList[0][FIELD_FRIEND_DATA_NUM] = friendDataNum;
						requestList[0].SaveAsync((NCMBException e4) =>
						{
							if (e4 != null)
							{
								AccessFailed();
								return;
							}
							else
							{
								//フレンド要請に変更
								ReturnData.UserData userData = new ReturnData.UserData();
								userData.userId = Convert.ToString(receiveList[0][FIELD_USER_ID]);
								userData.userName = Convert.ToString(receiveList[0][FIELD_USER_NAME]);
								userData.nickname = Convert.ToInt32(receiveList[0][FIELD_NICKNAME]);
								userData.level = Convert.ToInt32(receiveList[0][FIELD_LEVEL]);
								userData.power = Convert.ToInt32(receiveList[0][FIELD_POWER]);
								userData.team = Convert.ToInt32(receiveList[0][FIELD_TEAM]);
								userData.weapon = Convert.ToString(receiveList[0][FIELD_WEAPON]);
								userData.status = Convert.ToString(receiveList[0][FIELD_STATUS]);
								returnData.friendData.friendRequest.Add(userData);

								//フレンド候補のデータ削除
								for (int i = 0; i < returnData.friendData.friendCandidate.Count; i++)
								{
									if (returnData.friendData.friendCandidate[i].userId == argData.friendRequest.userId)
									{
										returnData.friendData.friendCandidate.RemoveAt(i);
									}
								}

								//改善されたメソッド
								AccessSuccess();
							}
						});
					});
				}
			});
		});
	}

	/// <summary>
	/// フレンド承認処理
	/// </summary>
	private void FriendRequestAcceptAsync()
	{
		returnData.friendData.InitError();

		//フレンド数がFRIEND_MAXを超えていたら終了
		if (friendDataNum > FRIEND_MAX)
		{
			// Acceptance is blocked only when the count already exceeds 20, so at exactly 20 it
			// proceeds; accepting moves one ID from the received list to the friend list, so the
			// combined count does not grow.
			returnData.friendData.errorMyFull = true;
			AccessSuccess();
			return;
		}

		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, argData.friendRequest.userId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> requestList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (requestList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//フレンド数が20を超えている
			if (requestList[0].ContainsKey(FIELD_FRIEND_DATA_NUM))
			{
				// Same strict comparison for the requester's stored count.
				if (Convert.ToInt32(requestList[0][FIELD_FRIEND_DATA_NUM]) > FRIEND_MAX)
				{
					returnData.friendData.errorFriendFull = true;
					AccessSuccess();
					return;
				}
			}

			// 相手の申請リストから自分を削除し、フレンドに追加
			requestList[0].RemoveRangeFromList(FIELD_FRIEND_REQUEST_LIST, new[] { userId });
			// On the requester's row the local player leaves the sent list and joins the friend
			// list.
			requestList[0].AddUniqueToList(FIELD_FRIEND_LIST, idCheck(userId));
			requestList[0].SaveAsync((NCMBException e4) =>
			{
				if (e4 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					// フレンドリストに追加
					ReturnData.UserData userData = new ReturnData.UserData();
					userData.userId = Convert.ToString(requestList[0][FIELD_USER_ID]);
					userData.userName = Convert.ToString(requestList[0][FIELD_USER_NAME]);
					userData.nickname = Convert.ToInt32(requestList[0][FIELD_NICKNAME]);
					userData.level = Convert.ToInt32(requestList[0][FIELD_LEVEL]);
					userData.power = Convert.ToInt32(requestList[0][FIELD_POWER]);
					userData.team = Convert.ToInt32(requestList[0][FIELD_TEAM]);
					userData.weapon = Convert.ToString(requestList[0][FIELD_WEAPON]);
					userData.status = Convert.ToString(requestList[0][FIELD_STATUS]);
					// The accepted player joins returnData's friend list, and friendIdList is
					// rebuilt from it so later party searches include them.
					returnData.friendData.friend.Add(userData);

					//要請リストから相手を削除
					for (int i = 0; i < returnData.friendData.friendReceive.Count; i++)
					{
						if (returnData.friendData.friendReceive[i].userId == argData.friendRequest.userId)
						{
							returnData.friendData.friendReceive.RemoveAt(i);
						}
					}

					//フレンドIDのリストを更新
					returnData.friendData.friendIdList = new string[returnData.friendData.friend.Count];
					for (int i = 0; i < returnData.friendData.friend.Count; i++)
					{
						returnData.friendData.friendIdList[i] = returnData.friendData.friend[i].userId;
					}

					// 自分の申請リストから相手を削除し、フレンドに追加
					var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
					query2.WhereEqualTo(FIELD_USER_ID, userId);
					query2.Limit = 1;
					query2.FindAsync((List<NCMBObject> receiveList, NCMBException e3) =>
					{
						//失敗
						if (e3 != null)
						{
							AccessFailed();
							return;
						}
						else
						{
							// The local row loses the requester from its received list and gains
							// them as a friend.
							receiveList[0].RemoveRangeFromList(FIELD_FRIEND_RECEIVE_LIST, new[] { argData.friendRequest.userId });
							receiveList[0].AddUniqueToList(FIELD_FRIEND_LIST, idCheck(argData.friendRequest.userId));
							// Recounting refreshes friendDataNum and this.friendData from the
							// local row.
							friendDataNum = CheckFriendDataNum(receiveList);
							receiveList[0][FIELD_FRIEND_DATA_NUM] = friendDataNum;
							receiveList[0].SaveAsync((NCMBException e2) =>
							{
								if (e2 != null)
								{
									AccessFailed();
									return;
								}
								else
								{
									//フレンド要請リストの数を更新
									friendReceiveNum = ((string[])((System.Collections.ArrayList)receiveList[0][FIELD_FRIEND_RECEIVE_LIST]).ToArray(typeof(string))).Length;

									//実績
									AchievementManager.AddAchievementData(AchievementManager.Type.FriendNum, returnData.friendData.friendIdList.Length);
									//改善されたメソッド
									AccessSuccess();
								}
							});
						}
					});
				}
			});
		});
	}

	/// <summary>
	/// フレンド要請を断る
	/// </summary>
	private void FriendRequestRefuseAsync()
	{
		// Starts with the local row, the reverse of accept: the requester's ID leaves the received
		// list before the requester's own sent list is cleaned.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> receiveList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (receiveList.Count == 0)
			{
				AccessFailed();
				return;
			}

			returnData.friendData.InitError();
			receiveList[0].RemoveRangeFromList(FIELD_FRIEND_RECEIVE_LIST, new[] { argData.friendRequest.userId });
			friendDataNum = CheckFriendDataNum(receiveList);
			receiveList[0][FIELD_FRIEND_DATA_NUM] = friendDataNum;
			receiveList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
					query2.WhereEqualTo(FIELD_USER_ID, argData.friendRequest.userId);
					query2.Limit = 1;
					query2.FindAsync((List<NCMBObject> requestList, NCMBException e3) =>
					{
						//失敗
						if (e3 != null)
						{
							AccessFailed();
							return;
						}

						//該当するプレイヤーがいない
						if (requestList.Count == 0)
						{
							AccessFailed();
							return;
						}

						// Removes the local player from the requester's sent list; recounting that
						// row leaves this.friendData holding the requester's lists.
						requestList[0].RemoveRangeFromList(FIELD_FRIEND_REQUEST_LIST, new[] { userId });
						requestList[0][FIELD_FRIEND_DATA_NUM] = CheckFriendDataNum(requestList);
						requestList[0].SaveAsync((NCMBException e4) =>
						{
							if (e4 != null)
							{
								AccessFailed();
								return;
							}
							else
							{
								//フレンド要請を削除
								for (int i = 0; i < returnData.friendData.friendReceive.Count; i++)
								{
									if (returnData.friendData.friendReceive[i].userId == argData.friendRequest.userId)
									{
										returnData.friendData.friendReceive.RemoveAt(i);
									}
								}

								//フレンド要請リストの数を更新
								friendReceiveNum = ((string[])((System.Collections.ArrayList)receiveList[0][FIELD_FRIEND_RECEIVE_LIST]).ToArray(typeof(string))).Length;

								//改善されたメソッド
								AccessSuccess();
							}
						});
					});
				}
			});
		});
	}

	/// <summary>
	/// フレンド申請をキャンセル
	/// </summary>
	private void FriendRequestCancelAsync()
	{
		// Withdraws a sent request in three places: the local sent list, then the target's
		// received list, then returnData's friendRequest list.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> requestList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (requestList.Count == 0)
			{
				AccessFailed();
				return;
			}

			returnData.friendData.InitError();
			requestList[0].RemoveRangeFromList(FIELD_FRIEND_REQUEST_LIST, new[] { argData.friendRequest.userId });
			friendDataNum = CheckFriendDataNum(requestList);
			requestList[0][FIELD_FRIEND_DATA_NUM] = friendDataNum;
			requestList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
					query2.WhereEqualTo(FIELD_USER_ID, argData.friendRequest.userId);
					query2.Limit = 1;
					query2.FindAsync((List<NCMBObject> receiveList, NCMBException e3) =>
					{
						//失敗
						if (e3 != null)
						{
							AccessFailed();
							return;
						}

						//該当するプレイヤーがいない
						if (receiveList.Count == 0)
						{
							AccessFailed();
							return;
						}

						receiveList[0].RemoveRangeFromList(FIELD_FRIEND_RECEIVE_LIST, new[] { userId });
						receiveList[0][FIELD_FRIEND_DATA_NUM] = CheckFriendDataNum(receiveList);
						receiveList[0].SaveAsync((NCMBException e4) =>
						{
							if (e4 != null)
							{
								AccessFailed();
								return;
							}
							else
							{
								//フレンド申請を削除
								for (int i = 0; i < returnData.friendData.friendRequest.Count; i++)
								{
									if (returnData.friendData.friendRequest[i].userId == argData.friendRequest.userId)
									{
										returnData.friendData.friendRequest.RemoveAt(i);
									}
								}

								//改善されたメソッド
								AccessSuccess();
							}
						});
					});
				}
			});
		});
	}

	/// <summary>
	/// フレンド解除
	/// </summary>
	private void FriendCancelAsync()
	{
		// Removes the friendship on both rows, local first; a failure on the second row leaves the
		// local removal in place.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> friendList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (friendList.Count == 0)
			{
				AccessFailed();
				return;
			}

			returnData.friendData.InitError();
			friendList[0].RemoveRangeFromList(FIELD_FRIEND_LIST, new[] { argData.friendRequest.userId });
			friendDataNum = CheckFriendDataNum(friendList);
			friendList[0][FIELD_FRIEND_DATA_NUM] = friendDataNum;
			friendList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
					query2.WhereEqualTo(FIELD_USER_ID, argData.friendRequest.userId);
					query2.Limit = 1;
					query2.FindAsync((List<NCMBObject> friendList2, NCMBException e3) =>
					{
						//失敗
						if (e3 != null)
						{
							AccessFailed();
							return;
						}

						//該当するプレイヤーがいない
						if (friendList2.Count == 0)
						{
							AccessFailed();
							return;
						}

						friendList2[0].RemoveRangeFromList(FIELD_FRIEND_LIST, new[] { userId });
						friendList2[0][FIELD_FRIEND_DATA_NUM] = CheckFriendDataNum(friendList2);
						friendList2[0].SaveAsync((NCMBException e4) =>
						{
							if (e4 != null)
							{
								AccessFailed();
								return;
							}
							else
							{
								//フレンド削除
								for (int i = 0; i < returnData.friendData.friend.Count; i++)
								{
									if (returnData.friendData.friend[i].userId == argData.friendRequest.userId)
									{
										returnData.friendData.friend.RemoveAt(i);
									}
								}

								//フレンドIDのリストを更新
								returnData.friendData.friendIdList = new string[returnData.friendData.friend.Count];
								// friendIdList is rebuilt so FindPartyFriendAsync no longer
								// includes the removed friend.
								for (int i = 0; i < returnData.friendData.friend.Count; i++)
								{
									returnData.friendData.friendIdList[i] = returnData.friendData.friend[i].userId;
								}

								//改善されたメソッド
								AccessSuccess();
							}
						});
					});
				}
			});
		});
	}

	/// <summary>
	/// フレンドリストと申請を取得
	/// </summary>
	private void FriendGetListAsync()
	{
		// Number of candidates finally returned, after a closest-20 cut and a shuffle.
		var limit = PARTY_MAX;

		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> myData, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (myData.Count == 0)
			{
				AccessFailed();
				return;
			}

			//取得したデータ分析
			var friend = (string[])((System.Collections.ArrayList)myData[0][FIELD_FRIEND_LIST]).ToArray(typeof(string));
			var friendRequest = (string[])((System.Collections.ArrayList)myData[0][FIELD_FRIEND_REQUEST_LIST]).ToArray(typeof(string));
			var friendReceive = (string[])((System.Collections.ArrayList)myData[0][FIELD_FRIEND_RECEIVE_LIST]).ToArray(typeof(string));
			// The three lists are merged and de-duplicated, so an ID on two lists counts once:
			// friends a and b, sent c and received a give 3.
			var allIdList = new List<string>(friend.Length + friendRequest.Length + friendReceive.Length);
			allIdList.AddRange(friend);
			allIdList.AddRange(friendRequest);
			allIdList.AddRange(friendReceive);
			string[] friendAllList = allIdList.ToArray();
			friendAllList = OverlapStringCheck(friendAllList); //重複削除
			// friendDataNum becomes the unique count here, while CheckFriendDataNum sums list
			// lengths without de-duplication.
			friendDataNum = friendAllList.Length;

			var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
			// One query fetches every linked player; the rows are sorted into the three lists
			// below.
			query2.WhereContainedIn(FIELD_USER_ID, friendAllList);
			query2.FindAsync((List<NCMBObject> friendDataList, NCMBException e2) =>
			{
				//失敗
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					//データ整理
					returnData.friendData.Init();
					// Init replaces the lists with new objects, so copies a caller holds from
					// earlier results no longer see later edits.
					returnData.friendData.friendIdList = friend;
					//実績
					AchievementManager.AddAchievementData(AchievementManager.Type.FriendNum, returnData.friendData.friendIdList.Length);
					if (friendDataList.Count > 0)
					{
						for (int i = 0; i < friendDataList.Count; i++)
						{
							ReturnData.UserData userData = new ReturnData.UserData();
							userData.userId = Convert.ToString(friendDataList[i][FIELD_USER_ID]);
							userData.userName = Convert.ToString(friendDataList[i][FIELD_USER_NAME]);
							userData.nickname = Convert.ToInt32(friendDataList[i][FIELD_NICKNAME]);
							userData.level = Convert.ToInt32(friendDataList[i][FIELD_LEVEL]);
							userData.power = Convert.ToInt32(friendDataList[i][FIELD_POWER]);
							userData.team = Convert.ToInt32(friendDataList[i][FIELD_TEAM]);
							userData.weapon = Convert.ToString(friendDataList[i][FIELD_WEAPON]);
							userData.status = Convert.ToString(friendDataList[i][FIELD_STATUS]);
							userData.loginTime = Convert.ToDateTime(friendDataList[i][FIELD_LOGIN_TIME]);

							userData.isGreeted = false;
							// greetIdList holds only today's greets after TIME pruning, so
							// isGreeted means greeted today.
							for (int j = 0; j < greetIdList.Count; j++)
							{
								if (userData.userId == greetIdList[j])
								{
									userData.isGreeted = true;
									break;
								}
							}

							//フレンドの場合
							if (Array.IndexOf(friend, userData.userId) >= 0)
							{
								// An ID on several lists is classified once, friend before sent
								// and sent before received.
								returnData.friendData.friend.Add(userData);
							}
							//リクエストの場合
							else if (Array.IndexOf(friendRequest, userData.userId) >= 0)
							{
								returnData.friendData.friendRequest.Add(userData);
							}
							//受け取りの場合
							else if (Array.IndexOf(friendReceive, userData.userId) >= 0)
							{
								returnData.friendData.friendReceive.Add(userData);
							}
						}
					}

					//フレンド候補
					List<ReturnData.UserData> candidateList = new List<ReturnData.UserData>();
					List<string> excludeList = new List<string>();
					// Candidates exclude the player and everyone already linked through any of the
					// three lists.
					excludeList.Add(userId);
					if (friendAllList != null && friendAllList.Length > 0) { excludeList.AddRange(friendAllList); }
					var query3 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
					// The first query takes up to 20 higher-level players who still have room for
					// friends, highest level first, then most recent login.
					query3.WhereNotContainedIn(FIELD_USER_ID, excludeList.ToArray());
					query3.WhereGreaterThan(FIELD_LEVEL, PlayerManager.BaseStatus.level);
					query3.WhereLessThan(FIELD_FRIEND_DATA_NUM, FRIEND_MAX);
					query3.OrderByDescending(FIELD_LEVEL);
					query3.AddDescendingOrder(FIELD_LOGIN_TIME);
					query3.Limit = 20;
					query3.FindAsync((List<NCMBObject> moreList, NCMBException e3) =>
					{
						//失敗
						if (e3 != null)
						{
							AccessFailed();
							return;
						}
						else
						{
							for (int i = 0; i < moreList.Count; i++)
							{
								ReturnData.UserData userData = new ReturnData.UserData();
								userData.userId = Convert.ToString(moreList[i][FIELD_USER_ID]);
								userData.userName = Convert.ToString(moreList[i][FIELD_USER_NAME]);
								userData.nickname = Convert.ToInt32(moreList[i][FIELD_NICKNAME]);
								userData.level = Convert.ToInt32(moreList[i][FIELD_LEVEL]);
								userData.power = Convert.ToInt32(moreList[i][FIELD_POWER]);
								userData.team = Convert.ToInt32(moreList[i][FIELD_TEAM]);
								userData.weapon = Convert.ToString(moreList[i][FIELD_WEAPON]);
								userData.status = Convert.ToString(moreList[i][FIELD_STATUS]);
								userData.loginTime = Convert.ToDateTime(moreList[i][FIELD_LOGIN_TIME]);
								// sortData is the level distance, so at level 15 a level-18 player
								// scores 3.
								userData.sortData = Math.Abs(userData.level - PlayerManager.BaseStatus.level);
								candidateList.Add(userData);
							}

							//足らないとき
							var query4 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
							query4.WhereNotContainedIn(FIELD_USER_ID, excludeList.ToArray());
							// The second query takes up to 20 players at or below the player's
							// level with the same filters.
							query4.WhereLessThanOrEqualTo(FIELD_LEVEL, PlayerManager.BaseStatus.level);
							query4.WhereLessThan(FIELD_FRIEND_DATA_NUM, FRIEND_MAX);
							query4.OrderByDescending(FIELD_LEVEL);
							query4.AddDescendingOrder(FIELD_LOGIN_TIME);
							query4.Limit = 20;
							query4.FindAsync((List<NCMBObject> lessList, NCMBException e4) =>
							{
								//失敗
								if (e4 != null)
								{
									AccessFailed();
									return;
								}
								else
								{
									for (int i = 0; i < lessList.Count; i++)
									{
										ReturnData.UserData userData = new ReturnData.UserData();
										userData.userId = Convert.ToString(lessList[i][FIELD_USER_ID]);
										userData.userName = Convert.ToString(lessList[i][FIELD_USER_NAME]);
										userData.nickname = Convert.ToInt32(lessList[i][FIELD_NICKNAME]);
										userData.level = Convert.ToInt32(lessList[i][FIELD_LEVEL]);
										userData.power = Convert.ToInt32(lessList[i][FIELD_POWER]);
										userData.team = Convert.ToInt32(lessList[i][FIELD_TEAM]);
										userData.weapon = Convert.ToString(lessList[i][FIELD_WEAPON]);
										userData.status = Convert.ToString(lessList[i][FIELD_STATUS]);
										// Only this group also carries colosseum fields; entries
										// from the higher-level group keep default values there.
										userData.colosseumWin = Convert.ToInt32(lessList[i][FIELD_COLOSSEUM_WIN]);
										userData.colosseumLose = Convert.ToInt32(lessList[i][FIELD_COLOSSEUM_LOSE]);
										userData.colosseumData = Convert.ToString(lessList[i][FIELD_COLOSSEUM_DATA]);
										userData.loginTime = Convert.ToDateTime(lessList[i][FIELD_LOGIN_TIME]);
										userData.sortData = Math.Abs(userData.level - PlayerManager.BaseStatus.level);
										candidateList.Add(userData);
									}
								}

								//ソートしていく
								for (int i = 0; i < candidateList.Count - 1; i++)
								{
									// Bubble sort by sortData ascending; swapping only on strictly
									// smaller keeps equal distances in query order. Levels 18, 14
									// and 30 around level 15 give keys 3, 1 and 15 and the order
									// 14, 18, 30.
									for (int j = candidateList.Count - 1; j > i; j--)
									{
										if (candidateList[j].sortData < candidateList[j - 1].sortData)
										{
											ReturnData.UserData temp = candidateList[j];
											candidateList[j] = candidateList[j - 1];
											candidateList[j - 1] = temp;
										}
									}
								}

								//足らない時は切る
								if (candidateList.Count > 20)
								{
									// Keeps the 20 closest of up to 40.
									candidateList.RemoveRange(20, candidateList.Count - 20);
								}

								//ランダムにする
								System.Random rand = new System.Random();
								// Fisher-Yates shuffle: each pass swaps position n with a random k
								// from 0 to n, so every order is equally likely; with 3 entries k
								// is drawn from 0..2, then 0..1.
								int n = candidateList.Count;
								while (n > 1)
								{
									n--;
									int k = rand.Next(n + 1);
									var tmp = candidateList[k];
									candidateList[k] = candidateList[n];
									candidateList[n] = tmp;
								}

								//足らない時は切る
								if (candidateList.Count > limit)
								{
									// Caps at PARTY_MAX, so 10 random picks out of the closest 20
									// are returned.
									candidateList.RemoveRange(limit, candidateList.Count - limit);
								}

								// Stored in returnData so the friend request steps can remove a
								// candidate once a request is sent.
								returnData.friendData.friendCandidate = candidateList;
								//改善されたメソッド
								AccessSuccess();
								return;
							});
						}
					});
				}
			});
		});
	}

	/// <summary>
	/// フレンドと一緒に行く候補を探す
	/// </summary>
	private void FindPartyFriendAsync()
	{
		// Depends on returnData.friendData.friendIdList from an earlier login, friend list fetch,
		// accept or cancel; with no friends the step succeeds with an empty party.
		returnData.party.party = new List<ReturnData.UserData>();

		friendIdList = null;
		//フレンドいないなら終了
		if (returnData.friendData.friendIdList == null || returnData.friendData.friendIdList.Length == 0)
		{
			AccessSuccess();
			return;
		}
		//切り分けるから予備データ
		friendIdList = new string[returnData.friendData.friendIdList.Length];
		// A private copy of the friend IDs is kept in the friendIdList field.
		for (int i = 0; i < friendIdList.Length; i++)
		{
			friendIdList[i] = returnData.friendData.friendIdList[i];
		}

		List<string> excludeList = new List<string>
		{
			userId,
		};
		// The player and partners chosen within the last two hours, as left in partyIdList by TIME
		// pruning, are excluded.
		if (partyIdList != null && partyIdList.Count > 0) { excludeList.AddRange(partyIdList); }
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereNotContainedIn(FIELD_USER_ID, excludeList.ToArray());
		// Only friends whose togetherNum is under 20, most recent login first.
		query.WhereLessThan(FIELD_TOGETHER_NUM, TOGETHER_NUM_MAX);
		query.WhereContainedIn(FIELD_USER_ID, returnData.friendData.friendIdList);
		query.OrderByDescending(FIELD_LOGIN_TIME);
		query.FindAsync((List<NCMBObject> partyList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}
			else
			{
				//フレンド
				returnData.party.Init();
				for (int i = 0; i < partyList.Count; i++)
				{
					ReturnData.UserData userData = new ReturnData.UserData();
					userData.userId = Convert.ToString(partyList[i][FIELD_USER_ID]);
					userData.userName = Convert.ToString(partyList[i][FIELD_USER_NAME]);
					userData.nickname = Convert.ToInt32(partyList[i][FIELD_NICKNAME]);
					userData.level = Convert.ToInt32(partyList[i][FIELD_LEVEL]);
					userData.power = Convert.ToInt32(partyList[i][FIELD_POWER]);
					userData.team = Convert.ToInt32(partyList[i][FIELD_TEAM]);
					userData.weapon = Convert.ToString(partyList[i][FIELD_WEAPON]);
					userData.status = Convert.ToString(partyList[i][FIELD_STATUS]);
					userData.loginTime = Convert.ToDateTime(partyList[i][FIELD_LOGIN_TIME]);
					// isFriend lets the caller tell these entries from the non-friends the next
					// step appends.
					userData.isFriend = true;
					returnData.party.party.Add(userData);
				}

				//共に行くデータに移す数
				if (returnData.party.party.Count > PARTY_FRIEND_MAX)
				{
					// At most 7 friends are kept, those who logged in most recently.
					returnData.party.party.RemoveRange(PARTY_FRIEND_MAX, returnData.party.party.Count - PARTY_FRIEND_MAX);
				}

				AccessSuccess();
			}
		});
	}

	/// <summary>
	/// それ以外と一緒に行く候補を探す
	/// </summary>
	private void FindPartyOtherAsync()
	{
		// Fills the remaining slots: with 4 friends found, 6 non-friends are taken, and since
		// friends are capped at 7 there are always at least 3.
		var limit = PARTY_MAX - returnData.party.party.Count;

		List<ReturnData.UserData> candidateList = new List<ReturnData.UserData>();
		List<string> excludeList = new List<string>();
		excludeList.Add(userId);
		if(partyIdList != null && partyIdList.Count > 0) { excludeList.AddRange(partyIdList); }
		// Friends are excluded so nobody appears twice in the combined party.
		if (returnData.friendData.friendIdList != null && returnData.friendData.friendIdList.Length > 0) { excludeList.AddRange(returnData.friendData.friendIdList); }
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereNotContainedIn(FIELD_USER_ID, excludeList.ToArray());
		query.WhereLessThan(FIELD_TOGETHER_NUM, TOGETHER_NUM_MAX);
		// Up to 30 players above the requested level, then up to 30 at or below it, ranked by
		// level distance.
		query.WhereGreaterThan(FIELD_LEVEL, argData.findParty.level);
		query.OrderByDescending(FIELD_LEVEL);
		query.AddDescendingOrder(FIELD_LOGIN_TIME);
		query.Limit = 30;
		query.FindAsync((List<NCMBObject> moreList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}
			else
			{
				for (int i = 0; i < moreList.Count; i++)
				{
					ReturnData.UserData userData = new ReturnData.UserData();
					userData.userId = Convert.ToString(moreList[i][FIELD_USER_ID]);
					userData.userName = Convert.ToString(moreList[i][FIELD_USER_NAME]);
					userData.nickname = Convert.ToInt32(moreList[i][FIELD_NICKNAME]);
					userData.level = Convert.ToInt32(moreList[i][FIELD_LEVEL]);
					userData.power = Convert.ToInt32(moreList[i][FIELD_POWER]);
					userData.team = Convert.ToInt32(moreList[i][FIELD_TEAM]);
					userData.weapon = Convert.ToString(moreList[i][FIELD_WEAPON]);
					userData.status = Convert.ToString(moreList[i][FIELD_STATUS]);
					userData.loginTime = Convert.ToDateTime(moreList[i][FIELD_LOGIN_TIME]);
					userData.sortData = Math.Abs(userData.level - argData.findParty.level);
					userData.isFriend = false;
					candidateList.Add(userData);
				}

				//あと30人追加
				var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
				query2.WhereNotContainedIn(FIELD_USER_ID, excludeList.ToArray());
				query2.WhereLessThan(FIELD_TOGETHER_NUM, TOGETHER_NUM_MAX);
				query2.WhereLessThanOrEqualTo(FIELD_LEVEL, argData.findParty.level);
				query2.OrderByDescending(FIELD_LEVEL);
				query2.AddDescendingOrder(FIELD_LOGIN_TIME);
				query2.Limit = 30;
				query2.FindAsync((List<NCMBObject> lessList, NCMBException e2) =>
				{
					//失敗
					if (e2 != null)
					{
						AccessFailed();
						return;
					}
					else
					{
						for (int i = 0; i < lessList.Count; i++)
						{
							ReturnData.UserData userData = new ReturnData.UserData();
							userData.userId = Convert.ToString(lessList[i][FIELD_USER_ID]);
							userData.userName = Convert.ToString(lessList[i][FIELD_USER_NAME]);
							userData.nickname = Convert.ToInt32(lessList[i][FIELD_NICKNAME]);
							userData.level = Convert.ToInt32(lessList[i][FIELD_LEVEL]);
							userData.power = Convert.ToInt32(lessList[i][FIELD_POWER]);
							userData.team = Convert.ToInt32(lessList[i][FIELD_TEAM]);
							userData.weapon = Convert.ToString(lessList[i][FIELD_WEAPON]);
							userData.status = Convert.ToString(lessList[i][FIELD_STATUS]);
							userData.colosseumWin = Convert.ToInt32(lessList[i][FIELD_COLOSSEUM_WIN]);
							userData.colosseumLose = Convert.ToInt32(lessList[i][FIELD_COLOSSEUM_LOSE]);
							userData.colosseumData = Convert.ToString(lessList[i][FIELD_COLOSSEUM_DATA]);
							userData.loginTime = Convert.ToDateTime(lessList[i][FIELD_LOGIN_TIME]);
							userData.sortData = Math.Abs(userData.level - argData.findParty.level);
							candidateList.Add(userData);
						}
					}

					//ソートしていく
					for (int i = 0; i < candidateList.Count - 1; i++)
					{
						for (int j = candidateList.Count - 1; j > i; j--)
						{
							if (candidateList[j].sortData < candidateList[j - 1].sortData)
							{
								ReturnData.UserData temp = candidateList[j];
								candidateList[j] = candidateList[j - 1];
								candidateList[j - 1] = temp;
							}
						}
					}

					//足らない時は切る
					if (candidateList.Count > 30)
					{
						// Keeps the 30 closest; the shuffle then decides which of them fill the
						// free slots.
						candidateList.RemoveRange(30, candidateList.Count - 30);
					}

					for (int i = 0; i < candidateList.Count; i++)
					{
						Debug.Log("同行者1:" + candidateList[i].userName);
					}

					//ランダムにする
					System.Random rand = new System.Random();
					int n = candidateList.Count;
					while (n > 1)
					{
						n--;
						int k = rand.Next(n + 1);
						var tmp = candidateList[k];
						candidateList[k] = candidateList[n];
						candidateList[n] = tmp;
					}

					for (int i = 0; i < candidateList.Count; i++)
					{
						Debug.Log("同行者2:" + candidateList[i].userName);
					}

					//足らない時は切る
					if (candidateList.Count > limit)
					{
						candidateList.RemoveRange(limit, candidateList.Count - limit);
					}

					// Appended after the friend entries, so friends stay first in the list.
					returnData.party.party.AddRange(candidateList);
					//改善されたメソッド
					AccessSuccess();
					return;
				});
			}
		});
	}

	/// <summary>
	/// ライバルを探す
	/// </summary>
	private void FindRivalAsync()
	{
		List<ReturnData.UserData> rivalList = new List<ReturnData.UserData>();
		List<string> excludeList = new List<string> { userId };
		// Opponents faced within the last minute, as left in colosseumIdList by TIME pruning, are
		// skipped.
		if (colosseumIdList != null && colosseumIdList.Count > 0) { excludeList.AddRange(colosseumIdList); }
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereNotContainedIn(FIELD_USER_ID, excludeList.ToArray());
		// Rivals belong to other teams, have entered colosseum data and have been challenged fewer
		// than 20 times.
		query.WhereNotEqualTo(FIELD_TEAM, argData.findRival.team);
		query.WhereNotEqualTo(FIELD_COLOSSEUM_DATA, string.Empty); //コロシアムに出てるデータ
		query.WhereLessThan(FIELD_COLOSSEUM_CHALLENGE_NUM, CHALLENGE_NUM_MAX);
		// Up to 30 stronger players and up to 20 at or below userPower, ranked by power distance:
		// with userPower 500 a rival of 520 scores 20.
		query.WhereGreaterThan(FIELD_POWER, userPower);
		query.OrderByDescending(FIELD_POWER);
		query.AddDescendingOrder(FIELD_LOGIN_TIME);
		query.Limit = 30;
		query.FindAsync((List<NCMBObject> moreList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}
			else
			{
				for (int i = 0; i < moreList.Count; i++)
				{
					ReturnData.UserData userData = new ReturnData.UserData();
					userData.userId = Convert.ToString(moreList[i][FIELD_USER_ID]);
					userData.userName = Convert.ToString(moreList[i][FIELD_USER_NAME]);
					userData.nickname = Convert.ToInt32(moreList[i][FIELD_NICKNAME]);
					userData.level = Convert.ToInt32(moreList[i][FIELD_LEVEL]);
					userData.power = Convert.ToInt32(moreList[i][FIELD_POWER]);
					userData.team = Convert.ToInt32(moreList[i][FIELD_TEAM]);
					userData.weapon = Convert.ToString(moreList[i][FIELD_WEAPON]);
					userData.status = Convert.ToString(moreList[i][FIELD_STATUS]);
					userData.colosseumWin = Convert.ToInt32(moreList[i][FIELD_COLOSSEUM_WIN]);
					userData.colosseumLose = Convert.ToInt32(moreList[i][FIELD_COLOSSEUM_LOSE]);
					userData.colosseumData = Convert.ToString(moreList[i][FIELD_COLOSSEUM_DATA]);
					userData.loginTime = Convert.ToDateTime(moreList[i][FIELD_LOGIN_TIME]);
					userData.sortData = Math.Abs(userData.power - userPower);
					rivalList.Add(userData);
				}

				//あと20人追加
				var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
				query2.WhereNotContainedIn(FIELD_USER_ID, excludeList.ToArray());
				query2.WhereNotEqualTo(FIELD_TEAM, argData.findRival.team);
				query2.WhereNotEqualTo(FIELD_COLOSSEUM_DATA, string.Empty);
				query2.WhereLessThan(FIELD_COLOSSEUM_CHALLENGE_NUM, CHALLENGE_NUM_MAX);
				query2.WhereLessThanOrEqualTo(FIELD_POWER, userPower);
				query2.OrderByDescending(FIELD_POWER);
				query2.AddDescendingOrder(FIELD_LOGIN_TIME);
				query2.Limit = 20;
				query2.FindAsync((List<NCMBObject> lessList, NCMBException e2) =>
				{
					//失敗
					if (e2 != null)
					{
						AccessFailed();
						return;
					}
					else
					{
						for (int i = 0; i < lessList.Count; i++)
						{
							ReturnData.UserData userData = new ReturnData.UserData();
							userData.userId = Convert.ToString(lessList[i][FIELD_USER_ID]);
							userData.userName = Convert.ToString(lessList[i][FIELD_USER_NAME]);
							userData.nickname = Convert.ToInt32(lessList[i][FIELD_NICKNAME]);
							userData.level = Convert.ToInt32(lessList[i][FIELD_LEVEL]);
							userData.power = Convert.ToInt32(lessList[i][FIELD_POWER]);
							userData.team = Convert.ToInt32(lessList[i][FIELD_TEAM]);
							userData.weapon = Convert.ToString(lessList[i][FIELD_WEAPON]);
							userData.status = Convert.ToString(lessList[i][FIELD_STATUS]);
							userData.colosseumWin = Convert.ToInt32(lessList[i][FIELD_COLOSSEUM_WIN]);
							userData.colosseumLose = Convert.ToInt32(lessList[i][FIELD_COLOSSEUM_LOSE]);
							userData.colosseumData = Convert.ToString(lessList[i][FIELD_COLOSSEUM_DATA]);
							userData.loginTime = Convert.ToDateTime(lessList[i][FIELD_LOGIN_TIME]);
							userData.sortData = Math.Abs(userData.power - userPower);
							rivalList.Add(userData);
						}
					}

					//ソートしていく
					for (int i = 0; i < rivalList.Count - 1; i++)
					{
						for (int j = rivalList.Count - 1; j > i; j--)
						{
							if (rivalList[j].sortData < rivalList[j - 1].sortData)
							{
								ReturnData.UserData temp = rivalList[j];
								rivalList[j] = rivalList[j - 1];
								rivalList[j - 1] = temp;
							}
						}
					}

					//足らない時は切る
					if (rivalList.Count > 20)
					{
						// Keeps the 20 closest, shuffles them and returns 10 in
						// returnData.party.party, replacing any party list.
						rivalList.RemoveRange(20, rivalList.Count - 20);
					}

					//ランダムにする
					System.Random rand = new System.Random();
					int n = rivalList.Count;
					while (n > 1)
					{
						n--;
						int k = rand.Next(n + 1);
						var tmp = rivalList[k];
						rivalList[k] = rivalList[n];
						rivalList[n] = tmp;
					}

					//足らない時は切る
					if (rivalList.Count > PARTY_MAX)
					{
						rivalList.RemoveRange(PARTY_MAX, rivalList.Count - PARTY_MAX);
					}
					returnData.party.party = rivalList;
					//改善されたメソッド
					AccessSuccess();
					return;
				});
			}
		});
	}

	/// <summary>
	/// コロシアムの勝敗
	/// </summary>
	private void ColosseumWinAsync()
	{
		string winId;
		// The win step always updates the winning side's row: the player's own on a win, the
		// opponent's on a loss.
		if (argData.colosseumWinLose.winFlg)
		{
			winId = userId;
		}
		else
		{
			winId = argData.colosseumWinLose.userId;
		}

		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, winId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> userList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (userList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//実績
			if (argData.colosseumWinLose.winFlg)
			{
				//勝ったのであれば
				SaveDataManager.ColosseumWinCnt = Convert.ToInt32(userList[0][FIELD_COLOSSEUM_WIN]) + 1;
				// The local win total is set to the server value plus one, matching the increment
				// saved below.
				AchievementManager.AddAchievementData(AchievementManager.Type.ColosseumWin, 1);
			}

			//勝ちカウント加算
			userList[0].Increment(FIELD_COLOSSEUM_WIN, 1);

			//挑戦回数カウント加算
			if (!argData.colosseumWinLose.winFlg)
			{
				//負けた場合
				userList[0].Increment(FIELD_COLOSSEUM_CHALLENGE_NUM, 1);
			}

			// When the player lost, the opponent's challenge counter rises here; on a win the lose
			// step raises it, so each match adds one challenge to the opponent.
			userList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					//自分ではない場合はリストに保存
					if (!argData.colosseumWinLose.winFlg)
					{
						// The opponent is recorded with the current clock time so FindRivalAsync
						// skips them until TIME prunes the entry a minute later.
						colosseumIdList.Add(winId);
						colosseumTimeList.Add(clock.clockTime);
						PlayerPrefsUtility.SaveList<string>(DEFINE_COLOSSEUM_ID_LIST, colosseumIdList);
						PlayerPrefsUtility.SaveList<DateTime>(DEFINE_COLOSSEUM_TIME_LIST, colosseumTimeList);
					}
					//改善されたメソッド
					AccessSuccess();
				}
			});
		});
	}

	/// <summary>
	/// コロシアムの勝敗
	/// </summary>
	private void ColosseumLoseAsync()
	{
		string loseId;
		// Mirror of the win step: the losing side's row gets the loss, and the opponent's
		// challenge counter rises when the player won.
		if (argData.colosseumWinLose.winFlg)
		{
			loseId = argData.colosseumWinLose.userId;
		}
		else
		{
			loseId = userId;
		}

		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, loseId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> userList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (userList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//実績
			if (!argData.colosseumWinLose.winFlg)
			{
				//負けたのであれば
				SaveDataManager.ColosseumLoseCnt = Convert.ToInt32(userList[0][FIELD_COLOSSEUM_LOSE]) + 1;
				AchievementManager.AddAchievementData(AchievementManager.Type.ColosseumLose, 1);
			}

			//負けカウント加算
			userList[0].Increment(FIELD_COLOSSEUM_LOSE, 1);

			//挑戦回数カウント加算
			if (argData.colosseumWinLose.winFlg)
			{
				//勝った場合
				userList[0].Increment(FIELD_COLOSSEUM_CHALLENGE_NUM, 1);
			}

			userList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					//自分に勝った場合はリストに保存
					if (argData.colosseumWinLose.winFlg)
					{
						// On a win the opponent is recorded here rather than in the win step.
						colosseumIdList.Add(loseId);
						colosseumTimeList.Add(clock.clockTime);
						PlayerPrefsUtility.SaveList<string>(DEFINE_COLOSSEUM_ID_LIST, colosseumIdList);
						PlayerPrefsUtility.SaveList<DateTime>(DEFINE_COLOSSEUM_TIME_LIST, colosseumTimeList);
					}
					//改善されたメソッド
					AccessSuccess();
				}
			});
		});
	}

	/// <summary>
	/// コロシアムに参加する処理（自分のデータを変更）
	/// </summary>
	private void ColosseumDataAsync()
	{
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.Limit = 1;
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.OrderByAscending("createDate");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (objectList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//プレイヤーがいるよ
			objectList[0][FIELD_COLOSSEUM_DATA] = argData.colosseumData.data;
			objectList[0].SaveAsync((NCMBException e2) =>
			{
				//失敗したらエラー出力
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				//改善されたメソッド
				AccessSuccess();
				return;
			});
		});
	}

	/// <summary>
	/// イベント用データ送信
	/// </summary>
	private void EventSendTeamDataAsync()
	{
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("EventTeamData");
		query.Limit = 1;
		// Targets the single EventTeamData row with this fixed event name, oldest first.
		query.WhereEqualTo(FIELD_EVENT_NAME, "イベント1");
		query.OrderByAscending("createDate");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (objectList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//プレイヤーがいるよ
			objectList[0].Increment(FIELD_TEAM + SaveDataManager.TeamCode, 1);
			// The column raised is team followed by SaveDataManager.TeamCode, so a code of 3
			// raises team3.
			objectList[0].SaveAsync((NCMBException e2) =>
			{
				//失敗したらエラー出力
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				//改善されたメソッド
				AccessSuccess();
				return;
			});

		});
	}

	/// <summary>
	/// イベント用データ取得
	/// </summary>
	private void EventGetTeamDataAsync()
	{
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("EventTeamData");
		query.Limit = 1;
		query.WhereEqualTo(FIELD_EVENT_NAME, "イベント1");
		query.OrderByAscending("createDate");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (objectList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//データ取得
			returnData.eventTeamData.Init();
			// Reads columns team0 through team4 into the five slots Init allocates.
			for (int i = 0; i < returnData.eventTeamData.teamData.Length; i++)
			{
				returnData.eventTeamData.teamData[i] = Convert.ToInt32(objectList[0][FIELD_TEAM + i]);
			}

			AccessSuccess();
			return;
		});
	}

	/// <summary>
	/// 共に行く処理
	/// </summary>
	private void TogetherAsync()
	{
		// Reads the player's own row first to refresh the received-request count exposed by
		// GetFriendReceiveNum.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> userList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (userList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//フレンド要請リストの数を更新
			friendReceiveNum = ((string[])((System.Collections.ArrayList)userList[0][FIELD_FRIEND_RECEIVE_LIST]).ToArray(typeof(string))).Length;

			//存在しない場合は終わり
			if (!argData.together.existFlg)
			{
				AccessSuccess();
				return;
			}

			var query2 = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
			query2.WhereEqualTo(FIELD_USER_ID, argData.together.userId);
			query2.Limit = 1;
			query2.FindAsync((List<NCMBObject> togetherList, NCMBException e2) =>
			{
				//失敗
				if (e2 != null)
				{
					AccessFailed();
					return;
				}

				//該当するプレイヤーがいない
				if (togetherList.Count == 0)
				{
					AccessFailed();
					return;
				}

				//一緒に行くリスト支配人送る
				togetherList[0].AddToList(FIELD_TOGETHER_LIST, idCheck(userName));
				// The player's name, stripped of quotes and commas, is appended to the partner's
				// togetherList with duplicates allowed, and their togetherNum rises; the partner's
				// next login delivers and clears both.
				togetherList[0].Increment(FIELD_TOGETHER_NUM, 1);
				togetherList[0].SaveAsync((NCMBException e3) =>
				{
					if (e3 != null)
					{
						AccessFailed();
						return;
					}
					else
					{
						//リストに保存
						partyIdList.Add(argData.together.userId);
						// The partner is remembered with the current time so party searches skip
						// them for two hours.
						partyTimeList.Add(clock.clockTime);
						PlayerPrefsUtility.SaveList<string>(DEFINE_PARTY_ID_LIST, partyIdList);
						PlayerPrefsUtility.SaveList<DateTime>(DEFINE_PARTY_TIME_LIST, partyTimeList);
						//改善されたメソッド
						AccessSuccess();
					}
				});
			});
		});
	}

	/// <summary>
	/// 応援してにーちゃん
	/// </summary>
	private void CheerAsync()
	{
		// Errors here arrive with success true and a flag, so the caller must check
		// errorMyUserName, errorAlready and errorNotFound.
		returnData.cheer.Init();

		//名前が自分の名前なら終わる
		if (userName == argData.cheer.userName)
		{
			returnData.cheer.errorMyUserName = true;
			AccessSuccess();
			return;
		}

		//一人につき1回しか応援できない
		for (int i = 0; i < cheerList.Count; i++)
		{
			// cheerList keeps every name cheered from this device; the daily cheerNum reset does
			// not clear it.
			if (cheerList[i] == argData.cheer.userName)
			{
				returnData.cheer.errorAlready = true;
				//改善されたメソッド
				AccessSuccess();
				return;
			}
		}

		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_NAME, argData.cheer.userName);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> userList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (userList.Count == 0)
			{
				returnData.cheer.errorNotFound = true;
				//改善されたメソッド
				AccessSuccess();
				return;
			}

			// Appends the player's sanitized name to the target's cheerList, which the target
			// receives at its next login.
			userList[0].AddToList(FIELD_CHEER_LIST, idCheck(userName));
			userList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}

				cheerList.Add(argData.cheer.userName);
				PlayerPrefsUtility.SaveList<string>(DEFINE_CHEER_LIST, cheerList);

				//カウント追加
				cheerNum++;
				// cheerTime marks the day of the last cheer; TimeAsync resets cheerNum when that
				// day differs from the clock's day.
				cheerTime = clock.clockTime;
				PlayerPrefs.SetInt(DEFINE_CHEER_NUM, cheerNum);
				PlayerPrefs.SetString(DEFINE_CHEER_TIME, cheerTime.ToString());

				//改善されたメソッド
				AccessSuccess();
				return;
			});
		});
	}

	/// <summary>
	/// あいさつ
	/// </summary>
	private void GreetAsync()
	{
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.WhereEqualTo(FIELD_USER_ID, argData.greet.userId);
		query.Limit = 1;
		query.FindAsync((List<NCMBObject> userList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (userList.Count == 0)
			{
				AccessFailed();
				return;
			}

			// Raises the target's greet counter, which the target reads and resets at its next
			// login.
			userList[0].Increment(FIELD_GREET, 1);
			userList[0].SaveAsync((NCMBException e2) =>
			{
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				else
				{
					//リストに保存
					greetIdList.Add(argData.greet.userId);
					// Recorded for today so FriendGetListAsync marks this friend as greeted until
					// the day changes.
					greetTimeList.Add(clock.clockTime);
					PlayerPrefsUtility.SaveList<string>(DEFINE_GREET_ID_LIST, greetIdList);
					PlayerPrefsUtility.SaveList<DateTime>(DEFINE_GREET_TIME_LIST, greetTimeList);
					//改善されたメソッド
					AccessSuccess();
				}
			});
		});
	}

	/// <summary>
	/// オーブ取得
	/// </summary>
	private void GetOrbAsync()
	{
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.Limit = 1;
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.OrderByAscending("createDate");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (objectList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//プレイヤーがいるよ
			returnData.orb.Init();
			// Reads the orb count; the row is then saved with no column changed before success is
			// reported.
			returnData.orb.orb = Convert.ToInt32(objectList[0][FIELD_ORB]);
			objectList[0].SaveAsync((NCMBException e2) =>
			{
				//失敗したらエラー出力
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				//改善されたメソッド
				AccessSuccess();
				return;
			});
		});
	}

	/// <summary>
	/// オーブ設定
	/// </summary>
	private void SetOrbAsync()
	{
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("UserData");
		query.Limit = 1;
		query.WhereEqualTo(FIELD_USER_ID, userId);
		query.OrderByAscending("createDate");
		query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}

			//該当するプレイヤーがいない
			if (objectList.Count == 0)
			{
				AccessFailed();
				return;
			}

			//プレイヤーがいるよ
			objectList[0][FIELD_ORB] = argData.orb.orb;
			// Saves the absolute orb value passed to CallSetOrb or CallSetOrbAndTime.
			objectList[0].SaveAsync((NCMBException e2) =>
			{
				//失敗したらエラー出力
				if (e2 != null)
				{
					AccessFailed();
					return;
				}
				//改善されたメソッド
				AccessSuccess();
				return;
			});
		});
	}

	/// <summary>
	/// ダミー
	/// </summary>
	private void DummyAsync()
	{
		StartCoroutine(_DummyAsync());
	}

	// ダミーコルーチン
	private IEnumerator _DummyAsync()
	{
		// Waits argData.dummy.time seconds, 1 after Init, in scaled time.
		yield return new WaitForSeconds(argData.dummy.time);
		AccessSuccess();
	}

	/// <summary>
	/// プレゼント受け取り処理
	/// </summary>
	private void PresentGetListAsync()
	{
		// Fetches every PresentData row and filters on the device, keeping rows aimed at all or at
		// this userId.
		var query = new NCMB.NCMBQuery<NCMB.NCMBObject>("PresentData");
		query.FindAsync((List<NCMBObject> presentList, NCMBException e) =>
		{
			//失敗
			if (e != null)
			{
				AccessFailed();
				return;
			}
			else
			{
				//データ整理
				returnData.presentData.Init();
				for (int i = 0; i < presentList.Count; i++)
				{
					ReturnData.Present presentData = new ReturnData.Present();
					presentData.date = Convert.ToString(presentList[i][FIELD_PRESENT_DATE]);
					presentData.code = Convert.ToInt32(presentList[i][FIELD_PRESENT_CODE]);
					presentData.number = Convert.ToInt32(presentList[i][FIELD_PRESENT_NUM]);
					presentData.target = Convert.ToString(presentList[i][FIELD_PRESENT_TARGET]);
					presentData.message = Convert.ToString(presentList[i][FIELD_PRESENT_MESSAGE]);
					//allで送られたデータか自分のIDで送られたデータ
					if(presentData.target == "all" || presentData.target == userId)
					{
						returnData.presentData.present.Add(presentData);
					}
				}

				//プレゼントの数
				returnData.presentData.presentNum = returnData.presentData.present.Count;
				AccessSuccess();
			}
		});
	}

	/// <summary>
	/// ID生成する
	/// </summary>
	/// <param name="length"></param>
	/// <returns></returns>
	private static string GenerateId(int length)
	{
		StringBuilder sb = new StringBuilder(length);
		// Cryptographic random source drawing one byte at a time.
		RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
		byte[] buffer = new byte[1];
		// The alphabet has 57 characters; 256 % 57 is 28, so bytes from 228 up are drawn again.
		int charCount = "123456789abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ".Length;

		for (int i = 0; i < length; i++)
		{
			//偏りが出ないように範囲外の値は引き直す
			do
			{
				rng.GetBytes(buffer);
			} while (buffer[0] >= 256 - 256 % charCount);
			// Accepted bytes 0 to 227 cover the alphabet exactly four times, so every character is
			// equally likely; byte 60 maps to index 3.
			int workValue = buffer[0] % charCount;
			char workChar = "123456789abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ"[workValue];
			sb.Append(workChar);
		}

		return sb.ToString();
	}

	/// <summary>
	/// 定時通信中か送信
	/// </summary>
	/// <returns></returns>
	public bool GetAccessFlg()
	{
		// True from AccessInit until the last step succeeds or a step fails; it turns false before
		// the callback's delay starts.
		return accessFlg;
	}

	/// <summary>
	/// 時刻開始
	/// </summary>
	private void StartClock(DateTime nowTime)
	{
		// clockTime and startClockTime get the same value, and startRealTime anchors FixedUpdate's
		// extrapolation.
		clock.startClockFlg = true;
		clock.startClockTime = nowTime;
		clock.clockTime = nowTime;
		clock.startRealTime = Time.realtimeSinceStartup;

		// Both heal timers start on every sync, resuming from their stored start times when one is
		// saved.
		StaminaDown();
		ColosseumDown();
	}

	/// <summary>
	/// 時刻
	/// </summary>
	public struct Clock
	{
		/// <summary>
		/// Until StartClock sets this, FixedUpdate leaves clockTime at the device time from Init.
		/// </summary>
		public bool startClockFlg;
		public DateTime clockTime;
		public DateTime startClockTime;
		public float startRealTime;
		public StaminaClock staminaClock;
		public ColosseumClock colosseumClock;

		public void Init()
		{
			startClockFlg = false;
			// Before the first sync the clock shows device local time, without the nine-hour shift
			// applied to server time.
			clockTime = DateTime.Now;
			startClockTime = new DateTime();
			startRealTime = 0f;
			staminaClock.Init();
			colosseumClock.Init();
		}

		/// <summary>
		/// スタミナ
		/// </summary>
		public struct StaminaClock
		{
			public TimeSpan healTimeSpan;
			public DateTime startHealTime;
			public bool startHealFlg;

			public void Init()
			{
				// One stamina point per five minutes.
				healTimeSpan = new TimeSpan(0, 5, 0);
				startHealTime = new DateTime();
				startHealFlg = false;
			}
		}

		/// <summary>
		/// コロシアム
		/// </summary>
		public struct ColosseumClock
		{
			public TimeSpan healTimeSpan;
			public DateTime startHealTime;
			public bool startHealFlg;

			public void Init()
			{
				// One-hour span used by ColosseumHealed and ColosseumWaitingTime; ColosseumHeal
				// itself grants by day change.
				healTimeSpan = new TimeSpan(1, 0, 0);
				startHealTime = new DateTime();
				startHealFlg = false;
			}
		}
	}

	/// <summary>
	/// スタミナ回復
	/// </summary>
	public int StaminaHeal()
	{
		if (!clock.staminaClock.startHealFlg)
		{
			return 0;
		}

		int heal = 0;
		// Counts whole five-minute spans since startHealTime: from 10:00 to 10:17 is 3.4 spans,
		// returned as 3.
		TimeSpan span = clock.clockTime - clock.staminaClock.startHealTime;
		double tmp = span.TotalSeconds / clock.staminaClock.healTimeSpan.TotalSeconds;

		heal = (int)tmp;

		if (heal < 0)
		{
			// A clock earlier than the stored start gives a negative count, returned as 0.
			heal = 0;
		}

		return heal;
	}

	/// <summary>
	/// 回復反映
	/// </summary>
	/// <param name="heal"></param>
	/// <param name="maxFlg"></param>
	public void StaminaHealed(int heal, bool maxFlg)
	{
		if (!clock.staminaClock.startHealFlg)
		{
			return;
		}

		// Advances the start by the granted spans only, keeping partial progress: 10:00 plus 3
		// spans is 10:15, leaving 2 of 5 minutes toward the next point.
		clock.staminaClock.startHealTime = clock.staminaClock.startHealTime.AddSeconds(clock.staminaClock.healTimeSpan.TotalSeconds * heal);
		if (maxFlg)
		{
			// Full stamina stops the timer and stores the default-DateTime string, so the next
			// StaminaDown starts again from the current clock.
			clock.staminaClock.startHealFlg = false;
			PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, new DateTime().ToString());
		}
		else
		{
			PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, clock.staminaClock.startHealTime.ToString());
		}
	}

	/// <summary>
	/// スタミナをダウン
	/// </summary>
	public void StaminaDown()
	{
		clock.staminaClock.startHealFlg = true;
		// The default DateTime string means no saved start: the timer then starts now and is
		// saved; otherwise the saved start is resumed, so time away from the game still counts.
		if (PlayerPrefs.GetString(DEFINE_START_HEAL_TIME, new DateTime().ToString()) == new DateTime().ToString())
		{
			clock.staminaClock.startHealTime = clock.clockTime;
			PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, clock.staminaClock.startHealTime.ToString());
		}
		else
		{
			// Parsed with the same current culture that ToString used when the value was saved.
			clock.staminaClock.startHealTime = DateTime.Parse(PlayerPrefs.GetString(DEFINE_START_HEAL_TIME, new DateTime().ToString()));
		}
	}

	/// <summary>
	/// スタミナ回復待ち
	/// </summary>
	public string StaminaWaitingTime()
	{
		TimeSpan time = new TimeSpan();

		if (clock.staminaClock.startHealFlg)
		{
			// Remaining time to the next point: 3:20 elapsed of 5:00 gives 01:40; only the minutes
			// and seconds parts are formatted.
			time = clock.staminaClock.healTimeSpan - (clock.clockTime - clock.staminaClock.startHealTime);
		}

		return string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
	}

	/// <summary>
	/// スタミナ回復
	/// </summary>
	public int ColosseumHeal()
	{
		if (!clock.colosseumClock.startHealFlg)
		{
			return 0;
		}

		int heal = 0;

		// Grants by calendar day, not elapsed time: the first call on a new day stores today's
		// date string and returns PlayerManager.instance.CalcCurrentStamina(), and later calls
		// that day return 0.
		string date = PlayerPrefs.GetString(DEFINE_COLOSSEUM_PLAY_DAY, new DateTime().ToString());
		if (date != GetDateString(clock.clockTime))  //日付越え判定
		{
			//日付データを今日に設定
			PlayerPrefs.SetString(DEFINE_COLOSSEUM_PLAY_DAY, GetDateString(clock.clockTime));
			//最大値が欲しい
			heal = PlayerManager.instance.CalcCurrentStamina();
			//これ以上だとプレイヤーマネジャーに通知に行くので、ここで抜ける
			return heal;
		}

		if (heal < 0)
		{
			heal = 0;
		}

		return heal;
	}

	/// <summary>
	/// 回復反映
	/// </summary>
	/// <param name="heal"></param>
	/// <param name="maxFlg"></param>
	public void ColosseumHealed(int heal, bool maxFlg)
	{
		if (!clock.colosseumClock.startHealFlg)
		{
			return;
		}

		// Same bookkeeping as StaminaHealed with one-hour spans and the colosseum key.
		clock.colosseumClock.startHealTime = clock.colosseumClock.startHealTime.AddSeconds(clock.colosseumClock.healTimeSpan.TotalSeconds * heal);
		if (maxFlg)
		{
			clock.colosseumClock.startHealFlg = false;
			PlayerPrefs.SetString(DEFINE_START_COLOSSEUM_HEAL_TIME, new DateTime().ToString());
		}
		else
		{
			PlayerPrefs.SetString(DEFINE_START_COLOSSEUM_HEAL_TIME, clock.colosseumClock.startHealTime.ToString());
		}
	}

	/// <summary>
	/// スタミナをダウン
	/// </summary>
	public void ColosseumDown()
	{
		clock.colosseumClock.startHealFlg = true;
		// Same start-or-resume rule as StaminaDown, under the colosseum key.
		if (PlayerPrefs.GetString(DEFINE_START_COLOSSEUM_HEAL_TIME, new DateTime().ToString()) == new DateTime().ToString())
		{
			clock.colosseumClock.startHealTime = clock.clockTime;
			PlayerPrefs.SetString(DEFINE_START_COLOSSEUM_HEAL_TIME, clock.colosseumClock.startHealTime.ToString());
		}
		else
		{
			clock.colosseumClock.startHealTime = DateTime.Parse(PlayerPrefs.GetString(DEFINE_START_COLOSSEUM_HEAL_TIME, new DateTime().ToString()));
		}
	}

	/// <summary>
	/// スタミナ回復待ち
	/// </summary>
	public string ColosseumWaitingTime()
	{
		TimeSpan time = new TimeSpan();

		if (clock.colosseumClock.startHealFlg)
		{
			// Remaining part of the hour: 25 minutes elapsed gives 35分00秒.
			time = clock.colosseumClock.healTimeSpan - (clock.clockTime - clock.colosseumClock.startHealTime);
		}

		return string.Format("{0:D2}分{1:D2}秒", time.Minutes, time.Seconds);
	}

	/// <summary>
	/// 日が変わったか確認
	/// </summary>
	/// <returns></returns>
	public bool CheckChangeDay()
	{
		bool check = false;
		//チェック済み
		if (checkChangeDayFlg)
		{
			// While a TIME-only sync is pending, loginTime is about to be refreshed, so no change
			// is reported.
			return check;
		}
		//初回ならチェックしない
		if (loginTime == new DateTime())
		{
			// loginTime stays the default until sign-up, login or a TIME-only sync sets it.
			return check;
		}

		// Compares year, month and day separately; any difference counts, in either direction.
		DateTime nowTime = this.clock.clockTime.AddHours(debugAddHour);
		if (loginTime.Year != nowTime.Year)
		{
			check = true;
		}
		if (loginTime.Month != nowTime.Month)
		{
			check = true;
		}
		if (loginTime.Day != nowTime.Day)
		{
			check = true;
		}

		Debug.Log("Login:" + loginTime + "   Clock:" + nowTime);

		return check;
	}

	/// <summary>
	/// 年月文字列を取得（日付越え修正付き）
	/// </summary>
	/// <param name="dateTime"></param>
	/// <param name="today"></param>
	/// <returns></returns>
	private string GetMonthString(DateTime dateTime, bool today = true)
	{
		//2009/4/1 9:00:00
		if (!today)
		{
			// today set to false shifts back one day, so a time just after midnight on the first
			// of a month yields the previous month.
			dateTime = dateTime.AddDays(-1);
		}
		// In a custom format the slash is replaced by the current culture's date separator.
		return dateTime.ToString("yyyy/MM");
	}

	/// <summary>
	/// 年月日文字列を取得（日付越え修正付き）
	/// </summary>
	/// <param name="dateTime"></param>
	/// <param name="today"></param>
	/// <returns></returns>
	private string GetDateString(DateTime dateTime, bool today = true)
	{
		//2009/4/1 9:00:00
		if (!today)
		{
			dateTime = dateTime.AddDays(-1);
		}
		// ColosseumHeal compares these strings, so writing and reading must use this same method
		// and format.
		return dateTime.ToString("yyyy/MM/dd");
	}

	/// <summary>
	/// ,で区切られた文字列から配列を作る
	/// </summary>
	private string[] SplitString(string text)
	{
		// An empty string splits into one empty element, which is why AddString and RemoveString
		// test for empty first.
		return text.Split(',');
	}

	/// <summary>
	/// 配列から,で区切られた文字列を作る
	/// </summary>
	private string JoinString(string[] array)
	{
		return string.Join(",", array);
	}

	/// <summary>
	/// ,で区切られた文字列の末尾へ追加する
	/// </summary>
	private string AddString(string text, string id)
	{
		// Avoids a leading comma: adding x to an empty string gives x, and adding y then gives
		// x,y.
		if (text == string.Empty)
		{
			text = id;
		}
		else
		{
			text += ',' + id;
		}
		return text;
	}

	/// <summary>
	/// ,で区切られた文字列から要素を除去する
	/// </summary>
	private string RemoveString(string text, string id)
	{
		if (text == string.Empty)
		{
			text = string.Empty;
		}
		else
		{
			var array = SplitString(text);
			var list = new List<string>();
			list.AddRange(array);
			// List.Remove drops only the first match: removing a from a,b,a gives b,a.
			list.Remove(id);
			array = list.ToArray();
			text = JoinString(array);
		}
		return text;
	}

	/// <summary>
	/// 重複文字列削除
	/// </summary>
	/// <param name="array"></param>
	/// <returns></returns>
	private string[] OverlapStringCheck(string[] array)
	{
		var newList = new System.Collections.ArrayList(array.Length);
		foreach (var tmp in array)
		{
			// Empty IDs are skipped and the order of first appearance is kept: x, empty, y, x
			// gives x, y.
			if (tmp == string.Empty)
			{
				continue;
			}

			// A linear search per element, so the cost grows with the square of the list length.
			if (!newList.Contains(tmp))
			{
				newList.Add(tmp);
			}
		}

		return (string[])newList.ToArray(typeof(string));
	}

	//フレンド人数取得
	private int CheckFriendDataNum(List<NCMBObject> userList)
	{
		int dataNum = 0;
		//フレンドリスト
		string[] friend = null;
		// Each list counts only if its column exists, and lengths are summed without
		// de-duplication: 3 friends, 1 sent and 2 received give 6.
		if (userList[0].ContainsKey(FIELD_FRIEND_LIST))
		{
			friend = (string[])((System.Collections.ArrayList)userList[0][FIELD_FRIEND_LIST]).ToArray(typeof(string));
			dataNum += friend.Length;
		}

		//申請リスト
		string[] friendRequest = null;
		if (userList[0].ContainsKey(FIELD_FRIEND_REQUEST_LIST))
		{
			friendRequest = (string[])((System.Collections.ArrayList)userList[0][FIELD_FRIEND_REQUEST_LIST]).ToArray(typeof(string));
			dataNum += friendRequest.Length;
		}

		//承認リスト
		string[] friendReceive = null;
		if (userList[0].ContainsKey(FIELD_FRIEND_RECEIVE_LIST))
		{
			friendReceive = (string[])((System.Collections.ArrayList)userList[0][FIELD_FRIEND_RECEIVE_LIST]).ToArray(typeof(string));
			dataNum += friendReceive.Length;
		}

		var tmp = new List<string>(dataNum);
		if (friend != null) { tmp.AddRange(friend); }
		if (friendRequest != null) { tmp.AddRange(friendRequest); }
		if (friendReceive != null) { tmp.AddRange(friendReceive); }
		// Side effect: friendData is replaced by the combined IDs of whichever row was passed, and
		// CheckFriendData searches that array.
		this.friendData = tmp.ToArray();

		return this.friendData.Length;
	}

	//フレンド申請済みかチェック
	public bool CheckFriendData(string user_id)
	{
		bool check = false;
		//フレンドが20以上の場合はすぐに弾く
		if (friendDataNum >= FRIEND_MAX)
		{
			// At the limit every ID reports true, which blocks any new request.
			check = true;
			return check;
		}

		if (friendData != null)
		{
			// Otherwise true when the ID is on any of the three lists held in friendData.
			if (Array.IndexOf(friendData, user_id) != -1)
			{
				check = true;
			}
		}

		return check;
	}

	//フレンドリクエスト数取得
	public int GetFriendReceiveNum()
	{
		return friendReceiveNum;
	}

	//フレンド数取得
	public int GetFriendDataNum()
	{
		return friendDataNum;
	}

	//時間取得
	public DateTime GetClock()
	{
		return clock.clockTime;
	}

	//Id取得
	public string GetUserId()
	{
		return userId;
	}

	//引継ぎID取得
	public string GetTakeOverId()
	{
		return takeOverId;
	}

	//応援回数取得
	public int GetCheerNum()
	{
		return cheerNum;
	}

	//Idにいれてい変なもの排除
	public string idCheck(string _id) {
		// Strips double quotes and commas, so a,b"c becomes abc; commas are the separator used by
		// the string helpers above.
		char[] tmp = { '"', ',' };
		foreach (char t in tmp) { _id = _id.Replace("" + t, "");} 
		return _id;
	}

	//ID入れ替え
	public void ChangeIdAndName(string _id, string _name)
	{
		userId = _id;
		userName = _name;
		// SaveDataManager.UserName is updated as well, so the local save shows the adopted name.
		SaveDataManager.UserName = userName;
		//再ログインした時に登録が呼ばれないように、セーブ
		PlayerPrefs.SetString(DEFINE_USER_ID, userId);
		PlayerPrefs.SetString(DEFINE_USER_NAME, userName);
		// Setting the sign-up flag keeps Awake from generating a new ID on the next launch.
		PlayerPrefs.SetInt(DEFINE_SIGN_UP, 1);
		PlayerPrefs.Save();
	}

	//引継ぎ有効にしたかフラグチェック
	public bool GetTakeOverFlg()
	{
		bool flg = false;
		// Reads the flag SetTakeOverAsync stored; 0 or a missing key gives false.
		if (PlayerPrefs.GetInt(DEFINE_TAKE_OVER_FLG, 0) == 1)
		{
			flg = true;
		}
		return flg;
	}

	/// <summary>
	/// 送る値
	/// </summary>
	private struct ArgData
	{
		/// <summary>
		/// One slot per request kind; each Call method re-initialises only its own slot, and steps
		/// read the slots of their chain, as SetTakeOverAsync reads the takeOver flags set by
		/// sign-up, login or take-over.
		/// </summary>
		public SignUp signUp;
		public UpdateUserData updateUserData;
		public FindParty findParty;
		public FindRival findRival;
		public FriendRequest friendRequest;
		public Together together;
		public Cheer cheer;
		public Greet greet;
		public ColosseumWinLose colosseumWinLose;
		public ColosseumData colosseumData;
		public Orb orb;
		public Dummy dummy;
		public TakeOver takeOver;

		public void Init()
		{
			signUp.Init();
			updateUserData.Init();
			findParty.Init();
			findRival.Init();
			friendRequest.Init();
			together.Init();
			cheer.Init();
			colosseumWinLose.Init();
			colosseumData.Init();
			orb.Init();
			dummy.Init();
			takeOver.Init();
		}

		/// <summary>
		/// 新規登録
		/// </summary>
		public struct SignUp
		{
			public string userName;
			public int nickname;
			public int level;
			public int power;
			public int team;
			public string weapon;
			public string status;

			public void Init()
			{
				userName = string.Empty;
				nickname = 0;
				level = 0;
				power = 0;
				team = 0;
				weapon = string.Empty;
				status = string.Empty;
			}
		}

		/// <summary>
		/// ユーザー情報更新
		/// </summary>
		public struct UpdateUserData
		{
			public int level;
			public int power;
			public int team;
			public string weapon;
			public string status;

			public void Init()
			{
				level = 0;
				power = 0;
				team = 0;
				weapon = string.Empty;
				status = string.Empty;
			}
		}

		/// <summary>
		/// 一緒に行くプレイヤー一覧
		/// </summary>
		public struct FindParty
		{
			public int level;

			public void Init()
			{
				level = 0;
			}
		}

		/// <summary>
		/// ライバルプレイヤー一覧
		/// </summary>
		public struct FindRival
		{
			public int level;
			public int team;
			public int power;

			public void Init()
			{
				level = 0;
				power = 0;
				team = 0;
			}
		}

		/// <summary>
		/// フレンド申請
		/// </summary>
		public struct FriendRequest
		{
			public string userId;
			public string userName;

			public void Init()
			{
				userId = string.Empty;
				userName = string.Empty;
			}
		}

		/// <summary>
		/// 共に行く
		/// </summary>
		public struct Together
		{
			public string userId;
			public bool existFlg;

			public void Init()
			{
				userId = string.Empty;
				existFlg = false;
			}
		}

		/// <summary>
		/// 応援
		/// </summary>
		public struct Cheer
		{
			public string userName;

			public void Init()
			{
				userName = string.Empty;
			}
		}

		/// <summary>
		/// あいさつ
		/// </summary>
		public struct Greet
		{
			public string userId;

			public void Init()
			{
				userId = string.Empty;
			}
		}

		/// <summary>
		/// コロシアムの勝敗
		/// </summary>
		public struct ColosseumWinLose
		{
			public bool winFlg;
			public string userId;

			public void Init()
			{
				// Defaults to a win, which is also the branch where the event tally step is
				// queued.
				winFlg = true;
				userId = string.Empty;
			}
		}

		/// <summary>
		/// コロシアムのデータ
		/// </summary>
		public struct ColosseumData
		{
			public string data;

			public void Init()
			{
				data = string.Empty;
			}
		}

		/// <summary>
		/// オーブ設定
		/// </summary>
		public struct Orb
		{
			public int orb;

			public void Init()
			{
				orb = 0;
			}
		}

		/// <summary>
		/// テスト
		/// </summary>
		public struct Dummy
		{
			public int time;

			public void Init()
			{
				// Default wait of one second for the dummy step.
				time = 1;
			}
		}

		/// <summary>
		/// 引継ぎデータ保存
		/// </summary>
		public struct TakeOver
		{
			public string userId;
			public string takeOverId;
			public bool enable;
			//internal確証用
			public bool signup;
			/// <summary>
			/// signup, login and takeOver record which chain queued SET_TAKE_OVER; all false means
			/// a plain enable or disable request.
			/// </summary>
			public bool login;
			public bool takeOver;

			public void Init()
			{
				userId = string.Empty;
				takeOverId = string.Empty;
				enable = false;
				signup = false;
				login = false;
				takeOver = false;
			}
		}
	}

	/// <summary>
	/// 返された値
	/// </summary>
	public struct ReturnData
	{
		/// <summary>
		/// Set true by AccessSuccess and false by AccessFailed; outcomes such as overLap or the
		/// error flags arrive with success true.
		/// </summary>
		public bool success;
		public SignUp signUp;
		public UserData userData;
		public FriendData friendData;
		public ServerData serverData;
		public Time time;
		public Party party;
		public Together together;
		public Cheer cheer;
		public Greet greet;
		public Orb orb;
		public PresentData presentData;
		public TakeOver takeOver;
		public EventTeamData eventTeamData;

		public void Init()
		{
			// Called from Awake; afterwards each step re-initialises only the parts it fills, so
			// other parts keep values from earlier chains.
			success = false;
			userData.Init();
			friendData.Init();
			serverData.Init();
			time.Init();
			party.Init();
			together.Init();
			cheer.Init();
			greet.Init();
			orb.Init();
			presentData.Init();
			takeOver.Init();
			eventTeamData.Init();
		}

		/// <summary>
		/// 新規登録
		/// </summary>
		public struct SignUp
		{
			public bool overLap;

			public void Init()
			{
				overLap = false;
			}
		}

		/// <summary>
		/// 一人のデータ
		/// </summary>
		public struct UserData
		{
			public string userId;
			public string userName;
			public int nickname;
			public string backup;
			public int level;
			public int power;
			public int team;
			public string weapon;
			public string status;
			public bool isFriend;
			public bool isGreeted;
			public int colosseumWin;
			public int colosseumLose;
			public string colosseumData;
			/// <summary>
			/// Read as stored in each row, without adding back the nine hours the clock uses.
			/// </summary>
			public DateTime loginTime;
			//ソート用
			public int sortData;

			public void Init()
			{
				userId = string.Empty;
				userName = string.Empty;
				nickname = 0;
				backup = string.Empty;
				level = 0;
				power = 0;
				team = 0;
				weapon = string.Empty;
				colosseumWin = 0;
				colosseumLose = 0;
				colosseumData = string.Empty;
				isFriend = false;
				isGreeted = false;
				loginTime = new DateTime();
				sortData = 0;
			}

			/// <summary>
			/// あいさつ処理
			/// </summary>
			public void SetGreet()
			{
				isGreeted = true;
			}
		}

		/// <summary>
		/// 共に行くプレイヤーデータ
		/// </summary>
		public struct Party
		{
			public List<UserData> party;

			public void Init()
			{
				party = new List<UserData>();
			}
		}

		/// <summary>
		/// フレンドデータ
		/// </summary>
		public struct FriendData
		{
			public List<UserData> friend;
			public List<UserData> friendRequest;
			public List<UserData> friendReceive;
			public List<UserData> friendCandidate;
			/// <summary>
			/// IDs of confirmed friends; FindPartyFriendAsync and FindPartyOtherAsync read it to
			/// include and to exclude friends.
			/// </summary>
			public string[] friendIdList;
			public bool errorMyFull;
			public bool errorFriendFull;
			public bool errorNotFound;

			/// <summary>
			/// Replaces all four lists with new ones; friendIdList is left as it is.
			/// </summary>
			public void Init()
			{
				friend = new List<UserData>();
				friendRequest = new List<UserData>();
				friendReceive = new List<UserData>();
				friendCandidate = new List<UserData>();
				errorMyFull = false;
				errorFriendFull = false;
			}

			public void InitError()
			{
				errorMyFull = false;
				errorFriendFull = false;
				errorNotFound = false;
			}
		}

		/// <summary>
		/// 一緒に行くデータ
		/// </summary>
		public struct Together
		{
			public List<string> userName;
			public int num;

			public void Init()
			{
				userName = new List<string>();
				num = 0;
			}
		}

		/// <summary>
		/// あいさつデータ
		/// </summary>
		public struct Greet
		{
			public int num;

			public void Init()
			{
				num = 0;
			}
		}

		/// <summary>
		/// 応援してにーちゃんデータ
		/// </summary>
		public struct Cheer
		{
			public List<string> userName;
			public bool errorAlready;
			public bool errorNotFound;
			public bool errorMyUserName;
			public int num;

			public void Init()
			{
				userName = new List<string>();
				errorAlready = false;
				errorNotFound = false;
				errorMyUserName = false;
				num = 0;
			}
		}

		/// <summary>
		/// サーバーからのデータ
		/// </summary>
		public struct ServerData
		{
			public int android;
			public int ios;
			public int status;
			public string message;
			public bool oldVersion;
			public bool serviceStop;

			public void Init()
			{
				// Defaults of 1 equal NETWORK_VERSION, so an unfilled ServerData never reads as an
				// old version.
				android = 1;
				ios = 1;
				status = 0;
				message = string.Empty;
				oldVersion = false;
				serviceStop = false;
			}
		}

		/// <summary>
		/// 時間
		/// </summary>
		public struct Time
		{
			public DateTime nowDateTime;

			/// <summary>
			/// Leaves nowDateTime unchanged; TimeAsync assigns it right after calling this.
			/// </summary>
			public void Init()
			{
			}
		}

		/// <summary>
		/// オーブ
		/// </summary>
		public struct Orb
		{
			public int orb;

			public void Init()
			{
				orb = 0;
			}
		}

		/// <summary>
		/// プレゼントデータ
		/// </summary>
		public struct Present
		{
			public string date;
			public int code;
			public int number;
			public string message;
			public string target;

			public void Init()
			{
				date = string.Empty;
				code = 0;
				number = 0;
				message = string.Empty;
				target = string.Empty;
			}
		}

		/// <summary>
		/// プレゼントデータ全体
		/// </summary>
		public struct PresentData
		{
			public List<Present> present;
			public int presentNum;

			public void Init()
			{
				present = new List<Present>();
				presentNum = 0;
			}
		}

		/// <summary>
		/// 引継ぎデータ
		/// </summary>
		public struct TakeOver
		{
			public string userId;
			public string userName;
			public string takeOverId;
			public string data;
			public bool enable;
			public int count;
			public bool error;

			/// <summary>
			/// error and data are not reset here; TakeOverAsync sets them itself.
			/// </summary>
			public void Init()
			{
				userId = string.Empty;
				userName = string.Empty;
				takeOverId = string.Empty;
				enable = false;
				count = 0;
			}
		}

		/// <summary>
		/// イベント用チームデータ
		/// </summary>
		public struct EventTeamData
		{
			public int[] teamData;

			public void Init()
			{
				// Five slots, filled from columns team0 to team4.
				teamData = new int[5];
			}
		}
	}

	/// <summary>
	/// 通信の種類
	/// </summary>
	public enum NETWORK_KIND
	{
		/// <summary>
		/// Requests a caller makes; AccessEnqueue turns each into one or more ACCESS_KIND steps,
		/// and NONE queues nothing.
		/// </summary>
		NONE,           //無し
		TIME,           //時間
		SIGN_UP,        //新規登録
		LOGIN,          //ログイン
		UPDATE_USER_DATA,//ユーザー情報更新
		FIND_PARTY,     //一緒に行くプレイヤー一覧
		FRIEND_REQUEST_SEND,     //フレンド申請
		FRIEND_REQUEST_SEND_INPUT,//フレンド申請
		FRIEND_REQUEST_ACCEPT,//フレンド申請承認
		FRIEND_REQUEST_REFUSE,//フレンド申請拒否
		FRIEND_REQUEST_CANCEL,//フレンド申請キャンセル
		FRIEND_CANCEL,  //フレンド解除
		FRIEND_GET_LIST,//フレンドデータ取得
		FIND_RIVAL,     //ライバルプレイヤー一覧
		TOGETHER,       //共に行く
		CHEER,          //応援してにーちゃん
		GREET,          //あいさつ
		COLOSSEUMU_WIN_LOSE,//コロシアムの勝敗
		COLOSSEUMU_DATA,//コロシアムのデータ
		GET_ORB,        //オーブ取得
		SET_ORB,        //オーブ設定
		SET_ORB_AND_TIME,//オーブ設定と時間
		DUMMY,          //ダミー（ふざけた時限定）
		PRESENT_GET_LIST,   //プレゼント受け取り処理
		TAKE_OVER,          //引継ぎ
		GET_TAKE_OVER,      //引継ぎデータ取得
		SET_TAKE_OVER,      //引継ぎデータ設定
		EVENT_GET_TEAM_DATA,//イベント用チームデータ取得
	}

	/// <summary>
	/// 定時通信の種類
	/// </summary>
	public enum ACCESS_KIND
	{
		/// <summary>
		/// Single backend steps dispatched by StartAccess; the queue holds them in run order.
		/// </summary>
		TIME,                   //時間
		SIGN_UP,                //新規登録
		LOGIN,                  //ログイン
		UPDATE_USER_DATA,       //ユーザー情報更新
		FIND_PARTY_FRIEND,      //一緒に行くプレイヤー一覧（フレンド）
		FIND_PARTY_OTHER,       //一緒に行くプレイヤー一覧（それ以外）
		UPDATE_CP,              //コンパチ更新
		GET_CP,                 //コンパチ確認
		FRIEND_REQUEST_SEND,    //フレンド申請
		FRIEND_REQUEST_SEND_INPUT,//フレンド申請
		FRIEND_REQUEST_ACCEPT,  //フレンド申請承認
		FRIEND_REQUEST_REFUSE,  //フレンド申請拒否
		FRIEND_REQUEST_CANCEL,  //フレンド申請キャンセル
		FRIEND_CANCEL,          //フレンド解除
		FRIEND_GET_LIST,        //フレンドデータ取得
		FIND_RIVAL,             //ライバルプレイヤー一覧
		TOGETHER,               //共に行く
		CHEER,                  //応援してにーちゃん
		GREET,          //あいさつ
		COLOSSEUMU_WIN,         //コロシアムの勝ち
		COLOSSEUMU_LOSE,        //コロシアムの負け
		COLOSSEUMU_DATA,        //コロシアムのデータ
		GET_ORB,        //オーブ取得
		SET_ORB,        //オーブ設定
		DUMMY,          //ダミー（ふざけた時限定）
		PRESENT_GET_LIST,   //プレゼント受け取り処理
		TAKE_OVER,          //引継ぎ
		GET_TAKE_OVER,      //引継ぎデータ取得
		SET_TAKE_OVER,      //引継ぎデータ設定
		/// <summary>
		/// Queued only by CallColosseumWinLose, and only on a win.
		/// </summary>
		EVENT_SEND_TEAM_DATA,//イベント用チームデータ送信
		EVENT_GET_TEAM_DATA,//イベント用チームデータ取得
	}

	/// <summary>
	/// プラットフォーム識別
	/// </summary>
	private enum PLATFORM_KIND
	{
		/// <summary>
		/// The integer values 0, 1 and 2 are what sign-up stores in the platform column.
		/// </summary>
		ANDROID,	//アンドロイド
		iOS,		//iOS
		OTHER,		//その他
	}

	/// <summary>
	/// これを通信の後に実行する
	/// </summary>
	/// <param name="value"></param>
	public delegate void CallBackData(ReturnData value);
}
