// Stand-in for Unity engine components and assets that only hold what is set on them (UnityEngine.Animator, ParticleSystem, Renderer, Material, Texture2D, RenderSettings, WWW, GUIUtility, SystemInfo...): no drawing, no animation playback.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	// アニメーターのパラメータとステートを覚えるだけ（再生はしない）
	public class Animator : Behaviour
	{
		Dictionary<string, object> m_Params = new Dictionary<string, object>();
		float m_StateStart;

		public float speed = 1f;
		// GetCurrentAnimatorStateInfo の length（ホストが設定する。既定 1 秒）
		public float stateLength = 1f;
		public string currentState { get; private set; } = "";

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			currentState = stateName;
			m_StateStart = Time.time - (normalizedTime > 0f ? normalizedTime * stateLength : 0f);
		}

		void SetParam(string name, object value) => m_Params[name] = value;
		T GetParam<T>(string name) => m_Params.TryGetValue(name, out object v) && v is T t ? t : default;

		public void SetBool(string name, bool value) => SetParam(name, value);
		public bool GetBool(string name) => GetParam<bool>(name);
		public void SetInteger(string name, int value) => SetParam(name, value);
		public int GetInteger(string name) => GetParam<int>(name);
		public void SetFloat(string name, float value) => SetParam(name, value);
		public float GetFloat(string name) => GetParam<float>(name);
		/// <summary>
		/// The trigger stays true until ResetTrigger is called, because no transition consumes it
		/// as one would in Unity.
		/// </summary>
		public void SetTrigger(string name) => SetParam(name, true);
		public void ResetTrigger(string name) => SetParam(name, false);

		/// <summary>
		/// The layerIndex is ignored, as is the layer given to Play, so every layer reports the one
		/// state last played; Unity keeps a state per layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float len = stateLength > 0f ? stateLength : 1f;
			return new AnimatorStateInfo(currentState, len, (Time.time - m_StateStart) * speed / len);
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string m_Name;

		public AnimatorStateInfo(string name, float length, float normalizedTime)
		{
			m_Name = name;
			this.length = length;
			this.normalizedTime = normalizedTime;
		}

		public float length { get; }
		public float normalizedTime { get; }
		public bool IsName(string name) => m_Name == name;
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public bool enabled
			{
				get => m_System.m_EmissionEnabled;
				set => m_System.m_EmissionEnabled = value;
			}
		}

		bool m_EmissionEnabled = true;
		// SetParticles は新しい配列に書くので、複製と共有しても壊れない
		Particle[] m_Particles = Array.Empty<Particle>();

		public float duration { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public bool isPlaying { get; private set; }
		public EmissionModule emission => new EmissionModule(this);
		public int particleCount => m_Particles.Length;

		/// <summary>
		/// Play and Stop only flip isPlaying and emit nothing, so particleCount changes only
		/// through SetParticles and Clear.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Clear() => m_Particles = Array.Empty<Particle>();

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_Particles.Length);
			Array.Copy(m_Particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			var copy = new Particle[Math.Min(size, particles.Length)];
			Array.Copy(particles, copy, copy.Length);
			m_Particles = copy;
		}
		public void SetParticles(Particle[] particles) => SetParticles(particles, particles.Length);
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader carrying that name, unlike Unity, which returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	// マテリアル。プロパティ名ごとの値を覚える（color は "_Color"、mainTexture は "_MainTex"）。
	// Instantiate の浅い複製と表を共有するので、書き込みのたびに新しい表を作る。
	public class Material : Object
	{
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		// この複製を作ったレンダラー（Renderer.material 用）
		internal Renderer instanceOwner;

		public Shader shader;
		public int renderQueue = 2000;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			m_Props = new Dictionary<string, object>(source.m_Props);
		}

		void Set(string name, object value)
		{
			m_Props = new Dictionary<string, object>(m_Props) { [name] = value };
		}
		T Get<T>(string name, T fallback) => m_Props.TryGetValue(name, out object v) && v is T t ? t : fallback;

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		/// <summary>
		/// The answer is true only after a value has been set under that name; Unity answers from
		/// the properties the shader declares.
		/// </summary>
		public bool HasProperty(string name) => m_Props.ContainsKey(name);
		public void SetFloat(string name, float value) => Set(name, value);
		public float GetFloat(string name) => Get(name, 0f);
		public void SetInt(string name, int value) => Set(name, (float)value);
		public int GetInt(string name) => (int)Get(name, 0f);
		public void SetColor(string name, Color value) => Set(name, value);
		public Color GetColor(string name) => Get(name, Color.white);
		public void SetTexture(string name, Texture value) => Set(name, value);
		public Texture GetTexture(string name) => Get<Texture>(name, null);
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	// material は初回の読み出しで sharedMaterial をこのレンダラー用に複製する（Unity と同じ）
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if (m == null || !ReferenceEquals(m.instanceOwner, this))
				{
					m = m == null ? new Material() : new Material(m) { name = m.name + " (Instance)" };
					m.instanceOwner = this;
					sharedMaterial = m;
				}
				return m;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
	}

	public static class StaticBatchingUtility
	{
		// 描画しないので何もしない
		public static void Combine(GameObject staticBatchRoot) { }
	}

	public class WWW
	{
		// 英数字と -_.~ 以外を %XX にする（Uri.EscapeDataString と同じ形）
		public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
		public static string EscapeURL(string s, Encoding e)
		{
			if (string.IsNullOrEmpty(s))
				return s;
			var sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~')
					sb.Append(c);
				else
					sb.Append('%').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}
	}

	public static class GUIUtility
	{
		// 端末のクリップボードの代わり（プロセス内だけ）
		public static string systemCopyBuffer { get; set; } = "";
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These are fixed strings that can be set, while in Unity they are read-only and report
		/// the running device.
		/// </summary>
		public static string deviceModel { get; set; } = "StandIn Device";
		public static string operatingSystem { get; set; } = "Android OS (stand-in)";
	}
}
