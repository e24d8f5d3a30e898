// Stand-in for UniWebView (the native web view plugin, a component): no rendering; it keeps url, insets, tool bar
// and visibility, reads file:// pages from disk (file:///android_asset/X is Application.streamingAssetsPath/X, as
// on the device) and reports OnLoadComplete at once: success for a page it read, failure for anything else.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public event LoadCompleteDelegate OnLoadComplete;

	public string url;
	// インスペクタの設定: Start で url を読む / 読めたら表示する
	public bool loadOnStart;
	public bool autoShowWhenLoadComplete;
	public bool toolBarShow;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	private const string ANDROID_ASSET = "file:///android_asset/";

	// 画面に出ているか（ホストの screen 用）
	public bool IsShown { get; private set; }

	// 最後に読めたページの HTML
	public string LoadedHtml { get; private set; }

	public readonly List<string> addedJavaScript = new List<string>();
	public readonly List<string> evaluatedJavaScript = new List<string>();

	private void Start()
	{
		if (loadOnStart)
		{
			Load();
		}
	}

	public void Load()
	{
		string path = LocalPath(url);
		if (path == null)
		{
			LoadComplete(false, "This build has no network web view; only file:// pages load: " + url);
		}
		else if (!File.Exists(path))
		{
			LoadComplete(false, "File not found: " + path);
		}
		else
		{
			LoadedHtml = File.ReadAllText(path);
			LoadComplete(true, null);
		}
	}

	public void LoadHTMLString(string htmlString, string baseUrl)
	{
		LoadedHtml = htmlString;
		LoadComplete(true, null);
	}

	public void Show()
	{
		IsShown = true;
	}

	public void Hide()
	{
		IsShown = false;
	}

	public void AddJavaScript(string javaScript)
	{
		addedJavaScript.Add(javaScript);
	}

	public void EvaluatingJavaScript(string javaScript)
	{
		evaluatedJavaScript.Add(javaScript);
	}

	// file:// の url をディスク上のパスにする。それ以外は null
	private static string LocalPath(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return null;
		}
		if (url.StartsWith(ANDROID_ASSET, StringComparison.Ordinal))
		{
			return Path.Combine(Application.streamingAssetsPath, Uri.UnescapeDataString(url.Substring(ANDROID_ASSET.Length)));
		}
		if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
		{
			return new Uri(url).LocalPath;
		}
		return null;
	}

	private void LoadComplete(bool success, string errorMessage)
	{
		if (success && autoShowWhenLoadComplete)
		{
			Show();
		}
		if (OnLoadComplete != null)
		{
			OnLoadComplete(this, success, errorMessage);
		}
	}
}
