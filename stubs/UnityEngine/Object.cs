// Stand-in of the Unity engine (UnityEngine): objects, game objects and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		internal bool destroyed;

		public static void DestroyImmediate (Object obj) { DestroyImmediate (obj, false); }

		public static void DestroyImmediate (Object obj, bool allowDestroyingAssets)
		{
			if (obj is null || obj.destroyed) return;
			obj.destroyed = true;
			if (obj is GameObject go) {
				foreach (Component c in go.components) c.destroyed = true;
				Player.removeObject (go);
			}
			else if (obj is Component c) {
				c.gameObject.components.Remove (c);
				Player.removeComponent (c);
			}
		}

		/// <summary>
		/// Destroys at once in this stub, unlike Unity, which delays Destroy until the end of the
		/// frame.
		/// </summary>
		public static void Destroy (Object obj) { DestroyImmediate (obj, false); }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator == (Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public override bool Equals (object o) { return ReferenceEquals (this, o); }
		public override int GetHashCode () { return base.GetHashCode (); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource> (); } }
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print (object message) { Debug.Log (message); }
	}

	/// <summary>
	/// Not a Component in this stub, unlike Unity's Transform.
	/// </summary>
	public class Transform
	{
		public Vector3 position { get; set; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		public Transform transform { get; } = new Transform ();

		public GameObject (string name) { this.name = name; }

		public T AddComponent<T> () where T : Component
		{
			T c = (T) Activator.CreateInstance (typeof (T), true);
			c.gameObject = this;
			c.name = name;
			components.Add (c);
			Player.addComponent (c);
			return c;
		}

		public T GetComponent<T> () where T : Component
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return null;
		}
	}
}
