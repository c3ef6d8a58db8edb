// Stand-in of the Unity engine (UnityEngine): the Java bridge of Android players. There is no Java
// here; nothing reaches these in the editor, and a call throws.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject (string className, params object[] args) { }

		public void Call (string methodName, params object[] args) { throw none (); }
		public T Call<T> (string methodName, params object[] args) { throw none (); }
		public void CallStatic (string methodName, params object[] args) { throw none (); }
		public T CallStatic<T> (string methodName, params object[] args) { throw none (); }
		public T GetStatic<T> (string fieldName) { throw none (); }
		public void Dispose () { }

		private static Exception none () { return new PlatformNotSupportedException ("no Java VM in the stand-in engine"); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) { }
	}
}
