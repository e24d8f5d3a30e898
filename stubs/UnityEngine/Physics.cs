// Stand-in for UnityEngine.Physics, Collider, BoxCollider and RaycastHit (Unity engine): rays against the enabled box colliders of active objects, in world space.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		/// <summary>
		/// Always the collider's own transform, unlike Unity, which gives the transform of the
		/// attached Rigidbody when the collider has one.
		/// </summary>
		public Transform transform => collider == null ? null : collider.transform;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

		// 一番近い当たり
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			float best = maxDistance;
			bool found = false;
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
				{
					continue;
				}
				// Only BoxCollider components are tested, so a ray passes through every other
				// collider shape, unlike Unity, which hits all collider types.
				foreach (BoxCollider box in go.GetComponents<BoxCollider>())
				{
					if (box.enabled && Hit(box, ray, out float distance, out Vector3 normal) && distance <= best)
					{
						best = distance;
						found = true;
						hitInfo = new RaycastHit { collider = box, point = ray.GetPoint(distance), normal = normal, distance = distance };
					}
				}
			}
			return found;
		}

		// 箱のローカル空間で板の間を通る区間を求める（アフィン変換なので媒介変数はワールドと同じ）
		static bool Hit(BoxCollider box, Ray ray, out float distance, out Vector3 normal)
		{
			Transform t = box.transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = box.center - box.size * 0.5f;
			Vector3 max = box.center + box.size * 0.5f;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i])
					{
						return false;
					}
					continue;
				}
				float a = (min[i] - o[i]) / d[i];
				float b = (max[i] - o[i]) / d[i];
				if (a > b)
				{
					(a, b) = (b, a);
				}
				if (a > enter)
				{
					enter = a;
					axis = i;
				}
				exit = Mathf.Min(exit, b);
			}
			// 箱の中から出る線は当たらない（Unity と同じ）
			if (axis < 0 || enter > exit || enter < 0f)
			{
				return false;
			}
			distance = enter;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			normal = t.TransformDirection(n);
			return true;
		}
	}
}
