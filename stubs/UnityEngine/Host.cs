// Stand-in for the Unity player loop: the scene's objects, messages sent by name, the frame
// (Starts, FixedUpdate and the physics pass, Update, coroutines, LateUpdate, OnGUI, destroys),
// Instantiate and the serializer's defaults, Time and Application. The host-side surface (load a
// scene, run frames) is for the example program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building;
		internal static int pendingLevel = -1;
		internal static float fixedTime;

		/// <summary>Set by Application.Quit: the host stops running frames.</summary>
		public static bool QuitRequested;
		public static int FrameCount;

		// ---- scenes ----
		public static void RegisterLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void ClearLevels() { levels.Clear(); }
		public static int LevelIndex(string nameOrNumber)
		{
			for (int i = 0; i < levels.Count; i++)
				if (levels[i].Key == nameOrNumber || i.ToString() == nameOrNumber) return i;
			return -1;
		}

		/// <summary>Clears the scene and builds level i: no messages while it is built, then Awake
		/// to every active component.</summary>
		public static void LoadLevel(int i)
		{
			Clear();
			Application.loadedLevel = i;
			Build(levels[i].Value);
		}

		/// <summary>Runs build() as a scene of its own (for tests): objects are made without
		/// messages, then Awake goes to every active component.</summary>
		public static void Build(Action build)
		{
			Time.timeSinceLevelLoad = 0;
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject go in objects.ToArray()) AwakeAll(go);
		}

		/// <summary>Destroys every object and resets the frame state.</summary>
		public static void Clear()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); toDestroy.Clear(); coroutines.Clear();
			Physics.Clear();
			pendingLevel = -1;
			Time.timeSinceLevelLoad = 0;
		}

		public static void Reset()
		{
			Clear();
			Time.time = 0; Time.realtimeSinceStartup = 0; Time.timeScale = 1; fixedTime = 0;
			QuitRequested = false; FrameCount = 0;
			Input.Reset(); GUI.Reset(); Screen.Reset();
			AudioListener.volume = 1;
		}

		public static IList<GameObject> Objects { get { return objects.AsReadOnly(); } }

		// ---- the frame ----
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !QuitRequested; i++) Frame();
		}

		public static void Frame()
		{
			FrameCount++;
			// Each frame lasts exactly frameStep. Delta time is 0.02 s times timeScale, and
			// realtimeSinceStartup grows by an unscaled 0.02 s. Unity measures both from the real
			// clock.
			float dt = Time.frameStep * Time.timeScale;
			Time.deltaTime = dt;
			Time.realtimeSinceStartup += Time.frameStep;
			Time.time += dt;
			Time.timeSinceLevelLoad += dt;
			Input.BeginFrame();
			Input.SendPicks();
			// One list serves the whole frame: scripts made later in it are not started yet, so
			// they get no messages before the next frame's Start pass.
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live)
				if (!b.started && b.awoken && Runs(b)) { b.started = true; Send(b, "Start"); }
			while (Time.fixedDeltaTime > 0 && fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				fixedTime += Time.fixedDeltaTime;
				float keep = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				SendAll(live, "FixedUpdate");
				Physics.Pass();
				Time.deltaTime = keep;
			}
			SendAll(live, "Update");
			RunCoroutines();
			SendAll(live, "LateUpdate");
			GUI.BeginFrame();
			SendAll(live, "OnGUI");
			GUI.EndFrame();
			FlushDestroys();
			if (pendingLevel >= 0) { int level = pendingLevel; LoadLevel(level); }
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components)
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		static void SendAll(List<MonoBehaviour> live, string message)
		{
			foreach (MonoBehaviour b in live)
				if (b.started && Runs(b)) Send(b, message);
		}

		// ---- messages ----
		static MethodInfo Method(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (c.Name == name && c.GetParameters().Length == args) { m = c; break; }
				methods[key] = m;
			}
			return m;
		}

		/// <summary>Sends a message by name to one component: with the argument where the method
		/// takes one, else without.</summary>
		public static void Send(Component c, string message, params object[] args)
		{
			if (c.destroyed) return;
			MethodInfo m = Method(c.GetType(), message, args.Length);
			if (m == null && args.Length > 0) { m = Method(c.GetType(), message, 0); args = new object[0]; }
			if (m == null) return;
			object result;
			// An exception thrown by a script escapes to the host and stops the rest of the frame,
			// whereas Unity logs it and goes on with the other scripts.
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
		}

		/// <summary>Sends a message to every script on the object.</summary>
		public static void SendToObject(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Send(c, message, args);
		}

		static void AwakeAll(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				Awake(c);
		}

		static void Awake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken || b.destroyed) return;
			b.awoken = true;
			Send(b, "Awake");
		}

		/// <summary>An object became active (or joined an active parent): its scripts and its
		/// children's that never woke get Awake now.</summary>
		internal static void Activated(GameObject go)
		{
			if (building || !go.activeInHierarchy) return;
			AwakeAll(go);
			foreach (Transform child in go.tf.children.ToArray()) Activated(child.gameObject);
		}

		// ---- objects ----
		internal static void Register(GameObject go) { objects.Add(go); }

		public static Type FindType(string name)
		{
			Type t;
			if (typesByName.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type c in types)
					if (c != null && typeof(Component).IsAssignableFrom(c) && (c.Name == name || c.FullName == name)) t = c;
			}
			if (t == null) throw new ArgumentException("no component type named " + name);
			typesByName[name] = t;
			return t;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			SerializerDefaults(c, 0);
			go.components.Add(c);
			if (!building && go.activeInHierarchy) Awake(c);
			return c;
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
		}

		static bool SerializableClass(Type t)
		{
			return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}

		/// <summary>What Unity's serializer gives a new script: [Serializable] class fields hold a
		/// new instance, arrays are empty, strings are "".</summary>
		static void SerializerDefaults(object o, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				if (f.GetValue(o) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray) f.SetValue(o, System.Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
				else if (SerializableClass(t)) { object v = Activator.CreateInstance(t); SerializerDefaults(v, depth + 1); f.SetValue(o, v); }
			}
		}

		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject root = original is Component ? ((Component)original).go : original as GameObject;
			// Instantiating an object that is neither a GameObject nor a component, such as a
			// texture or material, gives back the original itself here, whereas Unity returns a
			// copy.
			if (root == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CopyObject(root, null, map, made);
			copy.name = root.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map, 0);
			if (position.HasValue) copy.tf.position = position.Value;
			if (rotation.HasValue) copy.tf.rotation = rotation.Value;
			if (!building) foreach (GameObject go in made) AwakeAll(go);
			return map[original];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			bool keep = building;
			building = true;
			GameObject dst = new GameObject(src.name);
			building = keep;
			dst.activeSelf = src.activeSelf; dst.layer = src.layer;
			dst.tf.localPosition = src.tf.localPosition; dst.tf.localRotation = src.tf.localRotation; dst.tf.localScale = src.tf.localScale;
			if (parent != null) { dst.tf.parentTf = parent; parent.children.Add(dst.tf); }
			map[src] = dst; map[src.tf] = dst.tf;
			made.Add(dst);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = dst;
				dst.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.tf.children)
				CopyObject(child.gameObject, dst.tf, map, made);
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v;
				if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out v)) f.SetValue(dst, v);
			}
		}

		/// <summary>Copies a serialized value: references into the copied hierarchy point to the
		/// copies, [Serializable] classes and arrays are copied by value; what the serializer does not
		/// keep is left as the new instance made it.</summary>
		static bool TryCopy(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = v;
			if (v == null || v is string || type.IsPrimitive || type.IsEnum) return true;
			if (v is Object)
			{
				Object mapped;
				if (map.TryGetValue((Object)v, out mapped)) result = mapped;
				return true;
			}
			if (type.IsValueType) return type.IsSerializable;
			if (depth > 7) return false;
			if (v is System.Array)
			{
				System.Array a = (System.Array)v;
				Type et = type.GetElementType();
				System.Array copy = System.Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (TryCopy(a.GetValue(i), et, map, depth + 1, out e)) copy.SetValue(e, i);
				}
				result = copy;
				return true;
			}
			if (v is IList && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				Type et = type.GetGenericArguments()[0];
				foreach (object item in (IList)v)
				{
					object e;
					TryCopy(item, et, map, depth + 1, out e);
					copy.Add(e);
				}
				result = copy;
				return true;
			}
			if (SerializableClass(v.GetType()))
			{
				object copy = Activator.CreateInstance(v.GetType());
				CopyFields(v, copy, map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}

		internal static void Destroy(Object obj, bool now)
		{
			if (obj == null) return;
			if (!now) { toDestroy.Add(obj); return; }
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.tf.children.ToArray()) Destroy(child.gameObject, true);
				if (go.tf.parentTf != null) go.tf.parentTf.children.Remove(go.tf);
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Transform) Destroy(((Transform)obj).go, true);
			else if (obj is Component) { obj.destroyed = true; ((Component)obj).go.components.Remove((Component)obj); }
			else obj.destroyed = true;
		}

		static void FlushDestroys()
		{
			Object[] list = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (Object o in list) Destroy(o, true);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
				{
					Component c = go.GetComponent(type);
					if (c != null) return c;
				}
			return null;
		}

		/// <summary>GameObject.Find: an active object by name, or by a path of names ("/Root" from
		/// the top); the host may skip the first matches to reach the Nth.</summary>
		public static GameObject Find(string name, int skip = 0)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				Transform t = go.tf;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.go.name == parts[i]) { t = t.parentTf; i--; }
				// The skip count is the host's own. Unity's GameObject.Find takes only the name.
				if (i < 0 && (!fromRoot || t == null) && skip-- == 0) return go;
			}
			return null;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.stack.Push(routine);
			co.steppedFrame = FrameCount;
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		/// <summary>Runs the coroutine up to its next yield.</summary>
		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator e = co.stack.Peek();
				if (!e.MoveNext()) { co.stack.Pop(); continue; }
				object y = e.Current;
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine) co.waitFor = (Coroutine)y;
				else if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				return;
			}
			co.done = true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner == null || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (Time.time + 1e-5f < co.resumeAt) continue;
				if (co.waitFor != null && !co.waitFor.done) continue;
				if (co.steppedFrame == FrameCount) continue;
				co.waitFor = null;
				co.steppedFrame = FrameCount;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}

	public static class Time
	{
		/// <summary>The simulated length of one frame, unscaled.</summary>
		public const float frameStep = 0.02f;
		public static float deltaTime = frameStep;
		public static float fixedDeltaTime = 0.02f;
		public static float time;
		public static float timeSinceLevelLoad;
		public static float timeScale = 1;
		public static float realtimeSinceStartup;
	}

	public static class Application
	{
		public static int loadedLevel;
		public static void LoadLevel(int index) { Host.pendingLevel = index; }
		/// <summary>
		/// An unknown name sets pendingLevel to -1, so nothing loads and any level asked for
		/// earlier in the frame is dropped. Unity logs an error for a scene not in the build.
		/// </summary>
		public static void LoadLevel(string name) { Host.pendingLevel = Host.LevelIndex(name); }
		public static void Quit() { Host.QuitRequested = true; }
	}
}
