// Stand-in for Unity Standard Assets image effects (UnityStandardAssets.ImageEffects): camera filters that only hold their switch; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	// 白黒フィルタ（enabled だけ使われる）
	public class Grayscale : Behaviour
	{
	}
}
