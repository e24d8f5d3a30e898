/*
 * Runs one persistent ad controller for a Unity game. It sets up several ad SDKs once the network
 * is reachable, then sends banner, rectangle, interstitial, native and rewarded video requests to
 * one of them. Init makes the first instance the singleton and calls InitAd, or Update retries
 * InitAd each frame until a connection appears; the gated entry points (ShowBanner,
 * ShowInterstitial, ShowRectangle, ShowEnd, ShowTextAd) return early until then. System language
 * picks the network: Japanese goes to the IMobileSdkAdsUnityPlugin spots, any other language to
 * AdMob or Chartboost. Rewarded video tries AdColony, Tapjoy and Unity Ads in a set order, and
 * every result path ends in CompleteVideoAd, which stores a timestamp in PlayerPrefs and fires the
 * stored callback once.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using TapjoyUnity;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// MAX matches no case in any switch here, so passing it to the show methods does nothing;
    /// ShowRectangle then falls to its default branch and returns false.
    /// </summary>
    public enum BANNER_POS
    {
        TOP = 0,
        BOTTOM,
        MAX,
    }

    /// <summary>
    /// Selects which of the two plugin interstitial spot ids ShowImSpotIn uses; the Chartboost path
    /// ignores it.
    /// </summary>
    public enum INTERSTITIAL_TYPE
    {
        SCENE_CHANGE = 0,
        RESULT,
        MAX,
    }

    private enum MOVIE_AD_TYPE
    {
        UNITY_ADS = 0,
        APPLIPROMOTION,
        MAX,
    }

    public const int POINT_VIDEO_AD = 500;

    /// <summary>
    /// Set by the first AdManager that runs Init and never cleared here; any later instance finds
    /// it already set and destroys its own GameObject.
    /// </summary>
    private static AdManager instance = null;


    bool mMovieAdShowFlg = false;       //動画広告がクリアできるかどうか
    MOVIE_AD_TYPE mMovieAdShowNo = MOVIE_AD_TYPE.UNITY_ADS;     //今再生する動画広告のタイプ
    private int mNowMovieCheckNo = 0;  //読み込んだ番号情報

    public static AdManager Instance
    {
        get
        {
            return instance;
        }
    }

    public static readonly string PREF_AVAILABLE_AD = "PREF_SHOW_AD";
    /// <summary>
    /// Stored in PlayerPrefs as 1 or 0 under PREF_AVAILABLE_AD; a missing key reads as 1, so ads
    /// are enabled on a fresh install until NotAvailableAd clears it.
    /// </summary>
    public static bool gsAvailablAdFlg
    {
        get
        {
            int tmp = PlayerPrefs.GetInt(PREF_AVAILABLE_AD, 1);
            if (tmp == 1){
				return true;
			}
            return false; 
        }
        set
        {
            PlayerPrefs.SetInt(PREF_AVAILABLE_AD, value == true ? 1 : 0);
        }
    }

    private bool mIsAdInit = false; //初期化チェック

    #region Inmobi

    public string IM_PUBLISHER_ID; //iOS・Android共通
    /// <summary>
    /// One platform's spot ids; InitAd registers and starts each id, and the show methods read ids
    /// from the copy held in mImAdIdList.
    /// </summary>
    [Serializable]
    public struct IM_AD_ID_LIST
    {
        public string MEDIA_ID;
        public string IN_ID_0;
        public string IN_ID_1;     
        public string BANNER_TOP_ID;
        public string BANNER_BOTTOM_ID;
        public string TEXTPOPUP_ID;
        public string RECTANGLE_ID_0;
        public string RECTANGLE_ID_1;
        public string NATIVE_ID;
    }
    public IM_AD_ID_LIST mImAdIdListAndroid;
    public IM_AD_ID_LIST mImAdIdListiOS;
    /// <summary>
    /// Active id set, filled in InitAd from the Android or iOS list; on any other platform it keeps
    /// whatever the inspector assigned.
    /// </summary>
    public IM_AD_ID_LIST mImAdIdList;

    /// <summary>
    /// View ids returned by the plugin's show call when each view is first created; later show and
    /// hide calls pass them to setVisibility. They stay 0 until creation.
    /// </summary>
    int mImBannerViewIdTop = 0;
    int mImBannerViewIdBottom = 0;
    int mImRectangleViewId1 = 0;
    int mImRectangleViewId2 = 0;

    /// <summary>
    /// Mutable struct of per-view creation flags; it is changed through the field itself, so the
    /// flags persist between calls instead of being lost on a copy.
    /// </summary>
    AD_PARAM mImAdParam;
    /// <summary>
    /// Native ad state: mAdObj is the scene view that shows either a fetched native ad or a bundled
    /// house ad, mIsAdInit turns true once a non-null native ad arrives, and mIsRequest blocks
    /// overlapping getNativeAdData requests.
    /// </summary>
    [Serializable]
    public struct NATIVE_AD_PARAM
    {
        public Layout_LoadingAd mAdObj;
        public bool mIsAdInit;
        public IMobileNativeAdObject mAdData;
        public Action<IMobileNativeAdObject[]> mImAdCallBack;
        public bool mIsRequest;
    }
    public NATIVE_AD_PARAM mImNativeAdParam;
    /// <summary>
    /// House-ad textures for the Japanese path (mNativeHouseAd) and the other-language path
    /// (mNativeHouseAdEn), indexed by mNativeHouseAdNo together with the title and description
    /// tables.
    /// </summary>
    public Texture2D[] mNativeHouseAd;
    public Texture2D[] mNativeHouseAdEn;
    int mNativeHouseAdNo = 0;
    /// <summary>
    /// Rows are house-ad numbers; column 0 is used when IsEnglishLanguage is true and column 1
    /// otherwise.
    /// </summary>
    string[,] mNativeHouseAdTitle = new string[2,2]{
        {"World Spin","世界の中心で回る"},
        {"Strike Gate","ストライクゲート"}
    };
    string[,] mNativeHouseAdDesc = new string[2, 2]{
        {"Press the switch to clear! An action-puzzle game that anyone can enjoy!!",
        "スイッチを押すとクリア！ 手軽に簡単に誰でもできるアクションパズルが登場！！"},
        {"The goal Irero to the target using the puck! Many missions are waiting for you!",
        "引っ張る強さと反射がポイント！ パックを弾いてターゲットをゴールへ入れろ！"}
    };
    bool mShowTextPopUpFlg = false;

    #endregion //Inmobi

    #region UnityAds
    /// <summary>
    /// unityads iOS
    /// </summary>
    public string UNITY_ADS_ID_IOS;
    /// <summary>
    /// unityads Android
    /// </summary>
    public string UNITY_ADS_ID_ANDROID; 

    /// <summary>
    /// Passed as the test-mode argument of Advertisement.Initialize in InitAd.
    /// </summary>
    public bool UNITY_ADS_TEST;

    private bool mUnityAdsRedyFlg = false;

    #endregion//UnityAds

    #region AdColony

    /// <summary>
    /// Sent to AdColony.Configure in InitAd and again whenever OnAdAvailabilityChange reconfigures.
    /// </summary>
    public string APP_VERSION = "1.0.0";

    //AndroidのAdColonyによる広告兼ポイント付与
    public string ADCOLONY_APP_ID_ANDROID = string.Empty;
    public string ADCOLONY_ZONE_ID_ANDROID = string.Empty;

    //iOSのAdColonyによる広告兼ポイント付与
    public string ADCOLONY_APP_ID_IOS = string.Empty;
    public string ADCOLONY_ZONE_ID_IOS = string.Empty;

    /// <summary>
    /// True only after OnAdAvailabilityChange reports the configured Android zone as available;
    /// IsPlayAdColony and PlayAdColony need it as well as IsVideoAvailable.
    /// </summary>
    bool mAdColonyReadyFlg = false;

    #endregion //AdColony

    #region Beads
    public string BEAD_ID; //BeadSDKの480AD用のID

    #endregion

    #region custom

    private string PREF_NOW_MOVIE_AD_NO = "PREF_NOW_MOVIE_AD_NO";

    #endregion

    #region Admob
    public string ADMOB_AD_TOP_ID;
    public string ADMOB_AD_BOTTOM_ID;
    public string ADMOB_AD_INTERSTITIAL_ID;
    public string ADMOB_AD_RECTANGLE_ID;

    /// <summary>
    /// Percent chance that ShowAdmobInterstitial goes on to show for case 0 and case 1; 100 or more
    /// always shows and 0 or less never does, because the roll is an int from 0 to 99.
    /// </summary>
    public int ADMOB_AD_INTERSTITIAL_TITLE_PERCENT;
    public int ADMOB_AD_INTERSTITIAL_RESULT_PERCENT;

    /// <summary>
    /// Created hidden in InitAd through AdmobCreateBanner; AdmobBannerDestrouy sets them back to
    /// null.
    /// </summary>
    private GoogleMobileAdBanner mAdMobBannerTop; //トップを作成
    private GoogleMobileAdBanner mAdMobBannerBottom; // 

    private GoogleMobileAdBanner mAdMobTop;

    private GoogleMobileAdBanner mAdMobRectangleTop;
    private GoogleMobileAdBanner mAdMobRectangleBottom;

    /// <summary>
    /// Ensures the interstitial unit id is handed to the controller only on the first
    /// ShowAdmobInterstitial call.
    /// </summary>
    private bool mAdMobInterstitialInit = false;
    #endregion // Admob

    #region Chartboost
    private int CHARTBOOST_INTERSTITIAL_TITLE_PERCENT = 20;
    private int CHARTBOOST_INTERSTITIAL_RESULT_PERCENT = 20;
    #endregion //Chartboost

    #region Tapjoy

    /// <summary>
    /// Set by HandleConnectSuccess; IsTapjoyDirectPlayReady, GetRewardPoint and the balance handler
    /// all require it.
    /// </summary>
    private bool mTapjoyConnected;

    private bool mTapjoyViewIsShowing;

    private string TAPJOY_PLACEMENT_NAME = "DirectPlay";
    /// <summary>
    /// Created once on the first connect success and reused; each dismissal or request failure asks
    /// it for new content.
    /// </summary>
    private TapjoyUnity.TJPlacement mTapjoyDirectPlay;

    /// <summary>
    /// True from a successful content request for TAPJOY_PLACEMENT_NAME until the next dismissal or
    /// request failure.
    /// </summary>
    private bool mTapjoyDirectPlayReady;

    /// <summary>
    /// Lets only one GetTapjoyPoint balance request be in flight; set on connect, and set again by
    /// the balance-failure and spend handlers and by a balance response of zero or less.
    /// </summary>
    private bool mTapjoyGetPointReady = false;

    /// <summary>
    /// Set by HandleVideoComplete and read at dismissal, so a video closed before it finishes
    /// reports failure to CompleteVideoAd.
    /// </summary>
    private bool mTapjoyVideoComplete;

    /// <summary>
    /// Callback stored by GetRewardPoint when it starts a balance request.
    /// </summary>
    private TapjoyCallMethod mTapjoyCallMethod = null;

    public delegate void TapjoyCallMethod(int _point);

    /// <summary>
    /// True while a GetRewardPoint balance request is pending; cleared by the same handlers that
    /// restore mTapjoyGetPointReady.
    /// </summary>
    private bool mTaojoyRewardPointRequestWait = false;

    #endregion //Tapjoy

    #region Render

    //何回スキップするか
    public int RECTANGLE_SKIP_NUM = 2;
    /// <summary>
    /// Set in InitAd from Random.Range(0, RECTANGLE_SKIP_NUM + 1); the int overload excludes its
    /// upper bound, so the default of 2 gives 0, 1 or 2.
    /// </summary>
    int mRectangleSkipNum = 0;

    //広告非表示の時に表示するボタン
    public GameObject mDialogObj;
    public GameObject mDialogBack;

    //以下、内部仕様
    private string MOVIE_AD_FLG = "MOVIE_AD_FLG";   //PlayerPref用の変数名
    /// <summary>
    /// Holds DateTime.ToBinary of the last successful video as a decimal string;
    /// IsVideoAdsEffectively turns it back with Convert.ToInt64 and FromBinary.
    /// </summary>
    private string MOVIE_AD_SAVE_TIME = "MOVIE_AD_SAVE_TIME";  //PlayerPref用の変数名

    /// <summary>
    /// 180 seconds. While MOVIE_AD_FLG is 1, IsVideoAdsEffectively returns false until this many
    /// seconds have passed since the saved time.
    /// </summary>
    private double MOVIE_TIME_SPAN = 3 * 60;   //動画広告を見た時の報酬付与がどれだけ続くか（秒）
    bool mTopBannerInitFlg = false;
    bool mBottomBannerInitFlg = false;

    /// <summary>
    /// Last state set through ShowRectangle for each position; a repeated request for the same
    /// state returns early without calling either SDK.
    /// </summary>
    bool mRectangleShowFlgTop = false;
    bool mRectangleShowFlgBottom = false;

    /// <summary>
    /// Static, so values given to the static setters are shared by every AdManager and outlive any
    /// destroyed instance.
    /// </summary>
    static float mGameScreenWidth = 0;    //ゲーム画面の横の論理値
    static float mGameScreenHeight = 0;    //ゲーム画面の縦の論理値

    #endregion

    #region SuccesVideoAd

    /// <summary>
    /// Parameterless result callback; PlayVideoAd stores one for success and one for failure until
    /// CompleteVideoAd consumes it.
    /// </summary>
    public delegate void CompleteVideoAdCallMethod();
    private CompleteVideoAdCallMethod mSuccessVideoAdCallMethod = null;
    private CompleteVideoAdCallMethod mFailedVideoAdCallMethod = null;

    #endregion

    public static void SetGameScreenWidth(float _width)
    {
        mGameScreenWidth = _width;
    }
    public static float GetGameScreenWidth()
    {
        return mGameScreenWidth;
    }

    public static void SetGameScreenHeight(float _height)
    {
        mGameScreenHeight = _height;
    }
    public static float GetGameScreenHeight()
    {
        return mGameScreenHeight;
    }

    /// <summary>
    /// Turns true only after InitAd has run; IsAvailableAd requires it, and Update keeps retrying
    /// while it is false.
    /// </summary>
    private bool mInitFlg = false;
    private void Awake()
    {
		
    }

    // Use this for initialization
    void Start()
    {
		// Init runs before the banner request. If the network was unreachable, mInitFlg is still
		// false and ShowBanner returns at once; the later InitAd from Update does not call
		// ShowBanner itself.
		Init ();

		// SaveDataManager.IsNoAds is checked here on top of gsAvailablAdFlg, which ShowBanner
		// checks itself.
		if (!SaveDataManager.IsNoAds)
        {
            ShowBanner(BANNER_POS.BOTTOM, true);
        }
    }

	/// <summary>
	/// The first instance claims the singleton and survives scene loads, and a different later
	/// instance destroys itself. Only the singleton calls InitAd, and only when the network is
	/// reachable at that moment; otherwise Update retries.
	/// </summary>
	private void Init(){
		// Singletonを作成
		if (null == instance)
		{
			instance = this;
			DontDestroyOnLoad (this.gameObject);

			// 初期化
			if (IsNetwork ()) {
				InitAd ();
				mInitFlg = true;
			}
		}
		else if (instance != this)
		{
			Destroy(this.gameObject);
		}
	}

    /// <summary>
    /// 初期化
    /// </summary>
    void InitAd()
    {
        // 初期化フラグ
        mTopBannerInitFlg = false;
        // Clears the creation and rectangle flags so the state ShowRectangle tracks starts as
        // hidden, matching the AdMob views created hidden further down.
        mBottomBannerInitFlg = false;

        // 初期化
        mRectangleShowFlgTop = false;
        mRectangleShowFlgBottom = false;

        // スキップ数設定
        mRectangleSkipNum = UnityEngine.Random.Range(0, RECTANGLE_SKIP_NUM + 1);

        // Aが購入、Dが購入でなければ広告表示
        if (gsAvailablAdFlg)
        {

            #region Iphone or Android

            // 機種別パラメータの切り分け
            if (Application.platform == RuntimePlatform.Android)
            {
                // The struct is copied by value, so later edits to the platform lists do not reach
                // mImAdIdList.
                mImAdIdList = mImAdIdListAndroid;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                mImAdIdList = mImAdIdListiOS;
            }
            #endregion

            // インプレッション
            IMobileSdkAdsUnityPlugin.register(IM_PUBLISHER_ID, mImAdIdList.MEDIA_ID, mImAdIdList.IN_ID_0);
            // Each spot id is registered with its kind and started before any show call; IN_ID_0
            // and IN_ID_1 are the spots ShowImSpotIn uses for SCENE_CHANGE and RESULT.
            IMobileSdkAdsUnityPlugin.start(mImAdIdList.IN_ID_0);

            // インプレッション
            IMobileSdkAdsUnityPlugin.register(IM_PUBLISHER_ID, mImAdIdList.MEDIA_ID, mImAdIdList.IN_ID_1);
            IMobileSdkAdsUnityPlugin.start(mImAdIdList.IN_ID_1);

            // インライン
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, mImAdIdList.MEDIA_ID, mImAdIdList.BANNER_TOP_ID);
            IMobileSdkAdsUnityPlugin.start(mImAdIdList.BANNER_TOP_ID);

            // インライン
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, mImAdIdList.MEDIA_ID, mImAdIdList.BANNER_BOTTOM_ID);
            IMobileSdkAdsUnityPlugin.start(mImAdIdList.BANNER_BOTTOM_ID);

            // フルスクリーン
            IMobileSdkAdsUnityPlugin.registerFullScreen(IM_PUBLISHER_ID, mImAdIdList.MEDIA_ID, mImAdIdList.TEXTPOPUP_ID);
            IMobileSdkAdsUnityPlugin.start(mImAdIdList.TEXTPOPUP_ID);

            // インライン
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, mImAdIdList.MEDIA_ID, mImAdIdList.RECTANGLE_ID_0);
            IMobileSdkAdsUnityPlugin.start(mImAdIdList.RECTANGLE_ID_0);
            // インライン
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, mImAdIdList.MEDIA_ID, mImAdIdList.RECTANGLE_ID_1);
            IMobileSdkAdsUnityPlugin.start(mImAdIdList.RECTANGLE_ID_1);

            // ネイティブ
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, mImAdIdList.MEDIA_ID, mImAdIdList.NATIVE_ID);
            IMobileSdkAdsUnityPlugin.start(mImAdIdList.NATIVE_ID);
            // Kept in a field so RefreshNativeAd and the retry in imobileSdkAdsSpotDidFail reuse
            // one handler. It clears mIsRequest, keeps only the first returned ad, and copies its
            // title, description and image into whichever labels of mAdObj exist.
            mImNativeAdParam.mImAdCallBack = (IMobileNativeAdObject[] adArray) =>
            {
                mImNativeAdParam.mIsRequest = false;
                // エラー処理
                mImNativeAdParam.mAdData = adArray[0];

                // A null first entry leaves mIsAdInit unchanged, so ShowNativeAd keeps falling
                // back to house ads.
                if (adArray[0] != null)
                {

                    if (mImNativeAdParam.mAdObj.label_text_title != null)
                    {
                        mImNativeAdParam.mAdObj.label_text_title.text = mImNativeAdParam.mAdData.AdTitle;
                    }
                    if (mImNativeAdParam.mAdObj.label_text_description != null)
                    {
                        mImNativeAdParam.mAdObj.label_text_description.text = mImNativeAdParam.mAdData.AdDescription;
                    }
                    if (mImNativeAdParam.mAdObj.tex_ad != null)
                    {
                        mImNativeAdParam.mAdObj.tex_ad.mainTexture = mImNativeAdParam.mAdData.AdImage;
                    }
                    // クリックイベント
                    mImNativeAdParam.mAdObj.SetAdClickEvent(mImNativeAdParam.mAdData.GetClickListener());

                    Debug.Log("広告情報取得1" +
                                    System.Environment.NewLine +
                                    "内容 : " + mImNativeAdParam.mAdData.AdTitle + " : " + mImNativeAdParam.mAdData.AdDescription);
                    mImNativeAdParam.mIsAdInit = true;
                }
                return;
            };

            // 初期化
            IMobileSdkAdsUnityPlugin.addObserver(this.gameObject.name);

            mIsAdInit = true;

            #region Beads
            //Beadsの初期化
            UnityBeadSDK beadSDK = new UnityBeadSDK();
            // The 480AD SDK is set up here with BEAD_ID; ShowEnd later builds a new UnityBeadSDK
            // each time it shows the ad.
            beadSDK.initializeBead480AD(BEAD_ID);
            #endregion

            #region Admob

            //--- トップ広告準備
            SingletonStan<AndroidAdMobController>.instance.Init(ADMOB_AD_TOP_ID);

            // The controller's Init is called with each unit id right before the matching create
            // call: top banner, bottom banner, then the rectangle id once for each rectangle.
            SingletonStan<AndroidAdMobController>.instance.TagForChildDirectedTreatment(true);

            AdmobCreateBanner(BANNER_POS.TOP, TextAnchor.UpperCenter);
            // Created and then hidden at once, so each AdMob banner stays invisible until
            // ShowBanner picks AdMob.
            ShowAdmobBanner(BANNER_POS.TOP, false);

            //--- ボトム広告準備
            SingletonStan<AndroidAdMobController>.instance.Init(ADMOB_AD_BOTTOM_ID);
            SingletonStan<AndroidAdMobController>.instance.TagForChildDirectedTreatment(true);
            AdmobCreateBanner(BANNER_POS.BOTTOM, TextAnchor.LowerCenter);
            ShowAdmobBanner(BANNER_POS.BOTTOM, false);

            //--- レクタングル（広告）
            SingletonStan<AndroidAdMobController>.instance.Init(ADMOB_AD_RECTANGLE_ID);
            SingletonStan<AndroidAdMobController>.instance.TagForChildDirectedTreatment(true);
            AdmobCreateRectangle(TextAnchor.UpperCenter);

            //--- レクタングル（広告）
            SingletonStan<AndroidAdMobController>.instance.Init(ADMOB_AD_RECTANGLE_ID);
            SingletonStan<AndroidAdMobController>.instance.TagForChildDirectedTreatment(true);
            AdmobCreateRectangle(TextAnchor.LowerCenter);

            // Both rectangles start hidden, in line with the false flags set at the top of InitAd.
            ShowAdmobRectangle(BANNER_POS.TOP, false);
            ShowAdmobRectangle(BANNER_POS.BOTTOM, false);


            #endregion
        }


        #region Tapjoy

        // Tapjoy, Unity Ads and AdColony are set up even when gsAvailablAdFlg is false, so
        // rewarded video stays available after ads are turned off. These handlers are added with
        // += and OnDisable removes the same set.
        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnConnectFailure += HandleConnectFailure;

        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;

        Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
        Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;

        Tapjoy.OnVideoStart += HandleVideoStart;
        Tapjoy.OnVideoError += HandleVideoError;
        Tapjoy.OnVideoComplete += HandleVideoComplete;

        #endregion //Tapjoy


        #region UnityAds

        // the two parameters,the first is the test game,the second is the test mode
        if (Advertisement.isSupported)
        {
            // Unity Ads is set up only where Advertisement.isSupported; otherwise the case is only
            // logged.
            Advertisement.allowPrecache = true;
            Advertisement.Initialize(UNITY_ADS_ID_ANDROID, UNITY_ADS_TEST);
        }
        else
        {
            Debug.Log("UnityAds Platform not supported");
        }

        #endregion // UnityAds

        #region AdColony

        // AdColony delegates are assigned with =, which replaces any earlier handler;
        // OnAdAvailabilityChange repeats this configuration when the zone is not available.
        AdColony.Configure(APP_VERSION, ADCOLONY_APP_ID_ANDROID, new string[] { ADCOLONY_ZONE_ID_ANDROID });
        AdColony.OnAdAvailabilityChange = OnAdAvailabilityChange;
        AdColony.OnV4VCResult = UpdateCurrencyText;
        #endregion //AdColony
    }

	/// <summary>
	/// Removes only the Tapjoy handlers added in InitAd; the plugin observer and the AdColony
	/// delegates stay as they are.
	/// </summary>
	void OnDisable()
	{
		#region Tapjoy

		Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
		Tapjoy.OnConnectFailure -= HandleConnectFailure;

		TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
		TJPlacement.OnContentReady -= HandlePlacementContentReady;
		TJPlacement.OnContentShow -= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest -= HandleOnRewardRequest;

		Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;

		Tapjoy.OnVideoStart -= HandleVideoStart;
		Tapjoy.OnVideoError -= HandleVideoError;
		Tapjoy.OnVideoComplete -= HandleVideoComplete;

		#endregion //Tapjoy
	}

	// Update is called once per frame
	void Update()
	{
		// Retries initialisation each frame until the network is reachable once; after that InitAd
		// never runs again, even if the connection later drops.
		if (mInitFlg == false) {
			if (IsNetwork ()) {
				InitAd ();
				mInitFlg = true;
			}
		}
	}

    //バナー広告を表示
    public void ShowBanner(BANNER_POS _pos, bool _flg)
    {
        // Returns early while offline, before InitAd has run, or when ads are turned off.
        if (IsAvailableAd() == false || gsAvailablAdFlg == false)
            return;

		// Showing picks one network by language, AdMob for non-Japanese and the plugin banner for
		// Japanese; hiding calls both, so a banner shown by either network is hidden.
		if (_flg) {
			if (IsEnglishLanguage() == true) {
				ShowAdmobBanner(_pos, _flg);
			} else {
				ShowImBanner(_pos, _flg);
			}
		} else {
			ShowAdmobBanner(_pos, _flg);
			ShowImBanner(_pos, _flg);
		}
    }

    // スポット広告表示
    public void ShowInterstitial(INTERSTITIAL_TYPE _type)
    {
        // Non-Japanese languages go to Chartboost's default location with no percentage roll;
        // Japanese goes to the plugin spot chosen by _type.
        if (IsAvailableAd() == false || gsAvailablAdFlg == false)
            return;
				
		if (IsEnglishLanguage() == true)
		{
			ShowChartboostInterstitial();
		}
		else
		{
			ShowImSpotIn(_type);
		}
    }
    /// <summary>
    /// レクタングル広告表示
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="_flg"></param>
    public bool ShowRectangle(BANNER_POS _pos, bool _flg = true, bool _decisionFlg = false)
    {
        // Returns false when ads are unavailable, otherwise the stored state for _pos; e.g. a
        // second ShowRectangle(TOP) while TOP is already shown returns true at once without any
        // SDK call.
        if (IsAvailableAd() == false || gsAvailablAdFlg == false)
        {
            return false;
        }

        // 同じ場合処理しない
        switch (_pos)
        {
            case BANNER_POS.TOP:
                if (mRectangleShowFlgTop == _flg)
                {
                    return mRectangleShowFlgTop;
                }
                break;
            case BANNER_POS.BOTTOM:
                if (mRectangleShowFlgBottom == _flg)
                {
                    return mRectangleShowFlgBottom;
                }
                break;
        }


		// Same routing as ShowBanner: one network by language to show, both networks to hide.
		if (_flg) {
			if (IsEnglishLanguage () == true) {
				ShowAdmobRectangle (_pos, _flg);
			} else {
				ShowImRectangle (_pos, _flg);
			}
		} else {
			ShowAdmobRectangle (_pos, _flg);
			ShowImRectangle (_pos, _flg);
		}


        // Flags are updated only after the SDK calls, and the return value reads them back, so TOP
        // and BOTTOM return _flg and MAX returns false.
        switch (_pos)
        {
            case BANNER_POS.TOP:
                mRectangleShowFlgTop = _flg;
                break;
            case BANNER_POS.BOTTOM:
                mRectangleShowFlgBottom = _flg;
                break;
        }

        switch (_pos)
        {
            case BANNER_POS.TOP:
                return mRectangleShowFlgTop;
            case BANNER_POS.BOTTOM:
                return mRectangleShowFlgBottom;
            default:
                return false;
        }
    }

    #region Inmobi

    //呼び出しで直接使う場合
    public void ShowImSpotIn(INTERSTITIAL_TYPE _type)
    {

        // Unlike ShowInterstitial, this does no availability check; it only shows a spot already
        // registered in InitAd.
        switch (_type)
        {
            case INTERSTITIAL_TYPE.SCENE_CHANGE:
                IMobileSdkAdsUnityPlugin.show(mImAdIdList.IN_ID_0);
                break;
            case INTERSTITIAL_TYPE.RESULT:
                IMobileSdkAdsUnityPlugin.show(mImAdIdList.IN_ID_1);
                break;
        }

    }

    //バナー広告を表示
    public void ShowImBanner(BANNER_POS _pos, bool _flg = true)
    {
        // The first call with _flg true creates the plugin view and stores its id; later calls
        // only toggle visibility on that id. A hide before any creation does nothing.
        switch (_pos)
        {
            case BANNER_POS.TOP:
                if (mImAdParam.IsBannerInitTop)
                {
                    IMobileSdkAdsUnityPlugin.setVisibility(mImBannerViewIdTop, _flg);
                }
                else
                {
                    if (_flg)
                    {
                        // Top
                        mImBannerViewIdTop = IMobileSdkAdsUnityPlugin.show(mImAdIdList.BANNER_TOP_ID, IMobileSdkAdsUnityPlugin.AdType.BANNER,
                                                                IMobileSdkAdsUnityPlugin.AdAlignPosition.ALIGN_POS_CENTER,
                                                                IMobileSdkAdsUnityPlugin.AdValignPosition.ALIGN_POS_TOP, true);
                        mImAdParam.IsBannerInitTop = true;
                    }

                }
                break;
            case BANNER_POS.BOTTOM:
                if (mImAdParam.IsBannerInitBottom)
                {
                    IMobileSdkAdsUnityPlugin.setVisibility(mImBannerViewIdBottom, _flg);
                }
                else
                {
                    if (_flg)
                    {
                        // Bottom
                        mImBannerViewIdBottom = IMobileSdkAdsUnityPlugin.show(mImAdIdList.BANNER_BOTTOM_ID, IMobileSdkAdsUnityPlugin.AdType.BANNER,
                                                            IMobileSdkAdsUnityPlugin.AdAlignPosition.ALIGN_POS_CENTER,
                                                            IMobileSdkAdsUnityPlugin.AdValignPosition.ALIGN_POS_BOTTOM, true);
                        mImAdParam.IsBannerInitBottom = true;
                    }
                }
                break;
        }
    }

    public void ShowImRectangle(BANNER_POS _pos, bool _flg)
    {
        switch (_pos)
        {
            case BANNER_POS.TOP:

                // Same create-once pattern as ShowImBanner. The last show argument comes from
                // IsVerticallyLongAspectRatio(3, 4), so it is true on a device taller than a 3:4
                // layout.
                if (mImAdParam.IsRectangleInit1)
                {
                    IMobileSdkAdsUnityPlugin.setVisibility(mImRectangleViewId1, _flg);
                }
                else
                {
                    if (_flg)
                    {
                        // Rectangle
                        mImRectangleViewId1 = IMobileSdkAdsUnityPlugin.show(mImAdIdList.RECTANGLE_ID_0,
                                                                             IMobileSdkAdsUnityPlugin.AdType.RECTANGLE,
                                                                             IMobileSdkAdsUnityPlugin.AdAlignPosition.ALIGN_POS_CENTER,
                                                                             IMobileSdkAdsUnityPlugin.AdValignPosition.ALIGN_POS_TOP,
                                                                             IsVerticallyLongAspectRatio(3f, 4f));
                        mImAdParam.IsRectangleInit1 = true;
                    }
                }
                break;

            case BANNER_POS.BOTTOM:

                if (mImAdParam.IsRectangleInit2)
                {
                    IMobileSdkAdsUnityPlugin.setVisibility(mImRectangleViewId2, _flg);
                }
                else
                {
                    if (_flg)
                    {
                        // Rectangle
                        mImRectangleViewId2 = IMobileSdkAdsUnityPlugin.show(mImAdIdList.RECTANGLE_ID_1,
                                                                            IMobileSdkAdsUnityPlugin.AdType.RECTANGLE,
                                                                            IMobileSdkAdsUnityPlugin.AdAlignPosition.ALIGN_POS_CENTER,
                                                                            IMobileSdkAdsUnityPlugin.AdValignPosition.ALIGN_POS_BOTTOM,
                                                                             IsVerticallyLongAspectRatio(3f, 4f));
                        mImAdParam.IsRectangleInit2 = true;
                    }
                }

                break;
        }
    }

    //テキスト広告
    public void ShowImTextPopUp()
    {
        IMobileSdkAdsUnityPlugin.show(mImAdIdList.TEXTPOPUP_ID);
    }

    /// <summary>
    /// With a native ad loaded, this only reveals mAdObj. Otherwise it fills mAdObj with the next
    /// house ad when _flg is true, and reveals mAdObj even when _flg is false, with whatever
    /// content it already had.
    /// </summary>
    public void ShowNativeAd(bool _flg = true)
    {
        // 広告読み込み済み
        if (mImNativeAdParam.mIsAdInit)
        {
            mImNativeAdParam.mAdObj.Show();
        }
        else
        {
            if (_flg)
            {

                if (mImNativeAdParam.mAdObj.label_text_title != null)
                {
                    // The column is 0 for non-Japanese and 1 for Japanese; the row is the current
                    // house-ad number.
                    mImNativeAdParam.mAdObj.label_text_title.text = mNativeHouseAdTitle[mNativeHouseAdNo, IsEnglishLanguage() ? 0 : 1];
                }
                if (mImNativeAdParam.mAdObj.label_text_description != null)
                {
                    mImNativeAdParam.mAdObj.label_text_description.text = mNativeHouseAdDesc[mNativeHouseAdNo, IsEnglishLanguage() ? 0 : 1];
                }

                if (IsEnglishLanguage() == true)
                {
                    if (mImNativeAdParam.mAdObj.tex_ad != null)
                    {
                        mImNativeAdParam.mAdObj.tex_ad.mainTexture = mNativeHouseAdEn[mNativeHouseAdNo];
                    }
                    // クリックイベント
                    mImNativeAdParam.mAdObj.SetHouseAdClickListener(mNativeHouseAdNo);

                    // Advances to the next house ad, wrapping by the length of the texture array
                    // in use; with two textures the order is 0, 1, 0, 1. One index serves both
                    // languages, so a language change continues from the same position.
                    mNativeHouseAdNo = (mNativeHouseAdNo + 1) % mNativeHouseAdEn.Length;
                }
                else
                {
                    if (mImNativeAdParam.mAdObj.tex_ad != null)
                    {
                        mImNativeAdParam.mAdObj.tex_ad.mainTexture = mNativeHouseAd[mNativeHouseAdNo];
                    }
                    // クリックイベント
                    mImNativeAdParam.mAdObj.SetHouseAdClickListener(mNativeHouseAdNo);

                    mNativeHouseAdNo = (mNativeHouseAdNo + 1) % mNativeHouseAd.Length;
                }
            }

            mImNativeAdParam.mAdObj.Show();
        }
    }

    /// <summary>
    /// mIsRequest blocks a second request until the native callback or the failure handler clears
    /// it.
    /// </summary>
    public void RefreshNativeAd()
    {
        if (mImNativeAdParam.mIsRequest == false)
        {
            IMobileSdkAdsUnityPlugin.getNativeAdData(mImAdIdList.NATIVE_ID, mImNativeAdParam.mImAdCallBack);
            mImNativeAdParam.mIsRequest = true;
        }
    }

    /// <summary>
    /// Reports whether mAdObj's own GameObject is active, not whether an ad has loaded.
    /// </summary>
    public bool IsShowNativeAd()
    {
        return mImNativeAdParam.mAdObj.gameObject.activeSelf;
    }
    // ロード完了(プリレンダースポットがロード完了した場合に通知されます)
    void imobileSdkAdsSpotDidReady(string value)
    {
        Debug.Log("imobileSdkAdsSpotDidReady:" + value);
    }

    // ロード失敗(プリレンダースポットのロードが失敗した場合に通知されます)
    void imobileSdkAdsSpotDidFail(string value)
    {
        // The spot id is matched by substring with IndexOf. Before any native ad has loaded, a
        // NATIVE_ID failure re-requests at once and leaves mIsRequest true; after one has loaded,
        // it clears mIsRequest so a later RefreshNativeAd can request again.
        Debug.Log("imobileSdkAdsSpotDidFail:" + value);

        // ネイティブ広告の取得に失敗した場合
        if (!mImNativeAdParam.mIsAdInit && value.IndexOf(mImAdIdList.NATIVE_ID) >= 0)
        {
            Debug.Log("Retry Request : mImAdIdList.NATIVE_ID");
            IMobileSdkAdsUnityPlugin.getNativeAdData(mImAdIdList.NATIVE_ID, mImNativeAdParam.mImAdCallBack);
        }
        else if (value.IndexOf(mImAdIdList.NATIVE_ID) >= 0)
        {
            mImNativeAdParam.mIsRequest = false;
        }
    }

    // 表示(プリレンダースポットが表示された場合に通知されます)
    void imobileSdkAdsSpotDidShow(string value)
    {
        Debug.Log("imobileSdkAdsSpotDidShow:" + value);
    }

    // 押下（プリレンダースポットが押下された場合に通知されます）
    void imobileSdkAdsSpotDidClick(string value)
    {
        Debug.Log("imobileSdkAdsSpotDidClick:" + value);
    }

    // 終了(プリレンダースポットが終了した場合に通知されます)
    void imobileSdkAdsSpotDidClose(string value)
    {
        Debug.Log("imobileSdkAdsSpotDidClose:" + value);
    }

    #endregion Inmobi

    #region Admob

    // AdMobのインターシスタルの広告を出す
    public void ShowAdmobInterstitial(int _no)
    {
        // _no 0 uses the title percentage and 1 the result percentage. E.g. with 30,
        // Random.Range(0, 100) yields 0–99, values 30–99 return early, so about 30 in 100 calls
        // show. Any other _no skips the roll and always shows.
        switch (_no)
        {
            case 0:
                if (UnityEngine.Random.Range(0, 100) >= this.ADMOB_AD_INTERSTITIAL_TITLE_PERCENT)
                {
                    return;
                }

                break;

            case 1:
                if (UnityEngine.Random.Range(0, 100) >= this.ADMOB_AD_INTERSTITIAL_RESULT_PERCENT)
                {
                    return;
                }
                break;
        }

        // The unit id is set only on the first call; every call that passes the roll starts an
        // interstitial request and asks to show it.
        if (mAdMobInterstitialInit == false)
        {
            SingletonStan<AndroidAdMobController>.instance.SetInterstisialsUnitID(this.ADMOB_AD_INTERSTITIAL_ID);
            SingletonStan<AndroidAdMobController>.instance.StartInterstitialAd();
            SingletonStan<AndroidAdMobController>.instance.ShowInterstitialAd();
            mAdMobInterstitialInit = true;
        }
        else
        {
            SingletonStan<AndroidAdMobController>.instance.StartInterstitialAd();
            SingletonStan<AndroidAdMobController>.instance.ShowInterstitialAd();
        }

    }

    /// <summary>
    /// Hiding also clears ShowOnLoad so a banner that finishes loading later does not appear by
    /// itself. No null check here, so AdmobCreateBanner must have run for _pos first.
    /// </summary>
    public void ShowAdmobBanner(BANNER_POS _pos, bool _flg = true)
    {

        switch (_pos)
        {
            case BANNER_POS.TOP:

                if (_flg)
                {
                    mAdMobBannerTop.Show();
                }
                else
                {
                    mAdMobBannerTop.Hide();
                    mAdMobBannerTop.ShowOnLoad = false;
                }

                break;

            case BANNER_POS.BOTTOM:


                if (_flg)
                {
                    mAdMobBannerBottom.Show();
                }
                else
                {
                    mAdMobBannerBottom.Hide();
                    mAdMobBannerBottom.ShowOnLoad = false;
                }

                break;
        }

    }

    /// <summary>
    /// Same show and hide pattern as ShowAdmobBanner, for the two MEDIUM_RECTANGLE units.
    /// </summary>
    public void ShowAdmobRectangle(BANNER_POS _pos, bool _flg = true)
    {
        switch (_pos)
        {
            case BANNER_POS.TOP:
                if (_flg)
                {
                    mAdMobRectangleTop.Show();
                }
                else
                {
                    mAdMobRectangleTop.Hide();
                    mAdMobRectangleTop.ShowOnLoad = false;
                }
                break;

            case BANNER_POS.BOTTOM:

                if (_flg)
                {
                    mAdMobRectangleBottom.Show();
                }
                else
                {
                    mAdMobRectangleBottom.Hide();
                    mAdMobRectangleBottom.ShowOnLoad = false;
                }

                break;
        }
    }

    /// <summary>
    /// Skips a position whose banner AdmobBannerDestrouy has already nulled.
    /// </summary>
    public void AdmobBannerRefresh(BANNER_POS _pos)
    {
        switch (_pos)
        {
            case BANNER_POS.TOP:
                if (mAdMobBannerTop != null)
                {
                    mAdMobBannerTop.Refresh();
                }
                break;

            case BANNER_POS.BOTTOM:
                if (mAdMobBannerBottom != null)
                {
                    mAdMobBannerBottom.Refresh();
                }
                break;
        }
    }

    /// <summary>
    /// Destroys the banner by its id and nulls the field; a create method must run again for that
    /// position before ShowAdmobBanner is used on it.
    /// </summary>
    public void AdmobBannerDestrouy(BANNER_POS _pos)
    {

        switch (_pos)
        {
            case BANNER_POS.TOP:
                SingletonStan<AndroidAdMobController>.instance.DestroyBanner(mAdMobBannerTop.id);
                mAdMobBannerTop = null;
                break;

            case BANNER_POS.BOTTOM:
                SingletonStan<AndroidAdMobController>.instance.DestroyBanner(mAdMobBannerBottom.id);
                mAdMobBannerBottom = null;
                break;
        }

    }

    /// <summary>
    /// Places the banner at explicit coordinates instead of an anchor; the default values go to
    /// CreateAdBanner unchanged.
    /// </summary>
    public void AdmobCreateBannerCustomPos(BANNER_POS _pos, int _xPos = 320, int _yPos = 568)
    {
        switch (_pos)
        {
            case BANNER_POS.TOP:
                mAdMobBannerTop = SingletonStan<AndroidAdMobController>.instance.CreateAdBanner(_xPos, _yPos, GADBannerSize.BANNER);
                break;
            case BANNER_POS.BOTTOM:
                mAdMobBannerBottom = SingletonStan<AndroidAdMobController>.instance.CreateAdBanner(_xPos, _yPos, GADBannerSize.BANNER);
                break;
        }
    }

    /// <summary>
    /// Anchor-based variant used by InitAd, with UpperCenter for TOP and LowerCenter for BOTTOM.
    /// </summary>
    public void AdmobCreateBanner(BANNER_POS _pos, TextAnchor _setPos)
    {
        switch (_pos)
        {
            case BANNER_POS.TOP:
                mAdMobBannerTop = SingletonStan<AndroidAdMobController>.instance.CreateAdBanner(_setPos, GADBannerSize.BANNER);
                break;

            case BANNER_POS.BOTTOM:
                mAdMobBannerBottom = SingletonStan<AndroidAdMobController>.instance.CreateAdBanner(_setPos, GADBannerSize.BANNER);
                break;
        }
    }

    /// <summary>
    /// Upper anchors fill mAdMobRectangleTop and lower anchors fill mAdMobRectangleBottom; the
    /// three middle anchors match no case and create nothing.
    /// </summary>
    public void AdmobCreateRectangle(TextAnchor _setPos)
    {

        switch (_setPos)
        {
            case TextAnchor.UpperLeft:
            case TextAnchor.UpperCenter:
            case TextAnchor.UpperRight:
                mAdMobRectangleTop = SingletonStan<AndroidAdMobController>.instance.CreateAdBanner(_setPos, GADBannerSize.MEDIUM_RECTANGLE);
                break;
            case TextAnchor.LowerLeft:
            case TextAnchor.LowerCenter:
            case TextAnchor.LowerRight:
                mAdMobRectangleBottom = SingletonStan<AndroidAdMobController>.instance.CreateAdBanner(_setPos, GADBannerSize.MEDIUM_RECTANGLE);
                break;
        }
    }

    public void AdmobCreateRectangle(GoogleMobileAdBanner _adBanner, TextAnchor _setPos)
    {
        _adBanner = SingletonStan<AndroidAdMobController>.instance.CreateAdBanner(_setPos, GADBannerSize.MEDIUM_RECTANGLE);
    }

    public void AdmobCreateRectangleCustomPos(GoogleMobileAdBanner _adBanner, BANNER_POS _pos, int _xPos = 320, int _yPos = 568)
    {
        _adBanner = SingletonStan<AndroidAdMobController>.instance.CreateAdBanner(_xPos, _yPos, GADBannerSize.MEDIUM_RECTANGLE);
    }

    /// <summary>
    /// Coordinate-based rectangle that always goes into the top rectangle slot.
    /// </summary>
    public void AdmobCreateRectangle(int _x, int _y)
    {
        mAdMobRectangleTop = SingletonStan<AndroidAdMobController>.instance.CreateAdBanner(_x, _y, GADBannerSize.MEDIUM_RECTANGLE);
    }

    #endregion Admob

    #region UnityAds

    /// <summary>
    /// Both conditions must hold; PlayVideoAd repeats the same test before choosing PlayUnityAds.
    /// </summary>
    public bool IsPlayUnityAds()
    {
        return Advertisement.isReady() && Advertisement.isInitialized;
    }

    /// <summary>
    /// options.pause requests a pause while the ad plays. Finished maps to CompleteVideoAd(true),
    /// and Skipped or Failed to false. When the ad is not ready, failure is reported at once so the
    /// caller's failure callback still runs.
    /// </summary>
    public void PlayUnityAds()
    {
        if (Advertisement.isReady() && Advertisement.isInitialized)
        {
            ShowOptions options = new ShowOptions();
            options.pause = true;
            options.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    Debug.Log("UnityAds 再生終了");
                    //ここで再生終了後の処理実行
                    CompleteVideoAd(true);

                }
                if (result == ShowResult.Skipped)
                {
                    Debug.Log("UnityAds 動画スキップ");
                    CompleteVideoAd(false);
                }
                if (result == ShowResult.Failed)
                {
                    Debug.Log("UnityAds 再生失敗");
                    CompleteVideoAd(false);
                    //ここで再生失敗時の処理実行
                }

            };

            Advertisement.Show(options: options);

        }
        else
        {
            CompleteVideoAd(false);
        }
    }

    #endregion UnityAds

    #region Chartboost

    public void ShowChartboostInterstitial()
    {
        ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
    }

    #endregion //Chartboost

    #region Beads
    /// <summary>
    /// Gated like the other entry points; each call builds a new UnityBeadSDK and shows the 480AD.
    /// </summary>
    public void ShowEnd()
    {
        if (IsAvailableAd() == false || gsAvailablAdFlg == false)
            return;

        UnityBeadSDK beadInstance = new UnityBeadSDK();
        beadInstance.show480AD();
    }
    #endregion

    #region utility

    /// <summary>
    /// Needs both a completed InitAd and a reachable network right now, so the gated entry points
    /// stop during a connection loss even after initialisation.
    /// </summary>
    private bool IsAvailableAd()
    {
		return mInitFlg && this.IsNetwork ();
    }

	/// <summary>
	/// NotReachable is the only state treated as offline; carrier data and local network both count
	/// as online.
	/// </summary>
	private bool IsNetwork(){
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// 広告表示フラグ
    /// </summary>
    public void AvailableAd()
    {
        // Only sets the persisted flag and shows nothing, so ShowBanner has to be called again to
        // bring banners back.
        AdManager.gsAvailablAdFlg = true;
    }

    /// <summary>
    /// 広告非表示
    /// </summary>
    public void NotAvailableAd()
    {
        // Hides before clearing the flag, because ShowBanner and ShowRectangle return early once
        // gsAvailablAdFlg is false; while offline these hide calls also return early, and only the
        // flag changes.
        ShowBanner(AdManager.BANNER_POS.TOP, false);
        ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

        ShowRectangle(AdManager.BANNER_POS.TOP, false);
        ShowRectangle(AdManager.BANNER_POS.BOTTOM, false);

        gsAvailablAdFlg = false;
    }

    /// <summary>
    /// Gated like ShowBanner, then shows the plugin's text pop-up spot.
    /// </summary>
    public void ShowTextAd()
    {
        if (IsAvailableAd() == false || gsAvailablAdFlg == false)
            return;

        ShowImTextPopUp();
    }

    #endregion //utility


    #region VideoAd

    /// <summary>
    /// 動画広告後、キャラを解放できるかのフラグ
    /// </summary>
    /// <returns></returns>
    public bool IsVideoAdsEffectively()
    {
        // Returns true when no reward period is recorded. With MOVIE_AD_FLG at 1 it returns false
        // until MOVIE_TIME_SPAN seconds have passed; e.g. checked 120 s after a successful video
        // it returns false, and at 180 s or later it clears the flag, saves, and returns true.
        if (PlayerPrefs.GetInt(MOVIE_AD_FLG) == 1)
        {
            DateTime saveTime = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(MOVIE_AD_SAVE_TIME)));
            if ((System.DateTime.Now - saveTime).TotalSeconds >= MOVIE_TIME_SPAN)
            {
                PlayerPrefs.SetInt(MOVIE_AD_FLG, 0);
                PlayerPrefs.Save();
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    public bool IsCanPlayVideoAd()
    {
        // True only when initialised, online, and at least one of the three rewarded sources is
        // ready.
        return IsAvailableAd() && ( IsPlayUnityAds() || IsPlayAdColony() || IsTapjoyDirectPlayReady());
    }

    /// <summary>
    /// Every video path ends here: the Unity Ads callback, the Tapjoy dismissal, the AdColony
    /// result, and the not-ready fallbacks. On success it stores the flag and a binary timestamp
    /// and saves before calling the success callback. Each callback is cleared after it runs, and
    /// only the branch taken is cleared, so a failure leaves a pending success callback until the
    /// next PlayVideoAd replaces it.
    /// </summary>
    public void CompleteVideoAd(bool _success)
    {
        Debug.Log("動画視聴完了");

        if (_success)
        {

            PlayerPrefs.SetInt(this.MOVIE_AD_FLG, 1);
            DateTime date = DateTime.Now;
            PlayerPrefs.SetString(this.MOVIE_AD_SAVE_TIME, date.ToBinary().ToString());
            PlayerPrefs.Save();

            if (mSuccessVideoAdCallMethod != null)
            {
                mSuccessVideoAdCallMethod();
                mSuccessVideoAdCallMethod = null;
            }
        }
        else
        {
            if (mFailedVideoAdCallMethod != null)
            {
                mFailedVideoAdCallMethod();
                mFailedVideoAdCallMethod = null;
            }
        }
    }

    /// <summary>
    /// Coroutine that waits one second and then reports success through CompleteVideoAd without
    /// playing anything.
    /// </summary>
    private IEnumerator _PlayVideoAd()
    {
        yield return new WaitForSeconds(1f);
        CompleteVideoAd(true);
    }

    /// <summary>
    /// Stores both callbacks before choosing a source, because the result arrives later through
    /// CompleteVideoAd; this overwrites callbacks still pending from an earlier call. Priority is
    /// AdColony, then Tapjoy, then Unity Ads, and with none ready it reports failure at once.
    /// </summary>
    public void PlayVideoAd(CompleteVideoAdCallMethod _successCallBack = null, CompleteVideoAdCallMethod _failedCallBack = null)
    {
        mSuccessVideoAdCallMethod = _successCallBack;
        mFailedVideoAdCallMethod = _failedCallBack;

        if (IsPlayAdColony())
        {
            PlayAdColony();
        }
        else if (IsTapjoyDirectPlayReady())
        {
            ShowTapjoyDirectPlay();
        }
        else if (Advertisement.isReady() && Advertisement.isInitialized)
        {
            PlayUnityAds();
        }
        else
        {
            CompleteVideoAd(false);
            Debug.Log("視聴できる動画広告がありません");
        }
    }

    /// <summary>
    /// Same as PlayVideoAd, but tries Tapjoy before AdColony.
    /// </summary>
    public void PlayVideoAd_OtherTake(CompleteVideoAdCallMethod _successCallBack = null, CompleteVideoAdCallMethod _failedCallBack = null)
    {
        mSuccessVideoAdCallMethod = _successCallBack;
        mFailedVideoAdCallMethod = _failedCallBack;

        if (IsTapjoyDirectPlayReady())
        {
            ShowTapjoyDirectPlay();
        }
        else if (IsPlayAdColony())
        {
            PlayAdColony();
        }
        else if (Advertisement.isReady() && Advertisement.isInitialized)
        {
            PlayUnityAds();
        }
        else
        {
            CompleteVideoAd(false);
            Debug.Log("視聴できる動画広告がありません");
        }
    }

    #endregion //VideoAd
	public void FelloActive(bool _flg){
	}

    /// <summary>
    /// Converts a pixel size to density-independent units through Android's DisplayMetrics,
    /// rounding to the nearest value by adding 0.5 before truncating; e.g. 1080 px at density 3.0
    /// gives 360.5, then 360.
    /// </summary>
    static private int getDensitySize(int size)
    {
        AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
        AndroidJavaClass _player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject _activity = _player.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject _windowManager = _activity.Call<AndroidJavaObject>("getWindowManager");
        AndroidJavaObject _display = _windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
        _display.Call("getMetrics", metrics);

        float density = metrics.Get<float>("density");
        return (int)(size / density + 0.5f);

    }

    #region Tapjoy

    /// <summary>
    /// Needs both a connection and loaded content; ShowTapjoyDirectPlay relies on this check, since
    /// mTapjoyDirectPlay exists only after a connect success.
    /// </summary>
    public bool IsTapjoyDirectPlayReady()
    {
        return mTapjoyConnected && mTapjoyDirectPlayReady;
    }

    //再生する動画の実物。準備が出来ているか確認するIsTapjoyReadyを確認してから使用する
    public void ShowTapjoyDirectPlay()
    {
        mTapjoyDirectPlay.ShowContent();
    }

    // コインの枚数計算を行う時に使う物！
    public void GetTapjoyPoint()
    {
        // Sends one balance request, then blocks more until a currency handler sets
        // mTapjoyGetPointReady again.
        if (IsTapjoyDirectPlayReady() && mTapjoyGetPointReady)
        {
            Tapjoy.GetCurrencyBalance();
            mTapjoyGetPointReady = false;
        }

    }

    // GetTapjoyPointで取得できたコインの枚数を取得したい時に使用。
    public void GetRewardPoint(TapjoyCallMethod _method)
    {
        // Does nothing before a connect success.
        if (!mTapjoyConnected)
        {
            return;
        }

        // This waits on mTaojoyRewardPointRequestWait, which the balance and spend responses
        // reset, so mTapjoyCallMethod is replaced only while no request is pending.
        if (!mTaojoyRewardPointRequestWait)
        {
            mTapjoyCallMethod = _method;
            Tapjoy.GetCurrencyBalance();
            mTaojoyRewardPointRequestWait = true;
        }
    }

    /// <summary>
    /// Creates the placement only on the first success, so later connects reuse it, then requests
    /// content; HandlePlacementRequestSuccess marks it ready.
    /// </summary>
    public void HandleConnectSuccess()
    {
        Debug.Log("C#: Handle Connect Success");
        mTapjoyConnected = true;
        mTapjoyGetPointReady = true;

        if (mTapjoyDirectPlay == null)
        {
            mTapjoyDirectPlay = TJPlacement.CreatePlacement(TAPJOY_PLACEMENT_NAME);
        }

        if (mTapjoyDirectPlay != null)
        {
            mTapjoyDirectPlay.RequestContent();
        }
    }

    /// <summary>
    /// Calls Tapjoy.Connect again right away, so failures keep retrying with no delay or count
    /// limit.
    /// </summary>
    public void HandleConnectFailure()
    {
        Debug.Log("C#: Handle Connect Failure");
        Tapjoy.Connect();
    }

    /*
    作成した広告ユニットの数だけ、それぞれに対して次のようなリスナーが登録されています。
    HandlePlacementRequestSuccess/HandlePlacementRequestFailure: 広告リクエストの成功/失敗時のリスナー
    HandlePlacementContentReady: 広告コンテンツの取得成功時に呼び出されます。
    HandlePlacementContentShow/HandlePlacementContentDismiss:広告コンテンツの表示/非表示時に呼び出されます。
    HandleOnPurchaseRequest: ユーザーがアプリ内アイテムを購入した際に呼び出されます。
    HandleOnRewardRequest: ユーザーがリワードアクションを完了した際に呼び出されます。
     */
    public void HandlePlacementRequestSuccess(TapjoyUnity.TJPlacement placement)
    {
        // Readiness is set only for TAPJOY_PLACEMENT_NAME with content available; a success
        // without content leaves the earlier ready state unchanged.
        if (placement.IsContentAvailable())
        {
            if (placement.GetName() == TAPJOY_PLACEMENT_NAME)
            {
                mTapjoyDirectPlayReady = true;
            }
        }
        else
        {
            Debug.Log("C#: No content available for " + placement.GetName());
        }
    }

    public void HandlePlacementRequestFailure(TapjoyUnity.TJPlacement placement, string error)
    {
        // Requests again at once and clears readiness until a later success.
        if (placement.GetName() == TAPJOY_PLACEMENT_NAME)
        {
            mTapjoyDirectPlay.RequestContent();
            mTapjoyDirectPlayReady = false;
        }
    }

    public void HandlePlacementContentReady(TapjoyUnity.TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentReady");

        if (placement.IsContentAvailable())
        {
        }
        else
        {
            Debug.Log("C#: no content");
        }
    }

    public void HandlePlacementContentShow(TapjoyUnity.TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentShow");
    }

    public void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentDismiss");

        // Readiness is cleared first, so IsCanPlayVideoAd ignores Tapjoy until new content loads.
        // mTapjoyVideoComplete is true only if HandleVideoComplete ran, so closing early counts as
        // failure; the flag is reset before the next request.
        mTapjoyDirectPlayReady = false;
        mTapjoyViewIsShowing = false;

        CompleteVideoAd(mTapjoyVideoComplete);
        mTapjoyVideoComplete = false;
        mTapjoyDirectPlay.RequestContent();
    }

    private void HandleOnPurchaseRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string productId)
    {
        Debug.Log("C#: HandleOnPurchaseRequest");
        // This call lets the transaction proceed.
        request.Completed();
    }

    private void HandleOnRewardRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string itemId, int quantity)
    {
        Debug.Log("C#: HandleOnRewardRequest");
        // This call lets the transaction proceed.
        request.Completed();
    }

    public void HandleAwardCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance);
    }

    public void HandleAwardCurrencyResponseFailure(string error)
    {
        Debug.Log("C#: HandleAwardCurrencyResponseFailure: " + error);
    }

    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);

        // Balance responses arriving before a connect success are ignored.
        if (!mTapjoyConnected)
        {
            return;
        }

        // A positive balance changes no flags, so mTapjoyGetPointReady and
        // mTaojoyRewardPointRequestWait stay as they were; only zero or less, or the failure and
        // spend handlers, reset them.
        if (balance > 0)
        {
        }
        else
        {
            mTapjoyGetPointReady = true;
            mTaojoyRewardPointRequestWait = false;
        }
    }

    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
        mTapjoyGetPointReady = true;
        mTaojoyRewardPointRequestWait = false;
    }

    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);

        mTapjoyGetPointReady = true;
        mTaojoyRewardPointRequestWait = false;
    }

    public void HandleSpendCurrencyResponseFailure(string error)
    {
        Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);
        mTapjoyGetPointReady = true;
        mTaojoyRewardPointRequestWait = false;
    }

    public void HandleEarnedCurrency(string currencyName, int amount)
    {
        Debug.Log("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
    }

    public void HandleVideoStart()
    {
        Debug.Log("C#: HandleVideoStarted");
    }

    public void HandleVideoError(string status)
    {
        Debug.Log("C#: HandleVideoError, status: " + status);
    }

    /// <summary>
    /// Has to arrive before HandlePlacementContentDismiss for the play to count as a success.
    /// </summary>
    public void HandleVideoComplete()
    {
        Debug.Log("C#: HandleVideoComplete");
        mTapjoyVideoComplete = true;
    }

    #endregion //Tapjoy

    #region AdColony

    /// <summary>
    /// Marks AdColony ready only when the Android zone is reported available. Any other notice,
    /// including the same zone going unavailable or a change in another zone, reconfigures AdColony
    /// and reassigns both delegates before readiness is cleared.
    /// </summary>
    public void OnAdAvailabilityChange(bool available, string zoneIdChanged)
    {
        bool sameZone = false;
        // 初期化処理
        if (available && ADCOLONY_ZONE_ID_ANDROID == zoneIdChanged)
        {
            sameZone = true;
        }

        if (sameZone)
        {
            mAdColonyReadyFlg = true;
            Debug.Log("OnAdAvailabilityChange : true;");
        }
        else
        {
            AdColony.Configure(APP_VERSION, ADCOLONY_APP_ID_ANDROID, new string[] { ADCOLONY_ZONE_ID_ANDROID });
            AdColony.OnAdAvailabilityChange = OnAdAvailabilityChange;
            AdColony.OnV4VCResult = UpdateCurrencyText;

            mAdColonyReadyFlg = false;
            Debug.Log("OnAdAvailabilityChange : false;");


        }
    }

    /// <summary>
    /// Assigned to AdColony.OnV4VCResult; it logs and forwards success to CompleteVideoAd, which is
    /// how an AdColony video reaches the stored callbacks.
    /// </summary>
    public void UpdateCurrencyText(bool success, string currencyName, int currencyAwarded)
    {
        Debug.Log("OnV4VCResult WAS JUST TRIGGERED.");
        Debug.Log("Was Successful: " + success);
        Debug.Log("--------------------------------");
        CompleteVideoAd(success);
    }

    /// <summary>
    /// Needs the SDK's availability for the zone and mAdColonyReadyFlg together.
    /// </summary>
    public bool IsPlayAdColony()
    {
        return AdColony.IsVideoAvailable(ADCOLONY_ZONE_ID_ANDROID) && mAdColonyReadyFlg;
    }

    //Colonyの広告を再生
    public bool PlayAdColony()
    {
        // Returns true when the show call was made; the reward result comes later through
        // UpdateCurrencyText.
        if (AdColony.IsVideoAvailable(ADCOLONY_ZONE_ID_ANDROID) && mAdColonyReadyFlg)
        {
            Debug.Log(this.gameObject.name + " triggered playing a video ad.");
            AdColony.ShowV4VC(false, ADCOLONY_ZONE_ID_ANDROID);
            return true;
        }
        return false;
    }

    #endregion //AdColony


    public void ShowShare(string _title, string _text)
    {
        Debug.Log("Show");
        // Sends the title and text to AndroidSocialGate.StartShareIntent, with an empty string as
        // the third argument.
        AndroidSocialGate.StartShareIntent(_title, _text, string.Empty);
    }

    public void ShowShareLine(string _text)
    {
        // Escapes the text as UTF-8 before appending it to the share URL's query.
        Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(_text, System.Text.Encoding.UTF8));
    }

    public void ShowShareTwitter(string _text)
    {
        // The fixed hashtag is appended before escaping, so it is encoded together with the
        // message.
        Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(_text + " #消しゴム落とし"));
    }

    /// <summary>
    /// Every system language except Japanese counts as English, including Unknown; this result
    /// routes banners, rectangles, interstitials and house ads.
    /// </summary>
    public bool IsEnglishLanguage()
    {
        //英語圏
        string tmpLanguage = Application.systemLanguage.ToString();

        if (tmpLanguage != "Japanese")
        {
            return true;
        }
        //日本語
        return false;
    }


    /// <summary>
    /// Compares the device aspect in density units with width/height and returns true when the
    /// device value is at most 0.9 of it. With 3:4, gameAspect is 0.75; a 360×640 device gives
    /// 0.5625 and a ratio of 0.75, so true; a 360×480 device gives 0.75 and a ratio of 1.0, so
    /// false.
    /// </summary>
    private bool IsVerticallyLongAspectRatio(float width, float height)
    {
        float deviceWidth = 0;
        float deviceHeight = 0;
        deviceWidth = getDensitySize(Screen.width);
        deviceHeight = getDensitySize(Screen.height);

        float gameAspect = width / height;
        float deviceAspect = deviceWidth * 1.0f / deviceHeight;



        float aspectHeghit = deviceAspect / gameAspect;

        if (aspectHeghit <= 0.9f)
        {
            return true;
        }

        //通常表示
        return false;
    }

    /// <summary>
    /// The Init flags turn true the first time ShowImBanner or ShowImRectangle creates the matching
    /// view and are never cleared here, so later calls only toggle visibility.
    /// </summary>
    public struct AD_PARAM
    {
        public bool IsBannerInitTop;
        public bool IsBannerInitBottom;
        public bool IsRectangleInit1;
        public bool IsRectangleInit2;
        public bool IsBannerShowTop;
        public bool IsBannerBottom;
        public bool IsRectangleShow1;
        public bool IsRectangleShow2;
    }
}
