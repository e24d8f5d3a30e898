// Stand-in for iTween (the tweening library, global class iTween): each call adds an iTween component to the
// target that, after "delay", moves a value to its end over "time" seconds of the simulated clock and calls the
// "onupdate"/"oncomplete" methods the hash names by SendMessage, as the real one does. Easing is linear (the game
// reads only end values and callbacks).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInCubic, easeOutCubic, easeInQuart, easeOutQuart, easeOutQuint, easeInOutQuint,
		easeInExpo, easeOutExpo, easeInOutExpo, easeOutCirc, linear, easeOutBounce, easeInBack, easeOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
	}

	// 種類（"move", "scale", ...）と方法（"to", "add", ...）。Stop(go, "scale") はこの連結の先頭で照合する
	public string type;
	public string method;
	public float time;
	public float delay;
	public bool isRunning;

	private Hashtable args;
	private bool disposed;
	private float delayLeft;
	private float runningTime;

	// 開始時に取る値: 0 = 始点, 1 = 終点
	private Vector3 v0, v1;
	private Quaternion q0;
	private Renderer[] renderers;
	private Color[] rendererStart;

	#region 呼び出し口
	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2)
		{
			table.Add(args[i], args[i + 1]);
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, "shake", "scale"); }
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), "shake", "rotation"); }

	public static void ValueTo(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to"))
		{
			Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
			return;
		}
		object from = args["from"];
		Launch(target, args, "value", from is float ? "float" : from.GetType().Name.ToLowerInvariant());
	}

	// 対象の iTween をすべて止める
	public static void Stop(GameObject target)
	{
		foreach (iTween item in target.GetComponents<iTween>())
		{
			item.Dispose();
		}
	}

	// 種類名（例 "scale"）で始まるものだけ止める
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween item in target.GetComponents<iTween>())
		{
			if ((item.type + item.method).StartsWith(type, StringComparison.OrdinalIgnoreCase))
			{
				item.Dispose();
			}
		}
	}

	private static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		args = CleanArgs(args);
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.type = type;
		tween.method = method;
		// A "speed" argument is ignored, whereas iTween derives the duration from speed and
		// distance when it is given.
		tween.time = args.Contains("time") ? (float)args["time"] : 1f;
		tween.delay = args.Contains("delay") ? (float)args["delay"] : 0f;
		tween.delayLeft = tween.delay;
	}

	// キーは大文字小文字を問わず、int と double は float に揃える（本物と同じ）
	private static Hashtable CleanArgs(Hashtable args)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry item in args)
		{
			object value = item.Value;
			if (value is int i)
			{
				value = (float)i;
			}
			else if (value is double d)
			{
				value = (float)d;
			}
			clean[item.Key.ToString().ToLowerInvariant()] = value;
		}
		return clean;
	}
	#endregion

	#region 毎フレーム
	private void Update()
	{
		if (disposed)
		{
			return;
		}
		// Always the scaled frame time; an "ignoretimescale" argument, which iTween honours, has
		// no effect here.
		float dt = Time.deltaTime;
		if (!isRunning)
		{
			delayLeft -= dt;
			if (delayLeft > 0f)
			{
				return;
			}
			// No "onstart" callback is sent, unlike iTween, which calls it when the delay ends.
			TweenStart();
			if (disposed)
			{
				return;
			}
			runningTime = -delayLeft;
		}
		else
		{
			runningTime += dt;
		}
		float percentage = time > 0f ? Mathf.Clamp01(runningTime / time) : 1f;
		Apply(percentage);
		if (type == "value")
		{
			CallBack("onupdate", CurrentValue(percentage));
		}
		else
		{
			CallBack("onupdate", args["onupdateparams"]);
		}
		// A "looptype" argument is ignored, so every tween ends after one pass, unlike iTween,
		// which can loop or ping-pong.
		if (percentage >= 1f)
		{
			// 本物と同じく、片付けてから oncomplete を呼ぶ
			Dispose();
			CallBack("oncomplete", args["oncompleteparams"]);
		}
	}

	// 遅延が明けた時点の値から始める
	private void TweenStart()
	{
		isRunning = true;
		ConflictCheck();
		if (disposed)
		{
			return;
		}
		Transform t = transform;
		bool isLocal = args.Contains("islocal") && (bool)args["islocal"];
		switch (type + method)
		{
			// A "path" argument is ignored; iTween would move the object along the path's points.
			case "moveto":
				v0 = isLocal ? t.localPosition : t.position;
				v1 = Target(args["position"], v0);
				break;
			case "scaleto":
				v0 = t.localScale;
				v1 = Target(args["scale"], v0);
				break;
			case "rotateto":
				v0 = isLocal ? t.localEulerAngles : t.eulerAngles;
				v1 = Target(args["rotation"], v0);
				// 近い向きへ回す
				v1 = new Vector3(v0.x + Mathf.DeltaAngle(v0.x, v1.x), v0.y + Mathf.DeltaAngle(v0.y, v1.y), v0.z + Mathf.DeltaAngle(v0.z, v1.z));
				break;
			case "rotateadd":
				q0 = t.localRotation;
				v1 = Target(args["amount"], Vector3.zero);
				break;
			case "shakerotation":
				q0 = t.localRotation;
				v1 = Target(args["amount"], Vector3.zero);
				break;
			case "shakescale":
				v0 = t.localScale;
				v1 = Target(args["amount"], Vector3.zero);
				break;
			case "colorto":
				renderers = GetComponentsInChildren<Renderer>();
				rendererStart = new Color[renderers.Length];
				for (int i = 0; i < renderers.Length; i++)
				{
					rendererStart[i] = renderers[i].material.color;
				}
				break;
		}
	}

	// 同じ対象・同じ種類で走っている古い tween は新しいものに置き換える。全く同じなら新しい方をやめる
	private void ConflictCheck()
	{
		if (type == "value")
		{
			return;
		}
		foreach (iTween item in GetComponents<iTween>())
		{
			if (item == this || item.disposed || !item.isRunning || item.type != type || item.method != method)
			{
				continue;
			}
			if (SameArgs(item.args, args))
			{
				Dispose();
				return;
			}
			item.Dispose();
		}
	}

	private static bool SameArgs(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count)
		{
			return false;
		}
		foreach (DictionaryEntry e in b)
		{
			if (!a.Contains(e.Key) || !Equals(a[e.Key], e.Value))
			{
				return false;
			}
		}
		return true;
	}

	// Vector3 の指定を基に、"x","y","z" があればその成分を置き換える
	private Vector3 Target(object vector, Vector3 current)
	{
		// A Transform given as the target is not read, so the value falls back to the current one,
		// whereas iTween takes that Transform's position, rotation or scale.
		Vector3 v = vector is Vector3 given ? given : current;
		if (args.Contains("x")) v.x = (float)args["x"];
		if (args.Contains("y")) v.y = (float)args["y"];
		if (args.Contains("z")) v.z = (float)args["z"];
		return v;
	}

	private void Apply(float p)
	{
		Transform t = transform;
		bool isLocal = args.Contains("islocal") && (bool)args["islocal"];
		switch (type + method)
		{
			case "moveto":
				Vector3 pos = Vector3.Lerp(v0, v1, p);
				if (isLocal) t.localPosition = pos; else t.position = pos;
				break;
			case "scaleto":
				t.localScale = Vector3.Lerp(v0, v1, p);
				break;
			case "rotateto":
				Vector3 euler = Vector3.Lerp(v0, v1, p);
				if (isLocal) t.localEulerAngles = euler; else t.eulerAngles = euler;
				break;
			case "rotateadd":
				t.localRotation = q0 * Quaternion.Euler(v1 * p);
				break;
			case "shakerotation":
				t.localRotation = q0 * Quaternion.Euler(Shake(v1, p));
				break;
			case "shakescale":
				t.localScale = v0 + Shake(v1, p);
				break;
			case "colorto":
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i] != null)
					{
						renderers[i].material.color = Color.Lerp(rendererStart[i], EndColor(rendererStart[i]), p);
					}
				}
				break;
		}
	}

	// 揺れは時間とともに小さくなり、最後は 0（元の値）に戻る
	private static Vector3 Shake(Vector3 amount, float p)
	{
		float k = 1f - p;
		if (k <= 0f)
		{
			return Vector3.zero;
		}
		return new Vector3(UnityEngine.Random.Range(-amount.x * k, amount.x * k),
			UnityEngine.Random.Range(-amount.y * k, amount.y * k),
			UnityEngine.Random.Range(-amount.z * k, amount.z * k));
	}

	private Color EndColor(Color current)
	{
		Color c = args["color"] is Color given ? given : current;
		if (args.Contains("r")) c.r = (float)args["r"];
		if (args.Contains("g")) c.g = (float)args["g"];
		if (args.Contains("b")) c.b = (float)args["b"];
		if (args.Contains("a")) c.a = (float)args["a"];
		return c;
	}

	private object CurrentValue(float p)
	{
		object from = args["from"];
		object to = args["to"];
		switch (from)
		{
			case float f: return Mathf.Lerp(f, (float)to, p);
			case Vector2 v2: return Vector2.Lerp(v2, (Vector2)to, p);
			case Vector3 v3: return Vector3.Lerp(v3, (Vector3)to, p);
			case Color c: return Color.Lerp(c, (Color)to, p);
		}
		Debug.LogError("iTween Error: ValueTo() only works with float, Vector2, Vector3 and Color values here.");
		return from;
	}

	private void Dispose()
	{
		if (!disposed)
		{
			disposed = true;
			isRunning = false;
			Destroy(this);
		}
	}
	#endregion

	#region 呼び出し
	// 本物と同じく対象（既定はこの GameObject）へ SendMessage する
	private void CallBack(string callbackType, object value)
	{
		if (!args.Contains(callbackType))
		{
			return;
		}
		if (!(args[callbackType] is string name))
		{
			Debug.LogError("iTween Error: Callback method references must be passed as a String!");
			Dispose();
			return;
		}
		GameObject target = args[callbackType + "target"] as GameObject ?? gameObject;
		target.SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
	}
	#endregion
}
