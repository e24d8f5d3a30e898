// Stand-in for UnityEngine.Camera (Unity engine): real perspective / orthographic projection between screen, viewport and world; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);

		float? m_Aspect;
		public float aspect
		{
			get { return m_Aspect ?? (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		// "MainCamera" の付いた有効なカメラ、なければ最初の有効なカメラ
		public static Camera main
		{
			// This stub falls back to the first enabled camera. Unity returns null when no enabled
			// camera has the MainCamera tag.
			get
			{
				Camera[] live = allCameras;
				return live.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? live.FirstOrDefault();
			}
		}

		public static Camera[] allCameras =>
			EngineHost.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToArray();

		// 画面の点 (px) -> 視点空間での、奥行き 1 あたりの位置（正射影なら奥行きに依らない位置）
		Vector3 ViewOffset(Vector3 screen)
		{
			float nx = screen.x / Screen.width * 2f - 1f;
			float ny = screen.y / Screen.height * 2f - 1f;
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * h * aspect, ny * h, 1f);
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			Transform t = transform;
			Vector3 v = ViewOffset(pos);
			if (orthographic)
			{
				return new Ray(t.position + t.rotation * new Vector3(v.x, v.y, nearClipPlane), t.rotation * Vector3.forward);
			}
			return new Ray(t.position + t.rotation * (v * nearClipPlane), t.rotation * v);
		}

		// z はカメラからの奥行き
		public Vector3 ScreenToWorldPoint(Vector3 pos)
		{
			Vector3 v = ViewOffset(pos);
			Vector3 local = orthographic ? new Vector3(v.x, v.y, pos.z) : v * pos.z;
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float k = orthographic ? 1f : (local.z == 0f ? 0f : 1f / local.z);
			float nx = local.x * k / (h * aspect);
			float ny = local.y * k / h;
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}
	}
}
