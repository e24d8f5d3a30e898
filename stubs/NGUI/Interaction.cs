// Stand-in for NGUI (Tasharen UI kit) input widgets: UIButton, UISlider, UIInput, UIScrollView, UICenterOnChild, UICamera.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	// 押されている最中のボタン
	public static UIButton current;

	// ホストはこの target / methodName でボタンを探す
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// コライダーが無効なら押せない
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	// UICamera がタップで送るメッセージ
	public void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = null;
		}
	}
}

public class UISlider : MonoBehaviour
{
	public static UISlider current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	// 0〜1。変わったときだけ onChange を呼ぶ
	public float value
	{
		get { return mValue; }
		set
		{
			float v = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (v == mValue) return;
			mValue = v;
			UISlider prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";

	// 変わったときだけ onChange を呼ぶ
	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue) return;
			mValue = v;
			UIInput prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	// 中身を先頭に戻す。並べる処理はないので何もしない
	public void ResetPosition() { }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	public GameObject centeredObject;

	// 子を中央に寄せたことにして onCenter を呼ぶ（スワイプの代わり）
	public void CenterOn(Transform target)
	{
		// Nothing is moved in this stub. NGUI's CenterOn also starts a spring that slides the
		// panel until the child sits in the centre.
		centeredObject = target != null ? target.gameObject : null;
		if (onCenter != null) onCenter(centeredObject);
	}
}

public class UICamera : MonoBehaviour
{
	static Camera mCurrentCamera;

	// 最後にイベントを扱ったカメラ。未設定なら UICamera の付いたカメラ、なければ Camera.main
	public static Camera currentCamera
	{
		get
		{
			if (mCurrentCamera != null) return mCurrentCamera;
			UICamera ui = Object.FindObjectOfType<UICamera>();
			Camera cam = ui != null ? ui.GetComponent<Camera>() : null;
			return cam != null ? cam : Camera.main;
		}
		set { mCurrentCamera = value; }
	}
}
