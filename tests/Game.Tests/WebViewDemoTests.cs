/*
 * Checks the demo scenes that sit beside the game: the countdown that shows a web view, the
 * navigator's scene change, loading a local page from a file or from text, the log written at
 * start, the camera buttons, the clipboard round trip and the effect-test keys. Play.Until runs
 * the scene up to a given time in seconds, and Shell.Tap calls a named component method.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WebViewDemoTests
{
	[Fact]
	public void CountdownShowsTheWebViewAtTenSecondsOnce()
	{
		Play.Start(Scenes.WebViewTop);
		var label = Object.FindObjectOfType<UnityEngine.UI.Text>();
		var webview = GameObject.Find("TopSceneManager").GetComponent<TopSceneManager>().webview;
		// The label shows ten minus the whole seconds elapsed: 9 at 1.1 s, 1 at 9.5 s and 0 at
		// 10.5 s, which is when the view appears. At 13 s it still reads 0.
		Play.Until(1.1f);
		Assert.Equal("Show web view in 9s", label.text);
		Play.Until(9.5f);
		Assert.Equal("Show web view in 1s", label.text);
		Assert.False(webview.activeSelf);
		Play.Until(10.5f);
		Assert.Equal("Show web view in 0s", label.text);
		Assert.True(webview.activeSelf);
		Assert.True(webview.GetComponent<UniWebView>().IsShown);
		Play.Until(13f);
		Assert.Equal("Show web view in 0s", label.text);
	}

	[Fact]
	public void NavigatorLoadsTheSceneOfThatBuildIndex()
	{
		Play.Start(Scenes.WebViewTop);
		// The argument is a build index. One engine step is enough to finish the load and replace
		// TopSceneManager with LocalHTMLSceneManager.
		Shell.Tap("Navigator.NavigateTo", "2");
		EngineHost.Step();
		Assert.Equal(Scenes.LocalHTML, SceneManager.GetActiveScene().name);
		Assert.Null(Object.FindObjectOfType<TopSceneManager>());
		Assert.NotNull(Object.FindObjectOfType<LocalHTMLSceneManager>());
	}

	[Fact]
	public void LocalPagesOpenInAWebViewFromAFileOrFromText()
	{
		Play.Start(Scenes.LocalHTML);
		var manager = Object.FindObjectOfType<LocalHTMLSceneManager>();
		Shell.Tap("LocalHTMLSceneManager.LoadFromFile");
		var views = GameObject.Find("WebView").GetComponents<UniWebView>();
		Assert.True(views[0].IsShown);
		Assert.Contains("Local page", views[0].LoadedHtml);
		// Alternating the loads still leaves a single UniWebView component. That component is
		// shown and holds the text from the last load.
		Shell.Tap("LocalHTMLSceneManager.LoadFromText");
		Shell.Tap("LocalHTMLSceneManager.LoadFromFile");
		Shell.Tap("LocalHTMLSceneManager.LoadFromText");
		var view = Assert.Single(GameObject.Find("WebView").GetComponents<UniWebView>());
		Assert.True(view.IsShown);
		Assert.Equal(manager.htmlText, view.LoadedHtml);
		// The file URL is logged when the file load shows the view.
		Assert.Contains("[web view] WebView shown url=file:///android_asset/index.html", Shell.Screen());
	}

	[Fact]
	public void TesLogsItsChildAndTestestesLogsItsList()
	{
		Play.Start(Scenes.WebViewTop);
		// Lines are trimmed before comparing, and the four values must appear on consecutive
		// lines.
		var lines = Play.Log.ToString().Split('\n').Select(l => l.Trim()).ToList();
		Assert.Contains("True", lines);
		var i = lines.IndexOf("1");
		Assert.Equal(new[] { "1", "5", "2", "5" }, lines.Skip(i).Take(4));
	}

	[Fact]
	public void CameraButtonsMoveTheCameraOneUnitAlongZ()
	{
		Play.Start(Scenes.WebViewTop);
		var cam = Camera.main.transform;
		// Go moves the camera from 0 to −1 on z. Two Backs move it to +1, one unit per tap.
		Shell.Tap("CameraMoveScript.GoButton");
		Assert.Equal(-1f, cam.localPosition.z);
		Shell.Tap("CameraMoveScript.BackButton");
		Shell.Tap("CameraMoveScript.BackButton");
		Assert.Equal(1f, cam.localPosition.z);
	}

	[Fact]
	public void ClipboardGivesBackTheText()
	{
		UniClipboard.SetText("ダンジョン 42");
		Assert.Equal("ダンジョン 42", UniClipboard.GetText());
	}

	[Fact]
	public void TheEffectTestSpawnsTheChosenEffectAndTheArrowsWrapAround()
	{
		Play.Start(Scenes.EffectTest);
		// Up spawns the current effect. Right moves from 0 to 1, and the second Up spawns Effect1.
		// Left goes back to 0, and a second Left wraps to the last effect, 2, which the final Up
		// spawns.
		Play.Do("key UpArrow", "key RightArrow", "key UpArrow", "key LeftArrow", "key LeftArrow", "key UpArrow");
		var spawned = EngineHost.SceneObjects.Select(o => o.name).Where(n => n.EndsWith("(Clone)")).ToList();
		Assert.Equal(new[] { "Effect0(Clone)", "Effect1(Clone)", "Effect2(Clone)" }, spawned);
	}
}
