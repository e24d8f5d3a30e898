// Stand-in for NGUI (Tasharen UI kit) tweens: UITweener, TweenAlpha, TweenColor, TweenPosition, TweenScale, moved on the simulated clock.
using System.Collections.Generic;
using UnityEngine;

// from から to へ duration 秒かけて値を動かし、終わったら止まって onFinished を呼ぶ
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	// onFinished を呼んでいる最中の tween
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	// true なら Time.timeScale に関係なく進む
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;          // 進み具合 0〜1
	float mDirection = 1f;  // 1 = 前へ, -1 = 戻る
	bool mStarted;
	float mDelayLeft;

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Clamp01(value); }
	}

	// 基底クラスの private メソッドはリフレクションで見えないので protected
	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			// 待ちを越えた分だけ進める
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor >= 1f) mFactor -= (float)System.Math.Floor(mFactor);
			else if (mFactor < 0f) mFactor += 1f - (float)System.Math.Floor(mFactor + 1f);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = -mDirection;
			}
		}

		const float eps = 1e-5f;
		if (style == Style.Once && (mFactor >= 1f - eps || mFactor <= eps && mDirection < 0f))
		{
			mFactor = mDirection > 0f ? 1f : 0f;
			Sample(mFactor, true);
			enabled = false;
			if (current != this)
			{
				UITweener prev = current;
				current = this;
				EventDelegate.Execute(onFinished);
				current = prev;
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	// 無効になったら次に有効になったとき delay から数え直す
	protected void OnDisable()
	{
		mStarted = false;
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Ease(Clamp01(factor)), isFinished);
	}

	float Ease(float t)
	{
		const float pi = (float)System.Math.PI;
		switch (method)
		{
			case Method.EaseIn: return 1f - (float)System.Math.Sin(0.5f * pi * (1f - t));
			case Method.EaseOut: return (float)System.Math.Sin(0.5f * pi * t);
			case Method.EaseInOut: return t - (float)System.Math.Sin(2f * pi * t) / (2f * pi);
			case Method.BounceIn: return Bounce(t);
			case Method.BounceOut: return 1f - Bounce(1f - t);
			default: return t;
		}
	}

	// 跳ねながら 1 に着く曲線
	static float Bounce(float t)
	{
		const float k = 7.5625f;
		const float d = 2.75f;
		if (t < 1f / d) return k * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
		t -= 2.625f / d;
		return k * t * t + 0.984375f;
	}

	static float Clamp01(float v)
	{
		return v < 0f ? 0f : (v > 1f ? 1f : v);
	}

	// factor（0〜1、緩急つき）に合わせて値を当てる
	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	// 向きに応じた始まりの値に戻す
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}

	// go の T を（なければ付けて）初めから duration 秒で動かし直す。method と ignoreTimeScale はそのまま
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.delay = 0f;
		comp.style = Style.Once;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}

	// duration 0 ならすぐ終わりの値にして止める（onFinished は呼ばない）
	protected static void FinishAtOnce(UITweener comp, float duration)
	{
		if (duration > 0f) return;
		comp.Sample(1f, true);
		comp.enabled = false;
	}
}

// UIRect（自分になければ子）の alpha を動かす
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIRect mRect;

	UIRect cachedRect
	{
		get
		{
			if (mRect == null)
			{
				mRect = GetComponent<UIRect>();
				if (mRect == null) mRect = GetComponentInChildren<UIRect>();
			}
			return mRect;
		}
	}

	public float value
	{
		get { return cachedRect != null ? cachedRect.alpha : 1f; }
		set { if (cachedRect != null) cachedRect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		FinishAtOnce(comp, duration);
		return comp;
	}
}

// UIWidget の color を動かす
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value
	{
		get
		{
			// Only a UIWidget on the same object is read and written here. NGUI's TweenColor also
			// colours materials and lights.
			UIWidget w = GetComponent<UIWidget>();
			return w != null ? w.color : Color.white;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = new Color(
			from.r + (to.r - from.r) * factor,
			from.g + (to.g - from.g) * factor,
			from.b + (to.b - from.b) * factor,
			from.a + (to.a - from.a) * factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		FinishAtOnce(comp, duration);
		return comp;
	}
}

// transform.localPosition を動かす
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Vector3.LerpUnclamped(from, to, factor);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		FinishAtOnce(comp, duration);
		return comp;
	}
}

// transform.localScale を動かす
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Vector3.LerpUnclamped(from, to, factor);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		FinishAtOnce(comp, duration);
		return comp;
	}
}
