// Stand-in for UnityEngine.Random (Unity engine): one generator, seeded from GAME_RANDOM_SEED at EngineHost.Reset.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Random = new System.Random();

		public static void InitState(int seed) => s_Random = new System.Random(seed);

		// 0 以上 1 以下
		public static float value => (float)s_Random.NextDouble();

		// min 以上 max 以下
		public static float Range(float min, float max) => min + (max - min) * (float)s_Random.NextDouble();

		// min 以上 max 未満（max <= min なら min）
		public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
	}
}
