/*
 * Instance returns the cached s_instance and fills it, while it is empty, by searching the scene
 * including inactive objects; Awake caches the object itself.
 */
using UnityEngine;

namespace CommonLib
{
	// シーンに一つだけ置くタスク。Awake を隠す派生もあるので、無ければシーンから探す (非アクティブも)
	public class Singleton<T> : BaseTask where T : MonoBehaviour
	{
		static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = UnityEngine.Object.FindObjectOfType<T>(true);
				}
				return s_instance;
			}
		}

		public static T instance
		{
			get { return Instance; }
		}

		// 派生は base.Awake() で呼ぶ
		protected void Awake()
		{
			s_instance = this as T;
		}
	}
}
