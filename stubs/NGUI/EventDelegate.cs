// Stand-in for NGUI (Tasharen UI kit) EventDelegate: a callback, or a method of a target called by name with parameters.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// メソッドの引数 1 つ分。value を入れておくと呼ぶときに渡す（なければ obj）
	[System.Serializable]
	public class Parameter
	{
		public Object obj;
		public string name;
		public System.Type expectedType = typeof(void);
		object mValue;

		public object value
		{
			get { return mValue ?? obj; }
			set { mValue = value; }
		}
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	MethodInfo mMethod;
	Parameter[] mParameters;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { Set(value, mMethodName); }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { Set(mTarget, value); }
	}

	// 名前で見つけたメソッドの引数（ない場合は空）
	public Parameter[] parameters
	{
		get
		{
			if (mCallback == null && mMethod == null) Cache();
			return mParameters ?? new Parameter[0];
		}
	}

	public void Set(Callback call)
	{
		mCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
		mMethod = null;
		mParameters = null;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
		mMethod = null;
		mParameters = null;
	}

	// 対象の型と基底型から名前でメソッドを探す（private も）。複製で写された引数の値は残す
	void Cache()
	{
		if ((object)mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
			| BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(flags))
			{
				if (mi.Name == mMethodName) { mMethod = mi; break; }
			}
		}
		if (mMethod == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + "." + mMethodName + " not found");
			return;
		}
		ParameterInfo[] infos = mMethod.GetParameters();
		if (mParameters != null && mParameters.Length == infos.Length) return;
		mParameters = new Parameter[infos.Length];
		for (int i = 0; i < infos.Length; ++i)
		{
			mParameters[i] = new Parameter { name = infos[i].Name, expectedType = infos[i].ParameterType };
		}
	}

	// 呼べたら true。対象が破棄されていれば何もしない
	public bool Execute()
	{
		if (mCallback != null)
		{
			// 対象のコンポーネントが破棄されていれば呼ばない
			if ((object)mTarget != null && mTarget == null) return false;
			mCallback();
			return true;
		}
		if (mTarget == null) return false;
		if (mMethod == null) Cache();
		if (mMethod == null) return false;
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; ++i) args[i] = mParameters[i].value;
		// 呼んだ先の例外はそのまま伝える
		mMethod.Invoke(mMethod.IsStatic ? null : mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	bool Same(EventDelegate other)
	{
		if (mCallback != null || other.mCallback != null) return Equals(mCallback, other.mCallback);
		return (object)mTarget == other.mTarget && mMethodName == other.mMethodName;
	}

	public override string ToString()
	{
		return ((object)mTarget != null ? mTarget.GetType().Name : "(null)") + "/" + mMethodName;
	}

	// 一覧の全部を呼ぶ（途中で一覧が変わってもよい）
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}

	// 一覧をこの 1 つに置き換える
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Set(list, del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}

	// 同じものがなければ足す
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, new EventDelegate(callback));
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate del)
	{
		foreach (EventDelegate d in list)
		{
			if (d != null && d.Same(del)) return d;
		}
		list.Add(del);
		return del;
	}
}
