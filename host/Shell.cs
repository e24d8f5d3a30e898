// The host's typed commands: it feeds taps, touches and the back key to the game and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Shell
{
	// コマンドの後に進めるゲーム時間 (秒)
	public const float AFTER_COMMAND = 3f;

	public static void Start(string scene)
	{
		Scenes.Register();
		EngineHost.Reset();
		SceneManager_Load(scene);
		EngineHost.Run(AFTER_COMMAND);
	}

	static void SceneManager_Load(string scene)
	{
		int idx;
		if (int.TryParse(scene, out idx))
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(idx);
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		}
	}

	// 1 行のコマンドを実行する。quit なら false
	public static bool Execute(string line)
	{
		var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
		{
			return true;
		}
		switch (parts[0])
		{
		case "quit":
			// プレイヤーと同じく一時停止してから終わる (PlayerPrefs は終わるときに書く)
			EngineHost.SendToAll("OnApplicationPause", true);
			EngineHost.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			return false;
		case "wait":
			EngineHost.Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
			return true;
		case "back":
			EngineHost.PressKey(KeyCode.Escape);
			break;
		case "key":
			EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
			break;
		case "tap":
			Tap(parts[1], parts.Length > 2 ? parts[2] : null);
			break;
		case "touch":
			Touch(string.Join(" ", parts.Skip(1)));
			break;
		case "screen":
			Console.Write(Screen());
			return true;
		default:
			Console.WriteLine("unknown command: " + parts[0]);
			return true;
		}
		EngineHost.Run(AFTER_COMMAND);
		return true;
	}

	static IEnumerable<Component> Active(string typeName)
	{
		return EngineHost.SceneObjects.Where(o => o.activeInHierarchy && Shown(o.transform))
			.SelectMany(o => o.GetComponents<Component>())
			.Where(c => c != null && c.GetType().Name == typeName && (!(c is Behaviour) || ((Behaviour)c).enabled));
	}

	// NGUI のボタンと同じく、そのハンドラにつながったボタンを押す。ボタンがなければ有効なオブジェクトのハンドラを呼ぶ。
	// 同じハンドラが並ぶとき (リストの行) は "Type.Method@N" で N 番目 (0 から)
	public static void Tap(string handler, string arg = null)
	{
		int nth = 0;
		var at = handler.IndexOf('@');
		if (at >= 0)
		{
			nth = int.Parse(handler.Substring(at + 1));
			handler = handler.Substring(0, at);
		}
		var dot = handler.LastIndexOf('.');
		var type = handler.Substring(0, dot);
		var method = handler.Substring(dot + 1);
		// ダンジョンの行動ボタンは ColMessage の当たり判定 (act が呼ぶメソッドの名で選ぶ): 隠れたもの・判定の切れたものは押せない
		var cols = UnityEngine.Object.FindObjectsOfType<ColMessage>(true).Where(c => c.act != null && c.act.Method.Name == method).ToList();
		if (arg == null && cols.Count > 0)
		{
			var col = cols.Where(c => c.gameObject.activeInHierarchy).ElementAtOrDefault(nth);
			if (col == null || !col.GetComponent<Collider>().enabled)
			{
				Console.WriteLine("tap: " + handler + " is " + (col == null ? "hidden" : "disabled"));
				return;
			}
			col.gameObject.SendMessage("OnClick");
			return;
		}
		var buttons = Active("UIButton").Cast<UIButton>()
			.Where(b => b.onClick.Any(d => d.target != null && d.target.GetType().Name == type && d.methodName == method)).ToList();
		if (arg == null && nth < buttons.Count)
		{
			if (!buttons[nth].isEnabled)
			{
				Console.WriteLine("tap: " + handler + " is disabled");
				return;
			}
			EventDelegate.Execute(buttons[nth].onClick);
			return;
		}
		var target = Active(type).ElementAtOrDefault(nth);
		if (target == null)
		{
			Console.WriteLine("tap: no active " + type);
			return;
		}
		var mi = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(m => m.Name == method).OrderBy(m => Math.Abs(m.GetParameters().Length - (arg == null ? 0 : 1))).FirstOrDefault();
		if (mi == null)
		{
			Console.WriteLine("tap: " + type + " has no " + method);
			return;
		}
		var ps = mi.GetParameters();
		var args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			args[i] = i == 0 && arg != null ? Convert(arg, ps[i].ParameterType) : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
		}
		mi.Invoke(target, args);
	}

	static object Convert(string arg, Type t)
	{
		if (t.IsEnum)
		{
			return Enum.Parse(t, arg);
		}
		if (t == typeof(GameObject))
		{
			return GameObject.Find(arg);
		}
		if (t == typeof(Transform))
		{
			var go = GameObject.Find(arg);
			return go != null ? go.transform : null;
		}
		return System.Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture);
	}

	// その名前の 3D オブジェクトの画面上の位置を 1 フレームだけ押す
	public static void Touch(string name)
	{
		var go = GameObject.Find(name);
		if (go == null || Camera.main == null)
		{
			Console.WriteLine("touch: no " + name);
			return;
		}
		EngineHost.Tap(Camera.main.WorldToScreenPoint(go.transform.position));
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// 透明にしたパネル・ウィジェットの下は見えない (NGUI の透明度は親から掛かる)
	static bool Shown(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			var rect = t.GetComponent<UIRect>();
			if (rect != null && rect.alpha <= 0.01f)
			{
				return false;
			}
		}
		return true;
	}

	// 表示中のレイアウト・ダイアログ・ウェブビューと、表示中のラベルの文字
	public static string Screen()
	{
		var sb = new System.Text.StringBuilder();
		sb.AppendLine("-- screen at " + Time.time.ToString("0.0") + "s, scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		var live = EngineHost.SceneObjects.Where(o => o.activeInHierarchy && Shown(o.transform)).ToList();
		foreach (var go in live)
		{
			foreach (var c in go.GetComponents<Component>())
			{
				var n = c == null ? "" : c.GetType().Name;
				if (n.StartsWith("Layout_") || n.StartsWith("Dialog") || n.StartsWith("Window_"))
				{
					sb.AppendLine("[" + n + "] " + PathOf(go.transform));
				}
				else if (c is UniWebView)
				{
					var w = (UniWebView)c;
					sb.AppendLine("[web view] " + PathOf(go.transform) + (w.IsShown ? " shown" : " hidden") + " url=" + w.url + (w.LoadedHtml != null ? " html=" + w.LoadedHtml.Trim() : ""));
				}
			}
		}
		foreach (var go in live)
		{
			foreach (var l in go.GetComponents<UILabel>())
			{
				if (l.enabled && l.alpha > 0.01f && !string.IsNullOrEmpty(l.text))
				{
					sb.AppendLine(PathOf(go.transform) + ": " + l.text.Replace("\n", " / "));
				}
			}
			foreach (var l in go.GetComponents<UnityEngine.UI.Text>())
			{
				if (l.enabled && !string.IsNullOrEmpty(l.text))
				{
					sb.AppendLine(PathOf(go.transform) + ": " + l.text);
				}
			}
		}
		return sb.ToString();
	}
}
