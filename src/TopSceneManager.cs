/*
 * Counts down once per second and, at zero, activates the webview object and stops the repeating
 * Show calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSceneManager : MonoBehaviour {
  public GameObject webview;
  public Text countDownText;
  private int countDown = 10;

	// Use this for initialization
	void Start () {
    InvokeRepeating("Show", 1.0f, 1.0f);
	}

	void Show () {
    this.countDown--;
    // The first call, one second after Start, shows 9.
    this.countDownText.text = "Show web view in " + this.countDown + "s";
    if (this.countDown == 0) {
      this.webview.SetActive(true);
      CancelInvoke();
    }
	}
}
