// Plain stand-in for Unity's (UnityEngine 3.x) engine services: Time, PlayerPrefs, Debug, Input, Screen, Application,
// Resources, Physics, Camera and the components that render, sound or simulate. Those hold the values the game sets;
// nothing is drawn, played or simulated. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance(float real, float scaled) {
			realtimeSinceStartup += real;
			time += scaled;
			deltaTime = scaled;
		}

		internal static void Reset() {
			time = 0;
			deltaTime = 0;
			realtimeSinceStartup = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		internal static void Clear() { prefs.Clear(); }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			object v;
			return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) {
			object v;
			return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		/// <summary>
		/// Nothing is written out here: the values live only in memory for the run, whereas Unity's
		/// Save writes them to disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static bool held, down;
		static Vector3 mouse;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
		public static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is ever seen as held or pressed; Unity also reports the other mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

		/// <summary>Host: where the mouse is and whether button 0 is held.</summary>
		public static void SetMouse(Vector3 screenPosition, bool isHeld) {
			mouse = screenPosition;
			if (isHeld && !held) down = true;
			held = isHeld;
		}

		internal static void EndFrame() { down = false; }
		internal static void Reset() {
			held = down = false;
			mouse = Vector3.zero;
			deviceOrientation = DeviceOrientation.Portrait;
			touches = new Touch[0];
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable fields with a fixed default size, unlike Unity, where width and height are
		/// read-only and come from the device.
		/// </summary>
		public static int width = 480;
		public static int height = 800;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		/// <summary>
		/// Both only print a line: no page opens and the program does not quit, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { Console.WriteLine("Application.Quit"); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>A blank placeholder named after its path: a silent clip under Audio/, an empty prefab otherwise.</summary>
		public static Object Load(string path) {
			// A path with no asset still gives a placeholder and never null, unlike Unity, which
			// returns null.
			Object o;
			if (!cache.TryGetValue(path, out o)) {
				if (path.StartsWith("Audio/")) o = new AudioClip { name = path };
				else o = Player.Asset(() => new GameObject(path.Substring(path.LastIndexOf('/') + 1)));
				cache[path] = o;
			}
			return o;
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public static class GUI
	{
		/// <summary>True in the frame a tap goes down inside the rectangle (GUI coordinates: origin top left).</summary>
		public static bool Button(Rect position, string text) {
			float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
			// Nothing is drawn, and this is true on the press, whereas Unity's button reports the
			// click on release.
			return Input.GetMouseButtonDown(0) && x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
		}
	}

	// ---- physics ------------------------------------------------------------------------

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		/// <summary>
		/// Empty: velocity is left unchanged, unlike Unity, which pushes the body.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier) { }
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 torque;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal bool Hit(Ray ray, float maxDistance, out RaycastHit hit) {
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(ds[i]) < 1e-7f) {
					if (Math.Abs(os[i]) > hs[i]) return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0) return false;
			float t = Math.Max(near, 0);
			Vector3 point = ray.origin + ray.direction * t;
			if (t > maxDistance) return false;
			hit.point = point;
			hit.distance = t;
			hit.collider = this;
			return true;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>
		/// Only enabled BoxColliders on active objects are seen, so raycasts and overlaps miss
		/// every other collider shape that Unity would test.
		/// </summary>
		static IEnumerable<BoxCollider> Boxes() {
			foreach (GameObject go in Player.objects.ToArray()) {
				if (go.destroyed || !go.active) continue;
				foreach (BoxCollider b in go.GetComponents<BoxCollider>()) {
					if (b.enabled) yield return b;
				}
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, ~(1 << 2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			Ray ray = new Ray(origin, direction);
			foreach (BoxCollider b in Boxes()) {
				RaycastHit h;
				if ((layerMask & (1 << b.gameObject.layer)) != 0 && b.Hit(ray, distance, out h) && (!found || h.distance < hitInfo.distance)) {
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			foreach (BoxCollider b in Boxes()) {
				Vector3 s = b.transform.lossyScale;
				// The box is treated as a sphere of half its largest scaled side, so the test is
				// looser than Unity's exact overlap.
				float half = Math.Max(Math.Abs(s.x * b.size.x), Math.Max(Math.Abs(s.y * b.size.y), Math.Abs(s.z * b.size.z))) / 2;
				if (Vector3.Distance(b.transform.TransformPoint(b.center), position) <= radius + half) found.Add(b);
			}
			return found.ToArray();
		}
	}

	// ---- cameras ------------------------------------------------------------------------

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main {
			get {
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		float aspect { get { return pixelWidth / pixelHeight; } }

		/// <summary>
		/// Always orthographic: orthographicSize is used whatever the camera is set to, while Unity
		/// also projects in perspective.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float x = ((p.x - rect.x * Screen.width) / pixelWidth - 0.5f) * 2f * orthographicSize * aspect;
			float y = ((p.y - rect.y * Screen.height) / pixelHeight - 0.5f) * 2f * orthographicSize;
			return transform.position + transform.rotation * new Vector3(x, y, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(
				(local.x / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth + rect.x * Screen.width,
				(local.y / (2f * orthographicSize) + 0.5f) * pixelHeight + rect.y * Screen.height,
				local.z);
		}

		public Ray ScreenPointToRay(Vector3 p) {
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
		}
	}

	// ---- what renders, sounds or simulates: values only ---------------------------------

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string propertyName, Color c) { colors[propertyName] = c; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public Color startColor, endColor;
		public float startWidth, endWidth;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	/// <summary>Plays on awake, as Unity's does, and is alive while it plays: for its duration, or as long as it loops.</summary>
	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public float duration = 5f;
		public bool loop = true;
		float playEnds;
		public void Play() { isPlaying = true; playEnds = Time.time + duration; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// withChildren is ignored.
		/// </summary>
		public bool IsAlive(bool withChildren) { return isPlaying && (loop || Time.time < playEnds); }
		internal override void Woken() { Play(); }
	}

	public class Animation : Behaviour
	{
		public string clip;
		public bool isPlaying;
		/// <summary>
		/// The flag stays set until Stop, whereas Unity stops a clip that does not loop when it
		/// ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Play(string animation) { clip = animation; isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	/// <summary>Holds what the game sets; a clip "plays" for its length of game time, silently, and from when its object wakes
	/// or is activated unless playOnAwake is set false (Unity's default).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float pitch = 1f;
		public AudioRolloffMode rolloffMode;
		public bool playing;
		public float playEnds;

		public bool isPlaying { get { return playing && (clip == null || Time.time < playEnds); } }
		public void Play() { playing = true; playEnds = Time.time + (clip != null ? clip.length : 0); }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }
		internal override void Woken() { if (playOnAwake && clip != null) Play(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>Unity's social platform interface; nothing of it is called, the game only imports its namespace.</summary>
	public interface ISocialPlatform { }
}
