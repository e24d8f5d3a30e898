// The scenes of the build settings, as the editor would hold them (index order is the build index).
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public const string WebViewTop = "WebViewTop";
	public const string LocalHTML = "LocalHTML";

	public const string Title = "Title";

	// 起動時のシーン (ビルド番号 0)
	public const string Default = Title;

	static bool registered;

	public static void Register()
	{
		if (registered)
		{
			return;
		}
		registered = true;
		EngineHost.RegisterScene(Title, 0, TitleScene.Build);
		EngineHost.RegisterScene(WebViewTop, 1, BuildWebViewTop);
		EngineHost.RegisterScene(LocalHTML, 2, BuildLocalHTML);
	}

	// ウェブビューのデモ: カウントダウンの後でウェブビューを出す
	static void BuildWebViewTop()
	{
		var b = new SceneBuilder();
		var cam = b.Root("Main Camera");
		cam.tag = "MainCamera";
		b.Add<Camera>(cam);
		b.Add<CameraMoveScript>(cam);

		var canvas = b.Root("Canvas");
		var label = b.Add<Text>(b.Child(canvas, "CountDownText"));
		var webview = b.Root("WebView", false);
		b.Add<UniWebView>(webview, ("url", UniWebViewHelper.streamingAssetURLForPath("index.html")), ("loadOnStart", true), ("autoShowWhenLoadComplete", true));

		var manager = b.Root("TopSceneManager");
		b.Add<TopSceneManager>(manager, ("webview", webview), ("countDownText", label));
		b.Add<Navigator>(manager);

		var tes = b.Root("tes");
		b.Child(tes, "child");
		b.Add<tes>(tes);
		b.Add<testestes>(b.Root("testestes"));
		b.Done();
	}

	// ローカル HTML のデモ: ファイルか文字列からウェブビューを開く
	static void BuildLocalHTML()
	{
		var b = new SceneBuilder();
		var cam = b.Root("Main Camera");
		cam.tag = "MainCamera";
		b.Add<Camera>(cam);
		b.Add<LocalHTMLSceneManager>(b.Root("LocalHTMLSceneManager"),
			("fileName", "index.html"),
			("htmlText", "<html><body><p>Hello from text</p></body></html>"));
		b.Add<Navigator>(b.Root("Navigator"));
		b.Done();
	}
}
