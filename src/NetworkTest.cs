/*
 * Runs a test screen for stamina, ads, a web view and server calls. Each frame it adds the frame
 * time, and once a second it asks the NiftyNetwork singleton how much stamina to restore. It
 * stores the result in PlayerPrefs, capped at STAMINA_MAX, and reports back whether the cap was
 * reached. The stamina and clock labels are refreshed every frame. The public Click methods either
 * call AdManager or DialogManager directly, or start a connection with CallBackData as the
 * callback and then make one server call on the returned object.
 */
using UnityEngine;

public class NetworkTest : MonoBehaviour {

	//ユーザーパワー（デバッグ時のみ、コードでpowerを入れて上げている）
	[SerializeField] int userDataPower;

	//ユーザーチーム（デバッグ時のみ、コードでteamを入れて上げている）
	[SerializeField] int userDataTeam;

	//ユーザー名（初回起動時）
	[SerializeField] string singUpUserName = "ななし";

	//ユーザーレベル
	[SerializeField] int userDataLevel = 1;

	//ユーザー武器（チームが女勇者の場合のみ、武器入れてあげられる。）
	[SerializeField] string userWeapon = string.Empty;

	//WebView
	[SerializeField] DialogWebView.Type webViewType;

	/// <summary>
	/// Seconds gathered since the last heal check. It is set back to zero after each check, so any
	/// extra time is dropped: a total of 1.02 becomes 0, not 0.02.
	/// </summary>
	float intervalTime;

	[SerializeField] UILabel staminaText;

	[SerializeField] UILabel clockText;

	[SerializeField] public UILabel logText;

	/// <summary>
	/// PlayerPrefs key shared by Update, StaminaPlus and ClickStaminaMinus. GetInt gives 0 when the
	/// key is missing, so stamina reads 0 after ClickDeleteAll.
	/// </summary>
	string DEFINE_STAMINA = "DEFINE_STAMINA_TEST3";

	/// <summary>
	/// Upper bound applied by StaminaPlus. The lower bound of 0 is kept by ClickStaminaMinus.
	/// </summary>
	int STAMINA_MAX = 100;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		intervalTime += Time.deltaTime;
		// The check runs at most once per frame, so a two-second frame still leads to only one
		// heal request.
		if (intervalTime >= 1.0F) {
			int heal = CommonLib.Singleton<NiftyNetwork>.Instance.StaminaHeal();
			if (heal > 0) {
				Debug.Log ("aasasas");
				StaminaPlus(heal);
				// Read again after StaminaPlus has stored the capped value, so the flag says
				// whether this heal filled stamina. Example: 95 plus a heal of 10 is stored as
				// 100, and StaminaHealed gets true.
				int stamina = PlayerPrefs.GetInt(DEFINE_STAMINA);
				if (stamina >= STAMINA_MAX) {
					CommonLib.Singleton<NiftyNetwork>.Instance.StaminaHealed(heal,true);
				} else {
					CommonLib.Singleton<NiftyNetwork>.Instance.StaminaHealed(heal,false);
				}
			}
			intervalTime = 0.0F;
		}
		// Updated every frame, not only on the one-second check, so other changes to the stored
		// value show at once.
		staminaText.text = "x" + PlayerPrefs.GetInt (DEFINE_STAMINA);
		clockText.text = CommonLib.Singleton<NiftyNetwork>.Instance.StaminaWaitingTime ();
	}

	public void ClickStartStamina()
	{
		CommonLib.Singleton<NiftyNetwork>.Instance.CallDebugStaminaStart ();
	}

	public void ClickStaminaMinus()
	{
		int stamina = PlayerPrefs.GetInt(DEFINE_STAMINA);
		// Stamina never drops below 0, but StaminaDown is still called when stamina is already 0.
		if (stamina > 0) {
			PlayerPrefs.SetInt(DEFINE_STAMINA,--stamina);
		}
		CommonLib.Singleton<NiftyNetwork>.Instance.StaminaDown ();
	}

	void StaminaPlus(int heal)
	{
		int stamina = PlayerPrefs.GetInt(DEFINE_STAMINA);
		// Only called from Update with a positive heal. Example: 97 plus 5 gives 102, which is
		// stored as 100.
		stamina += heal;
		if (stamina > STAMINA_MAX) {
			stamina = STAMINA_MAX;
		}
		PlayerPrefs.SetInt(DEFINE_STAMINA,stamina);
	}

	public void ClickDeleteAll()
	{
		// Removes every PlayerPrefs key, not only the stamina count.
		PlayerPrefs.DeleteAll ();
		Debug.Log ("--- DeleteAll ---");
	}

	public void ClickBanner()
	{
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM,true);
	}

	public void ClickInterstitial()
	{
		AdManager.Instance.ShowInterstitial(AdManager.INTERSTITIAL_TYPE.SCENE_CHANGE);
	}

	public void ClickRectangle()
	{
		AdManager.Instance.ShowRectangle (AdManager.BANNER_POS.BOTTOM,true,false);
	}

	public void ClickWebView()
	{
		CommonLib.Singleton<DialogManager>.Instance.OpenWebView (webViewType);
	}

	public void ClickSignUp()
	{
		// StartConnect returns the object that makes the request, and the result arrives later in
		// CallBackData. Sign-up and login send the same arguments.
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallSignUp(singUpUserName,1,1,0,0,string.Empty,"TEST");
	}

	public void ClickLogin()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallLogin(singUpUserName,1,1,0,0,string.Empty,"TEST");
	}

	public void ClickUpdateUserData()
	{
		// Sends the inspector values as they stand. userWeapon is empty unless it was set in the
		// inspector.
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallUpdateUserData(userDataLevel,userDataPower,userDataTeam,userWeapon);
	}

	public void ClickFindParty()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallFindParty(userDataLevel);
	}

	public void ClickFriendRequestSend()
	{
		// The friend, greet and colosseum methods all pass the same fixed string argument.
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallFriendRequest("AiQuvWVyVtbs2zm59xhg");
	}

	public void ClickFriendRequestAccept()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallFriendAccept("AiQuvWVyVtbs2zm59xhg");
	}

	public void ClickFriendRequestRefuse()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallFriendRefuse("AiQuvWVyVtbs2zm59xhg");
	}

	public void ClickFriendRequestCancel()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallFriendRequestCancel("AiQuvWVyVtbs2zm59xhg");
	}

	public void ClickFriendCancel()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallFriendCancel("AiQuvWVyVtbs2zm59xhg");
	}

	public void ClickFriendGetList()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallFriendGetList();
	}

	public void ClickTogetherSend()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallTogether("27r5GxVbcqcmMBDsF2SC",false);
	}

	public void ClickGreet()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallGreet("AiQuvWVyVtbs2zm59xhg");
	}

	public void ClickColosseumWinLose()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallColosseumWinLose(false,"AiQuvWVyVtbs2zm59xhg");
	}

	public void ClickColosseumData()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallColosseumuData("colosseum");
	}

	public void ClickGetOrb()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallGetOrb();
	}

	public void ClickDummy()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallDummy(1);
	}

	public void ClickPresentGetList()
	{
		CommonLib.Singleton<DialogManager>.Instance.StartConnect(new NiftyNetwork.CallBackData(CallBackData)).CallPresentGetList();
	}

	/// <summary>
	/// Logs a single line and returns when success is false. Otherwise each section is logged only
	/// when its list has entries, and output is reused for each one. Example: party entries of
	/// level 3 "A" and level 5 "B" print "Party:\n3Lv A\n5Lv B\n".
	/// </summary>
	void CallBackData(NiftyNetwork.ReturnData value)
	{
		if (!value.success) {
			Debug.Log ("失敗");
			return;
		}
		Debug.Log ("成功");
		string output = "Party:\n";
		if (value.party.party.Count > 0) {
			for (int i = 0; i < value.party.party.Count; i ++) {
				output += value.party.party[i].level + "Lv " + value.party.party[i].userName + "\n";
			}
			Debug.Log (output);
		}
		output = "Friend:\n";
		if (value.friendData.friend.Count > 0) {
			for (int i = 0; i < value.friendData.friend.Count; i ++) {
				output += value.friendData.friend[i].level + "Lv " + value.friendData.friend[i].userName + "\n";
			}
			Debug.Log (output);
		}
		output = "FriendRequest:\n";
		if (value.friendData.friendRequest.Count > 0) {
			for (int i = 0; i < value.friendData.friendRequest.Count; i ++) {
				output += value.friendData.friendRequest[i].level + "Lv " + value.friendData.friendRequest[i].userName + "\n";
			}
			Debug.Log (output);
		}
		output = "FriendReceive:\n";
		if (value.friendData.friendReceive.Count > 0) {
			for (int i = 0; i < value.friendData.friendReceive.Count; i ++) {
				output += value.friendData.friendReceive[i].level + "Lv " + value.friendData.friendReceive[i].userName + "\n";
			}
			Debug.Log (output);
		}
		output = "Together:\n";
		if (value.together.userName.Count > 0) {
			for (int i = 0; i < value.together.userName.Count; i ++) {
				output += value.together.userName[i] + "\n";
			}
			Debug.Log (output);
		}
		output = "Present:\n";
		if (value.presentData.present.Count > 0) {
			for (int i = 0; i < value.presentData.present.Count; i ++) {
				output += value.presentData.present[i].code + "\n";
			}
			Debug.Log (output);
		} else {
			Debug.Log ("プレゼントなし。");
		}
		// Logged for any nonzero count, including a negative one.
		if (value.greet.num != 0) {
			Debug.Log ("Greet:" + value.greet.num);
		}
		if (value.serverData.oldVersion) {
			Debug.Log ("バージョンが古い。");
		}
		if (value.signUp.overLap) {
			Debug.Log ("名前が重複。");
		}
	}
}
