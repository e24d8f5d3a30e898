using UnityEngine;

namespace CommonLib
{
	// タスクの基底。持ち主か TaskManager が DoInit を一度、DoUpdate を毎フレーム呼ぶ
	public class BaseTask : MonoBehaviour
	{
		public virtual void DoInit()
		{
		}

		public virtual void DoUpdate()
		{
		}

		// 戻るキー。処理したら true
		public virtual bool DoBack()
		{
			return false;
		}
	}
}
