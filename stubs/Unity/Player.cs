// Plain stand-in for the Unity player loop (not a Unity API): the host side that the start and the tests call.
// It keeps the scene's objects, calls the script messages by name as Unity does (Awake, OnEnable, Start, FixedUpdate,
// Update, LateUpdate, OnGUI, OnDisable, OnDestroy), runs coroutines and advances Time frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		internal static bool buildingAsset;
		static bool inFrame;
		static float fixedAccumulator;
		static int frameCount;

		/// <summary>Every exception a script threw, as Unity logs and goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Where every WWW request goes instead of its own host (overrides the WWW_REDIRECT setting).</summary>
		public static string WwwRedirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");

		/// <summary>Destroys every object and stops every coroutine; time starts again. PlayerPrefs stay unless asked.</summary>
		public static void Reset(bool clearPlayerPrefs = false) {
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null) DestroyNow(go);
			}
			objects.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			Errors.Clear();
			Resources.cache.Clear();
			Time.Reset();
			Input.Reset();
			Physics.gravity = new Vector3(0, -9.81f, 0);
			fixedAccumulator = 0;
			if (clearPlayerPrefs) PlayerPrefs.Clear();
		}

		/// <summary>Builds objects that stay out of the scene, as prefabs and assets do.</summary>
		public static T Asset<T>(Func<T> build) {
			bool was = buildingAsset;
			buildingAsset = true;
			try { return build(); }
			finally { buildingAsset = was; }
		}

		/// <summary>Runs frames of dt seconds until that much game time has passed (real frames when time stands still).</summary>
		public static void Run(float seconds, float dt = 1f / 30f) {
			int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
			for (int i = 0; i < frames; i++) Frame(dt);
		}

		public static void Frame(float dt = 1f / 30f) {
			inFrame = true;
			try {
				RunStarts();
				float scaled = dt * Time.timeScale;
				fixedAccumulator += scaled;
				while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0) {
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					Broadcast("FixedUpdate");
				}
				Time.Advance(dt, scaled);
				frameCount++;
				Broadcast("Update");
				RunCoroutines();
				Broadcast("LateUpdate");
				// OnGUI is called once per frame here, while Unity calls it once per GUI event, so
				// at least twice a frame, for layout and for repaint.
				Broadcast("OnGUI");
			}
			finally {
				inFrame = false;
				foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
				pendingDestroy.Clear();
				Input.EndFrame();
			}
		}

		/// <summary>Calls a method by name on every script of the object (private ones too), as SendMessage does.</summary>
		public static bool Send(GameObject go, string method, object arg = null) {
			bool found = false;
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour && !c.destroyed && Find(c.GetType(), method, arg) != null) {
					found = true;
					Call(c, method, arg, false);
				}
			}
			return found;
		}

		/// <summary>What a tap on a UI control does: press, click, release.</summary>
		public static void Click(GameObject go) {
			Send(go, "OnPress", true);
			Send(go, "OnClick");
			Send(go, "OnPress", false);
		}

		// ---- messages ------------------------------------------------------------------

		static MethodInfo Find(Type type, string name, object arg) {
			string key = type.FullName + "." + name;
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) list.Add(m);
					}
				}
				methods[key] = found = list.ToArray();
			}
			foreach (MethodInfo m in found) {
				ParameterInfo[] ps = m.GetParameters();
				if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) return m;
			}
			foreach (MethodInfo m in found) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (arg == null || Convertible(arg, ps[0].ParameterType))) return m;
				if (ps.Length == 0) return m;
			}
			return null;
		}

		static bool Convertible(object arg, Type to) {
			return arg is string && (to.IsPrimitive || to.IsEnum) || arg.GetType().IsPrimitive && to.IsPrimitive;
		}

		internal static object Call(Component target, string name, object arg, bool wantResult) {
			MethodInfo m = Find(target.GetType(), name, arg);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			if (ps.Length == 1) {
				Type pt = ps[0].ParameterType;
				if (arg == null) args[0] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (pt.IsInstanceOfType(arg)) args[0] = arg;
				else if (pt.IsEnum) args[0] = Enum.Parse(pt, arg.ToString(), true);
				else args[0] = Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture);
			}
			try {
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e) {
				Report(e.InnerException);
				return null;
			}
		}

		internal static void Report(Exception e) {
			Errors.Add(e);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static bool Live(Component c) {
			return !c.destroyed && c.gameObject.inScene && c.gameObject.isActive && !c.gameObject.destroyed;
		}

		static void Broadcast(string message) {
			foreach (GameObject go in objects.ToArray()) {
				if (go.destroyed || !go.isActive) continue;
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.enabled && b.started && Live(b)) Call(b, message, null, false);
				}
			}
		}

		static void RunStarts() {
			bool any = true;
			while (any) {
				any = false;
				foreach (GameObject go in objects.ToArray()) {
					if (go.destroyed || !go.isActive) continue;
					foreach (Component c in go.components.ToArray()) {
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && !b.started && b.awoken && b.enabled && Live(b)) {
							b.started = true;
							any = true;
							// The return value is dropped, so a Start written as an IEnumerator
							// never runs its body here; Unity runs such a Start as a coroutine.
							Call(b, "Start", null, false);
						}
					}
				}
			}
		}

		internal static void Added(Component c) {
			if (!c.gameObject.inScene || !c.gameObject.isActive) return;
			Wake(c);
		}

		static void Wake(Component c) {
			if (!(c is MonoBehaviour) && !c.destroyed) c.Woken();
			if (!(c is MonoBehaviour) || c.destroyed) return;
			if (!c.awoken) {
				c.awoken = true;
				Call(c, "Awake", null, false);
			}
			if (((MonoBehaviour)c).enabled && Live(c)) Call(c, "OnEnable", null, false);
		}

		internal static void ActiveChanged(GameObject go) {
			if (!go.inScene || go.destroyed) return;
			foreach (Component c in go.components.ToArray()) {
				if (go.isActive) Wake(c);
				else if (c is MonoBehaviour && c.awoken && ((MonoBehaviour)c).enabled) Call(c, "OnDisable", null, false);
			}
			if (!go.isActive) coroutines.RemoveAll(co => co.owner.gameObject == go);
		}

		internal static void EnabledChanged(Behaviour b) {
			if (!(b is MonoBehaviour) || !b.awoken || !Live(b)) return;
			Call(b, b.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		// ---- objects --------------------------------------------------------------------

		/// <summary>Finds an object by name or path, inactive ones too (GameObject.Find sees active ones only).</summary>
		public static GameObject Lookup(string path) { return Find(path, true); }

		internal static GameObject Find(string path, bool inactiveToo = false) {
			string[] parts = path.TrimStart('/').Split('/');
			foreach (GameObject go in objects) {
				if (go.destroyed || !go.isActive && !inactiveToo || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--) {
					t = t.parent;
					match = t != null && t.gameObject.name == parts[i];
				}
				if (match && (!path.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		internal static void Destroy(Object o) {
			if (o == null) return;
			if (inFrame) pendingDestroy.Add(o);
			else DestroyNow(o);
		}

		static void DestroyNow(Object o) {
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.ChildList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.SetParentLocal(null);
				objects.Remove(go);
				return;
			}
			Component comp = (Component)o;
			if (comp is Transform) DestroyNow(comp.gameObject);
			else {
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
			}
		}

		static void DestroyComponent(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			// A behaviour whose object is inactive when it is destroyed gets no OnDestroy here,
			// while Unity still sends OnDestroy to any behaviour whose object was once active.
			if (b != null && b.awoken && Live(b)) {
				if (b.enabled) Call(b, "OnDisable", null, false);
				Call(b, "OnDestroy", null, false);
			}
			coroutines.RemoveAll(co => co.owner == c);
			c.destroyed = true;
		}

		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component[]> pairs = new List<Component[]>();
			GameObject copy = CloneTree(source, null, map, pairs);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);
			foreach (Component[] p in pairs) {
				if (p[1].gameObject.isActive) Added(p[1]);
			}
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.isActive = src.isActive;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.SetParentLocal(parent);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
				pairs.Add(new Component[] { c, n });
			}
			foreach (Transform child in src.transform.ChildList()) CloneTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Namespace == "UnityEngine";
					if (!serialized || f.IsInitOnly || f.IsNotSerialized) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = v as Array;
			if (a != null) {
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map));
				return n;
			}
			// Any other reference, such as an instance of a [Serializable] class or a Dictionary,
			// ends up shared by the original and the clone. Unity deep-copies serializable class
			// instances and does not copy fields of types it cannot serialize, such as a
			// Dictionary.
			return v;
		}

		// ---- coroutines -----------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine co = new Coroutine { owner = owner, methodName = name };
			if (!Live(owner)) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.owner == owner && (name == null || co.methodName == name)) {
					co.done = true;
					coroutines.Remove(co);
				}
			}
		}

		static void Step(Coroutine co) {
			while (co.stack.Count > 0) {
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) {
					Report(e);
					moved = false;
					co.stack.Clear();
				}
				if (!moved) {
					if (co.stack.Count > 0) co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.waitingFor = y;
				co.resumeAt = frameCount;
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
			foreach (Coroutine w in coroutines.ToArray()) { // one waiting on it goes on in this frame, as in Unity
				if (w.waitingFor == co && !w.done && Live(w.owner)) Step(w);
			}
		}

		static bool Ready(Coroutine co) {
			object y = co.waitingFor;
			if (y is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
			if (y is Coroutine) return ((Coroutine)y).done;
			if (y is WWW) return ((WWW)y).WaitDone();
			return frameCount > co.resumeAt;
		}

		static void RunCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (!Live(co.owner)) {
					coroutines.Remove(co);
					continue;
				}
				if (Ready(co)) Step(co);
			}
		}
	}
}
