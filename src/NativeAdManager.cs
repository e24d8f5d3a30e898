/*
 * Drives a native ad panel: Show toggles it, SetAdClickEvent or SetHouseAdClickListener wires the
 * panel's buttons, and a click either runs a stored action after a short delay or opens a link
 * chosen by a house ad number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CommonLib;

public class NativeAdManager : MonoBehaviour
{
	/// <summary> Title </summary>
	[Header("タイトル")]
	public Text mAdTitle;
	/// <summary> Description </summary>
	[Header("説明")]
	public Text mAdDescription;
	/// <summary> Image </summary>
	[Header("画像")]
	public RawImage mAdTex;
	/// <summary> CallBack </summary>
	private System.Action mCallBack;
	/// <summary> Button </summary>
	[Header("広告ボタン")]
	public Image mAdButton;
    /// <summary> 自社広告No </summary>
    int mHouseAdNo = 0;

    /// <summary>
    /// Run by _ClickCheck 0.4 seconds after the ad button is clicked; it is set only through
    /// SetAdClickEvent.
    /// </summary>
    private System.Action mAdClickEvent = null;

	/// <summary> Show </summary>
	public void Show( bool _flg = true )
	{
		this.gameObject.SetActive( _flg );
	}

	/// <summary> 広告クリックリスナー </summary>
	public void ClickStart()
	{
        // ADMOB対策
        AdManager.Instance.ShowNativeAd(false);

		// The native ad is hidden through AdManager before the optional callback runs.
		if( mCallBack != null ) mCallBack();
	}
	
    /// <summary> 広告クリックスタート </summary>
    public void ClickCheck()
	{
		StartCoroutine( _ClickCheck() );
	}

    /// <summary> 広告クリックチェック </summary>
    IEnumerator _ClickCheck ()
	{
		yield return new WaitForSeconds( 0.4f );

        if (mAdClickEvent != null) mAdClickEvent();
    }

    public void SetAdClickEvent(System.Action _event)
    {
        mAdClickEvent = _event;

        // Removing the listeners first keeps one handler per click; it also drops any house ad
        // handler set by SetHouseAdClickListener, and that method drops this one in turn.
        this.mAdButton.GetComponent<Button>().onClick.RemoveAllListeners();
        this.mAdButton.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            ClickCheck();
        });
    }

    public void SetHouseAdClickListener(int _no)
    {
        mHouseAdNo = _no;

        mAdTex.GetComponent<Button>().onClick.RemoveAllListeners();
        // The lambdas read mHouseAdNo when clicked, so both the image and the ad button open the
        // link for the latest number.
        mAdTex.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AdClick(mHouseAdNo);
        });

        this.mAdButton.GetComponent<Button>().onClick.RemoveAllListeners();
        this.mAdButton.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            AdClick(mHouseAdNo);
        });
    }

    public void AdClick(int _no)
    {
        // Numbers 0 and 1 each open one of two links, picked by whether AdManager reports English;
        // any other number does nothing.
        switch (_no)
        {
            case 0:
                if (AdManager.Instance.IsEnglishLanguage())
                { //iOS海外設定
                    Application.OpenURL("https://itunes.apple.com/us/app/world-spin-create-play/id1055570687");
                }
                else
                {
                    Application.OpenURL("https://itunes.apple.com/jp/app/world-spin-create-play/id1055570687");
                }
                Debug.Log("turnworldcenter");
                break;

            case 1:
                if (AdManager.Instance.IsEnglishLanguage())
                { //iOS海外設定
                    Application.OpenURL("https://itunes.apple.com/us/app/strikegate/id903841221");
                }
                else
                {
                    Application.OpenURL("https://itunes.apple.com/jp/app/strikegate/id903841221");
                }
                Debug.Log("strike_gate");
                break;
        }
    }
}
