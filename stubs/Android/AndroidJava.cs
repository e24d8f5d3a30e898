// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass (Unity's Java bridge): calls go to the small Java-class stand-ins in JavaClasses.cs by class name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// Java 側のフィールド（DisplayMetrics の density など）
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			// The args are dropped in this stub, whereas Unity passes them to the Java
			// constructor.
			this.className = className;
		}

		internal string className { get; }

		public void Call(string methodName, params object[] args) => JavaClasses.Call(this, methodName, args);
		public T Call<T>(string methodName, params object[] args) => Cast<T>(JavaClasses.Call(this, methodName, args));
		public void CallStatic(string methodName, params object[] args) => JavaClasses.Call(null, className, methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => Cast<T>(JavaClasses.Call(null, className, methodName, args));

		public T Get<T>(string fieldName) => Cast<T>(fields.TryGetValue(fieldName, out object v) ? v : null);
		public void Set<T>(string fieldName, T value) => fields[fieldName] = value;
		public T GetStatic<T>(string fieldName) => Cast<T>(JavaClasses.GetStatic(className, fieldName));

		/// <summary>
		/// Nothing is released here, whereas Unity frees the Java reference.
		/// </summary>
		public void Dispose() { }

		static T Cast<T>(object value) => value is T t ? t : value == null ? default : (T)Convert.ChangeType(value, typeof(T));
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
