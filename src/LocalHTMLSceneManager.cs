using UnityEngine;

public class LocalHTMLSceneManager : MonoBehaviour {

  public string fileName;

  public string htmlText;

	public void LoadFromFile() {
    var webView = this.CreateWebView();

    // fileName is relative to the streaming assets folder, which Android serves under
    // android_asset.
    webView.url = UniWebViewHelper.streamingAssetURLForPath(this.fileName);
    webView.Load ();
    webView.Show();
	}

  public void LoadFromText() {
    var webView = this.CreateWebView();
    
    webView.LoadHTMLString(this.htmlText, null);
    webView.Show();
  }

  /// <summary>
  /// An existing "WebView" object and its UniWebView component are reused, so each call loads into
  /// the same web view.
  /// </summary>
  private UniWebView CreateWebView() {
    GameObject webViewGameObject = GameObject.Find("WebView");
    if (webViewGameObject == null) {
      webViewGameObject = new GameObject("WebView");
    }
    UniWebView webView = webViewGameObject.GetComponent<UniWebView>();
    if (webView == null) {
      webView = webViewGameObject.AddComponent<UniWebView>();
    }
    webView.toolBarShow = true;

    return webView;
  }
}
