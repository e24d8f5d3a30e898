/*
 * Preloads four web pages, one per Type value, whose order also indexes webViewList, urlList and
 * loadFlgList. On the first DoInit each view gets insets scaled to the screen and starts loading,
 * and load callbacks record success per index. OnClickOpen then polls once a second until the
 * chosen page has loaded or the polling limit is reached. Closing hides the view and scrolls its
 * page back to the top.
 */
using UnityEngine;

public class DialogWebView : DialogBase
{
	public enum Type
	{
		Info,
		Help,
		Agreement,
		Gacha,
	}
	public UniWebView webViewTest;

	[SerializeField]
	private UniWebView[] webViewList;

	private bool[] loadFlgList;

	private Type openType;

	private string[] urlList = new string[] {
		"https://mb.api.cloud.nifty.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/index_info.html",
		"https://mb.api.cloud.nifty.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/index_help.html",
		"https://mb.api.cloud.nifty.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/index_agreement.html",
		"https://mb.api.cloud.nifty.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/index_gacha.html",

	};


	private bool initFlg;

	public override void DoInit()
	{
		if (!initFlg) {
			initFlg = true;

			loadFlgList = new bool[webViewList.Length];
			for (int i = 0; i < loadFlgList.Length; i++) {
				loadFlgList[i] = false;
			}

			Load();
		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	private void Load()
	{
		// Margins are given in pixels for a 1080x1920 reference and scaled by height only; at a
		// screen height of 960, top becomes 68.4, which is cast to 68.
		float top = 136.8f;
		float bottom = 397.5f;
		float left = 99.6f;
		float right = 99.6f;

		Vector2 manualSize = new Vector2(1080, 1920);
		Vector2 currentSize = new Vector2(Screen.width, Screen.height);

		Vector2 rate = new Vector2();
		rate.y = currentSize.y / manualSize.y;

		top *= rate.y;
		bottom *= rate.y;
		left *= rate.y;
		right *= rate.y;

		// Positive when the screen is wider than the UI root's design aspect. The extra width
		// works out to Screen.width minus manualWidth times the height ratio, split evenly between
		// left and right. For example, with a 1080x1920 root on a 1440x1920 screen, 360 px is
		// added, 180 on each side.
		float diffWidth = ScreenManager.UI_Root.manualHeight * ScreenManager.Aspect - ScreenManager.UI_Root.manualWidth;
		
		if (diffWidth > 0) {
			float diffRate_Height = (float)Screen.height / (float)ScreenManager.UI_Root.manualHeight;

			float diffRate_Width = Screen.width / (ScreenManager.UI_Root.manualWidth * diffRate_Height);

			float extraWidth = (ScreenManager.UI_Root.manualWidth * diffRate_Width) - ScreenManager.UI_Root.manualWidth;
			extraWidth *= diffRate_Height;
			left += (extraWidth / 2);
			right += (extraWidth / 2);

		}

		webViewList[(int)Type.Info].OnLoadComplete += OnLoadComplete_Info;
		webViewList[(int)Type.Help].OnLoadComplete += OnLoadComplete_Help;
		webViewList[(int)Type.Agreement].OnLoadComplete += OnLoadComplete_Agreement;
		webViewList[(int)Type.Gacha].OnLoadComplete += OnLoadComplete_Gacha;


		for (int i = 0; i < webViewList.Length; i++) {
			webViewList[i].insets = new UniWebViewEdgeInsets((int)top, (int)left, (int)bottom, (int)right);

			webViewList[i].Load();
		}
		// Moves the grandparent of the first view's transform to the scene root.
		webViewList[0].transform.parent.parent = null;
	}

	private void OnLoadComplete_Info(UniWebView webView, bool success, string errorMessage)
	{
		loadFlgList[0] = success;
	}
	private void OnLoadComplete_Help(UniWebView webView, bool success, string errorMessage)
	{
		loadFlgList[1] = success;
	}
	private void OnLoadComplete_Agreement(UniWebView webView, bool success, string errorMessage)
	{
		loadFlgList[2] = success;
	}
	private void OnLoadComplete_Gacha(UniWebView webView, bool success, string errorMessage)
	{
		loadFlgList[3] = success;
	}

	private int openCheckCount;

	public void OnClickOpen(Type _type)
	{
		openType = _type;
		openCheckCount = 0;
		// Calls Open at once and then every second. Checks run while openCheckCount is 0 to 3, and
		// the fifth call, about 4 s in, closes the dialog instead.
		InvokeRepeating("Open", 0, 1);
	}

	private void Open()
	{
		if (openCheckCount > 3) {
			Debug.Log("時間内に読み込めなかった");
			OnClickClose();
			CancelInvoke("Open");
			return;
		}
		if (loadFlgList[(int)openType]) {
			// A page whose load failed keeps its flag false, so polling runs until the timeout
			// closes the dialog.
			webViewList[(int)openType].Show();

			CancelInvoke("Open");
		}
		openCheckCount++;
	}





	public void OnClickClose()
	{
		webViewList[(int)openType].Hide();
		// Injects and runs a scroll-to-top script so the page starts at the top when it is shown
		// again.
		webViewList[(int)openType].AddJavaScript("function GoToTop() {  window.scrollTo(0, 0);}");
		webViewList[(int)openType].EvaluatingJavaScript("GoToTop()");

		act_close();
	}


	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) {
			// Closes the dialog when the app is paused.
			OnClickClose();
		}
	}


	// バック入力
	public override bool DoBack()
	{
		OnClickClose();
		return true;
	}
}
