/*
 * Miscellaneous menu. It opens web views, system settings and the beta reward dialog, launches the
 * homepage in the browser, composes a support mail with device details, shows a take-over panel
 * whose ID and ON/OFF state come from the server, and returns to the title scene with a fade.
 */
using System;
using UnityEngine;
using CommonLib;

/// <summary>
/// Etc.
/// </summary>
public class Layout_Etc : Singleton<Layout_Etc>
{
	// ブラウザを飛ばすURL.
	private const string LORMERIO_HOMEPAGE = "http://www.game-studio.example/";

	// ユーザーサポート宛メール
	private const string SUPPORT_MAIL_ADDRESS = "support@game-studio.example";

	// 改行文字.
	private const string NEW_LINE_STRING = "\n";

	[SerializeField]
	private MotionTweenManager motionTweenManager;						// モーションTweenマネージャー.

	[SerializeField]
	private GameObject obj_take_over;									// 引き継ぎ画面.

	[SerializeField]
	private UILabel label_take_over_id;									// 引き継ぎID.

	[SerializeField]
	private UILabel label_take_over_flg;								// 引き継ぎの ON/OFF.

	/// <summary>開く.</summary>
	public void Open()
	{
		motionTweenManager.StartMotion();
		// The take-over panel is hidden each time the menu opens and shown only by its button.
		obj_take_over.SetActive(false);

		// 戻るボタンの設定.
		Scene_Home.Instance.SetBackButton(true, () =>
		{
			Scene_Home.Instance.OnClickHome();
		});
	}

	/// <summary>ベータ報酬ボタン</summary>
	public void OnClickBeta()
	{
		DialogManager.Instance.OpenBetaReward();
	}

	public void OnClickSetting()
	{
		// 設定画面.
		DialogManager.Instance.OpenSystemSetting();
	}

	/// <summary>ヘルプボタンイベント</summary>
	public void OnClickHelp()
	{
		DialogManager.Instance.OpenWebView(DialogWebView.Type.Help);
	}

	/// <summary>サポートボタンイベント</summary>
	public void OnClickSupport()
	{
		// メール用文字列を作成する.
		string device	= SystemInfo.deviceModel;
		string subject	= StringTable.MAIL_SUBJECT_INQUIRY;

		// The body starts with two blank lines, then the caution text, then one line each for
		// device, OS, build version and system language.
		string body		= NEW_LINE_STRING + NEW_LINE_STRING + StringTable.MAIL_SYSTEM_CATION + NEW_LINE_STRING;
		body			+= "device   : " + device + NEW_LINE_STRING;
		body			+= "os       : " + SystemInfo.operatingSystem + NEW_LINE_STRING;
		body			+= "version  : " + BuildSetting.version + NEW_LINE_STRING;
		body			+= "language : " + Application.systemLanguage.ToString() + NEW_LINE_STRING;

		// 文字列のエンコードをする.
		body			= Uri.EscapeDataString(body);
		subject			= Uri.EscapeDataString(subject);

		Application.OpenURL("mailto:" + SUPPORT_MAIL_ADDRESS
		                    + "?subject=" + subject
		                    + "&body=" + body
		                    );
	}

	/// <summary>約款ボタンイベント</summary>
	public void OnClickAgreement()
	{
		DialogManager.Instance.OpenWebView(DialogWebView.Type.Agreement);
	}

	/// <summary>ホームページボタンイベント.</summary>
	public void OnClickLormeRio()
	{
		Application.OpenURL(LORMERIO_HOMEPAGE);
	}

	/// <summary>タイトルボタンイベント</summary>
	public void OnClickTitle()
	{
		DialogManager.Instance.OpenCommonMessage(DialogCommonMessage.Type.Confirm,
		                                         StringTable.LAYOUT_ETC_LOAD_TITLE_CONFIRM,
		                                         () =>
		{
		},
		                                         () =>
		{
				// Only the second confirm callback acts; it reloads the title scene.
				LoadTitleScene();
		},
		                                         () =>
		{
		});
	}

	/// <summary>引き継ぎボタンイベント</summary>
	public void OnClickTakeOver()
	{
		obj_take_over.SetActive(true);
		// Shows the locally held take-over ID and flag without a server request.
		SetTakeOver(NiftyNetwork.Instance.GetTakeOverId(), NiftyNetwork.Instance.GetTakeOverFlg());
	}

	/// <summary>引き継ぎの ON/OFF ボタンイベント (切り替えるたびに新しいIDになる)</summary>
	public void OnClickTakeOverSwitch()
	{
		// Asks the server to flip the current flag; the ID and state in the reply refresh both
		// labels.
		DialogManager.Instance.StartConnect(_data => SetTakeOver(_data.takeOver.takeOverId, _data.takeOver.enable))
			.CallSetTakeOver(!NiftyNetwork.Instance.GetTakeOverFlg());
	}

	/// <summary>引き継ぎIDのコピーボタンイベント</summary>
	public void OnClickTakeOverCopy()
	{
		// Copies the label text, which is the ID shown most recently.
		UniClipboard.SetText(label_take_over_id.text);
	}

	private void SetTakeOver(string _id, bool _flg)
	{
		label_take_over_id.text = _id;
		label_take_over_flg.text = _flg ? "ON" : "OFF";
	}

	/// <summary>
	/// タイトルシーンを読み込む.
	/// </summary>
	public void LoadTitleScene()
	{
		ScreenManager.FadeIn(0.3f, ScreenManager.FadeColor.Black);
		// After the fade to black, the screen starts fading back in, the BGM switches to the title
		// track and the "Title" scene loads.
		ScreenManager.WaitFadeAfterExec(() => {
			ScreenManager.FadeOut(0.3f, ScreenManager.FadeColor.Black);
			Singleton<AudioManager>.Instance.StopBgm(false);
			Singleton<AudioManager>.Instance.PlayBgm(AudioManager.BGM.Title, true);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
		});
	}
}
