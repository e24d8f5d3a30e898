// Stand-in for NGUI (Tasharen UI kit) widgets: UIRect, UIWidget, UILabel, UISprite, UIAtlas, UISpriteData, UITexture, UIPanel, UIRoot. Nothing is drawn; they hold their values.
using System.Collections.Generic;
using UnityEngine;

// 透明度を持つ UI 要素の基底（ウィジェットとパネル）
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// 位置と大きさを矩形で指定する。大きさを持たないもの（パネル）は何もしない
	public virtual void SetRect(float x, float y, float width, float height) { }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	// 透明度は color.a（0〜1）
	public override float alpha
	{
		get { return color.a; }
		set { color.a = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	// (x, y) は矩形の左下。ピボットは中央なので、中心が localPosition になる
	public override void SetRect(float x, float y, float width, float height)
	{
		this.width = (int)System.Math.Floor(width + 0.5f);
		this.height = (int)System.Math.Floor(height + 0.5f);
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f, pos.z);
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

// アトラス内の 1 枚の絵の寸法
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
	public int paddingLeft;
	public int paddingRight;
	public int paddingTop;
	public int paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	// 名前の絵がなければ null
	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData sp in spriteList)
		{
			if (sp.name == name) return sp;
		}
		return null;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";

	// アトラスがないか、名前の絵がなければ null
	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	Material mMaterial;

	// シーンでは必ずマテリアルが付いているので、なければ空のものを持たせる
	public Material material
	{
		get
		{
			if (mMaterial == null) mMaterial = new Material();
			return mMaterial;
		}
		set { mMaterial = value; }
	}
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	// クリップ領域の大きさ（GetViewSize が返す）
	public Vector2 clipSize = new Vector2(1136f, 640f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	/// <summary>
	/// This stub always returns the fixed clipSize. An NGUI panel without clipping returns the
	/// screen size scaled by its UIRoot instead.
	/// </summary>
	public Vector2 GetViewSize()
	{
		return clipSize;
	}
}

// UI の基準解像度
public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1136;
	public int manualHeight = 640;
}
