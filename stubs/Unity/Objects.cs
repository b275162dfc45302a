// Plain stand-in for Unity's (UnityEngine 3.x) scene objects: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour. Unity 3 rules: each object has its own active flag, GameObject.Find sees active objects only,
// a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public string name {
			get {
				Component c = this as Component;
				return c != null && c.gameObject_ != null ? c.gameObject_.name : _name;
			}
			set {
				Component c = this as Component;
				if (c != null && c.gameObject_ != null) c.gameObject_.name = value;
				else _name = value;
			}
		}

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Player.Destroy(o); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// A null original fails in Player.Clone with a NullReferenceException, and an asset
			// that is neither a GameObject nor a Component, such as a Material, throws
			// InvalidCastException on this cast; Unity throws ArgumentException for a null
			// original and can copy such assets.
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject copy = Player.Clone(source, position, rotation);
			if (original is Component) {
				return copy.GetComponent(original.GetType());
			}
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isActive = true;
		internal bool inScene;
		/// <summary>
		/// Any string is taken here, unlike Unity, which throws when a tag that is not defined is
		/// set; Unity also reports an error for a layer outside 0 to 31, which this stub does not
		/// check.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			inScene = !Player.buildingAsset;
			Attach(new Transform());
			if (inScene) {
				Player.objects.Add(this);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool active {
			get { return isActive; }
			set {
				if (isActive == value) return;
				isActive = value;
				Player.ActiveChanged(this);
			}
		}

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform.ChildList()) {
				child.gameObject.SetActiveRecursively(state);
			}
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(r.type) == null) AddComponent(r.type);
			}
			Player.Added(c);
			return c;
		}

		/// <summary>Asks the components by name as Unity's SendMessage does.</summary>
		public void SendMessage(string methodName, object value) { Player.Send(this, methodName, value); }

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (!c.destroyed && c is T) found.Add((T)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component {
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : Component {
			if (!isActive) return;
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.ChildList()) {
				child.gameObject.Collect(found);
			}
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public static GameObject Find(string name) { return Player.Find(name); }

		public static GameObject FindWithTag(string tag) {
			foreach (GameObject go in Player.objects) {
				// A tag that is not defined just gives null in this stub, unlike Unity, which
				// throws.
				if (go.isActive && !go.destroyed && go.tag == tag) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject gameObject_;
		internal bool awoken, started;

		public GameObject gameObject {
			get { return gameObject_; }
			internal set { gameObject_ = value; }
		}
		public Transform transform { get { return gameObject_.transform; } }
		/// <summary>What an engine component does itself when its object wakes or is activated (play on awake).</summary>
		internal virtual void Woken() { }
		public string tag {
			get { return gameObject_.tag; }
			set { gameObject_.tag = value; }
		}

		public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject_.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return gameObject_.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject_.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject_.GetComponentsInChildren<T>(); }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				Player.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator routine = Player.Call(this, methodName, value, true) as IEnumerator;
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name);
				return null;
			}
			return Player.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Player.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Player.StopCoroutines(this, null); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal List<Transform> ChildList() { return new List<Transform>(children); }

		public Transform parent {
			get { return _parent; }
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		internal void SetParentLocal(Transform p) {
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public IEnumerator GetEnumerator() { return ChildList().GetEnumerator(); }

		public Vector3 lossyScale {
			get {
				Vector3 p = _parent != null ? _parent.lossyScale : Vector3.one;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 local = localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z) + localPosition;
			return _parent != null ? _parent.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public Vector3 position {
			get { return _parent != null ? _parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation {
			get { return _parent != null ? _parent.rotation * localRotation : localRotation; }
			set { localRotation = _parent != null ? Quaternion.Inverse(_parent.rotation) * value : value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children) {
					if (!c.destroyed && c.gameObject.name == part) { next = c; break; }
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public void Translate(Vector3 v) { position = position + rotation * v; }

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) {
			rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string methodName;
		internal object waitingFor;
		internal float resumeAt;
		internal bool done;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
