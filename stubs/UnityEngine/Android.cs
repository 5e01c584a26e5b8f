// Stand-in for the Unity engine: Android Java bridge (no Java VM; calls do nothing and return empty values).
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	// Calls return default values, except that a Java object result is an empty proxy (as a live object
	// reference would be), so chains like GetStatic<AndroidJavaObject>("currentActivity").Call<string>(...) give null.
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		static T result<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
			return default(T);
		}

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return result<T>(); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args)
		{
			// the device's network check answers as the engine's reachability does
			if (methodName == "isConnectingToInternet" && typeof(T) == typeof(int))
				return (T)(object)(Application.internetReachability == NetworkReachability.NotReachable ? 0 : 1);
			return result<T>();
		}
		public T GetStatic<T>(string fieldName) { return result<T>(); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
