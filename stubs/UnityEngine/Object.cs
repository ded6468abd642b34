// Stand-in for Unity's object model: Object (with Unity's null rules), GameObject, Component,
// Behaviour, MonoBehaviour, coroutines. The scene bookkeeping and frame loop are in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Host.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Host.Destroy(obj, true); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Instantiate(original, position, rotation); }
		public static Object FindObjectOfType(Type type) { return Host.FindObjectOfType(type); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal Transform tf;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tf = new Transform();
			tf.go = this;
			components.Add(tf);
			Host.Register(this);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Only turning the object on reaches Host; turning it off just clears the flag, while
		/// Unity's deactivation calls OnDisable on the object's scripts.
		/// </summary>
		public bool active { get { return activeSelf; } set { activeSelf = value; if (value) Host.Activated(this); } }
		public bool activeInHierarchy { get { return activeSelf && (tf.parent == null || tf.parent.gameObject.activeInHierarchy); } }

		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type) { Type t = Host.FindType(type); return t == null ? null : GetComponent(t); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in tf.children)
				if ((c = child.gameObject.GetComponentInChildren(type)) != null) return c;
			return null;
		}
		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			Collect(type, false, found);
			return found.ToArray();
		}
		void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform child in tf.children)
				child.gameObject.Collect(type, includeInactive, found);
		}
		public Component AddComponent(Type type) { return Host.AddComponent(this, type); }
		public Component AddComponent(string type) { return AddComponent(Host.FindType(type)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public static GameObject Find(string name) { return Host.Find(name); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tf; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public bool active { get { return go.active; } set { go.active = value; } }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field here, so setting it calls neither OnEnable nor OnDisable, as
		/// Unity's enabled property does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeAt;
		internal int steppedFrame;
		internal Coroutine waitFor;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
