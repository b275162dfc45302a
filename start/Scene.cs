// The start's scene: the objects the scene would hold, named as the code finds them, with the game's own scripts on
// them. Inspector references are blank placeholders. Each part of the game adds its objects in a Scene.*.cs file.
using System;
using System.Reflection;
using UnityEngine;

namespace Start
{
	public static partial class Scene
	{
		/// <summary>Builds the whole scene anew (PlayerPrefs stay, as on a device).</summary>
		public static void Build() {
			Player.Reset();
			GameObject cam = Object("GameCamPrefab", null);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0, 0, -10);
			Object("SetSleepTimeout", null).AddComponent<SetSleepTimeout>();
			Object("Web Interactions", null); // starts before the menu's Panel (Parent): it records the splash's hidden place before MenuLoad covers the menu with it
			Shop();
			Achievements();
			Board();
			PowerUps();
			Web();
			Puzzle();
			Social();
			Menu();
		}

		/// <summary>Stops what the scene started outside the player (servers).</summary>
		public static void Stop() { StopServer(); }

		/// <summary>A scene object under a parent.</summary>
		public static GameObject Object(string name, GameObject parent) {
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			return go;
		}

		/// <summary>Clicks a UI control (not an inactive one, nor one whose collider is off, as a disabled button's); false when nothing on it answers a click.</summary>
		public static bool Click(GameObject go) {
			Collider off = go.GetComponent<Collider>();
			if (!go.active || off != null && !off.enabled) return true;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) {
				for (Type t = b.GetType(); t != null; t = t.BaseType) { // a private OnClick of a base class too (EZ GUI's buttons)
					if (t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) {
						Player.Click(go);
						Player.Frame();
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>Whether the object is part of the menu (under nGUIHome), which GUICam sees.</summary>
		public static bool InMenu(GameObject go) { return go.transform.root.name == "nGUIHome"; }

		/// <summary>Where the screen shows the object: the menu through GUICam, the rest through the main camera.</summary>
		public static Vector3 ScreenPoint(GameObject go) {
			Camera cam = InMenu(go) ? Player.Lookup("GUICam").GetComponent<Camera>() : Camera.main;
			return cam.WorldToScreenPoint(go.transform.position);
		}

		/// <summary>Whether the screen shows the object: it is active, the camera that draws it is on (GUICam the menu's and
		/// the older menu's, the HUD's own camera the HUD's) and it is on the 480×800 screen (a parked panel's is not).</summary>
		public static bool Shown(GameObject go) {
			Vector3 p = ScreenPoint(go);
			GameObject cam = go.transform.root.name == "HUD" ? Player.Lookup("HUD/HUDCamera") : InMenu(go) || go.transform.root.name == "PanelController" ? Player.Lookup("GUICam") : null;
			return go.active && (cam == null || cam.active && cam.GetComponent<Camera>().enabled) && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
		}

		public static void Tap(Vector3 screen) { Drag(new[] { screen }); }

		/// <summary>A finger put down on the first point, drawn through the others, lifted.</summary>
		public static void Drag(Vector3[] points) {
			foreach (Vector3 p in points) {
				Input.SetMouse(p, true);
				Player.Frame();
				Player.Frame();
			}
			Input.SetMouse(points[points.Length - 1], false);
			Player.Frame();
		}

		/// <summary>The text of a label on the object (NGUI text or EZ GUI Text).</summary>
		public static string Text(GameObject go) {
			foreach (Component c in go.GetComponents<Component>()) {
				foreach (string member in new[] { "text", "Text" }) {
					PropertyInfo p = c.GetType().GetProperty(member);
					if (p != null) return (string)p.GetValue(c);
					FieldInfo f = c.GetType().GetField(member);
					if (f != null) return (string)f.GetValue(c);
				}
			}
			return null;
		}
	}
}
