// The start: stands in for the Unity player. It builds the objects the scene would hold, runs frames and reads typed
// lines from standard input until they end:
//   send <object path> <method> [argument]   what a button does: calls the method by name on the object's scripts
//   tap <x> <y>                              a tap on the screen (the board) at that screen point
//   tap <object path>                        a tap on that object: a UI control is clicked, a board object tapped
//                                            (an object the screen does not show, or a disabled button, takes no tap)
//   drag <x> <y> <x> <y> ...                 a finger drawn through those screen points
//   wait <seconds>                           lets that much game time pass
//   show <object path>                       prints the text of a label; `show Game Board` prints the board
//   type <object path> [text]                the text field's text becomes that text (or none), as a keyboard leaves it
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Start
{
	public static class Program
	{
		public static void Main(string[] args) {
			Scene.Build();
			Player.Run(0.5f);
			Console.WriteLine("ready");
			string line;
			while ((line = Console.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				try { Console.WriteLine(Run(line)); }
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
			Scene.Stop();
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>Runs one typed line and says what it did.</summary>
		public static string Run(string line) {
			string[] w = line.Split(new[] { ' ' }, 2);
			string rest = w.Length > 1 ? w[1].Trim() : "";
			switch (w[0]) {
			case "wait":
				Player.Run(F(rest));
				return "time " + Time.time.ToString("F1", CultureInfo.InvariantCulture);
			case "send": {
				string[] p = SplitPath(rest);
				GameObject go = Need(p[0]);
				bool found = Player.Send(go, p[1], p[2]);
				Player.Frame();
				return found ? "sent " + p[1] + " to " + go.name : "no " + p[1] + " on " + go.name;
			}
			case "tap": {
				string[] xy = rest.Split(' ');
				float x, y;
				if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
					Scene.Tap(new Vector3(x, y, 0));
					return "tapped " + x + " " + y;
				}
				GameObject go = Need(rest);
				if (!Scene.Shown(go)) return go.name + " is not shown: nothing tapped";
				Collider box = go.GetComponent<Collider>();
				if (box != null && !box.enabled) return go.name + " is disabled: nothing tapped";
				Vector3 at = Scene.ScreenPoint(go);
				bool menu = Scene.InMenu(go); // a finger presses the menu's screen (its swirl) before the click
				if (menu) { Input.SetMouse(at, true); Player.Frame(); }
				if (!Scene.Click(go)) Scene.Tap(at);
				if (menu) { Input.SetMouse(at, false); Player.Frame(); }
				return "tapped " + go.name;
			}
			case "drag": {
				string[] n = rest.Split(' ');
				Vector3[] points = new Vector3[n.Length / 2];
				for (int i = 0; i < points.Length; i++) points[i] = new Vector3(F(n[2 * i]), F(n[2 * i + 1]), 0);
				Scene.Drag(points);
				return "dragged through " + points.Length + " points";
			}
			case "show": {
				GameObject go = Need(rest);
				return go.GetComponent<RunGameBoardObjects>() != null ? Board() : Scene.Text(go) ?? "(no text)";
			}
			case "type": {
				string[] p = Find(rest) != null ? new[] { rest, "", null } : SplitPath(rest); // no text: the field left empty
				Need(p[0]).GetComponent<UITextField>().Text = p[1] + (p[2] != null ? " " + p[2] : "");
				return "typed into " + p[0];
			}
			}
			return "unknown command " + w[0];
		}

		// The board as the screen shows it: each piece shown, top row first, with its slot, name, colour and shape as its
		// Block holds them (one word where they are the same: Dead, Bomb, Mystery, Metal, Burnt) and its screen point.
		static string Board() {
			List<GamePiece> pieces = RunGameBoardObjects.GamePieces.FindAll(g => g.SnappingBoxName != "Wait");
			pieces.AddRange((List<GamePiece>)typeof(RunGameBoardPuzzle).GetField("_metalBlocks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
			pieces.RemoveAll(g => !g.Piece.gameObject.active);
			pieces.Sort((a, b) => a.SnappingBox.Row != b.SnappingBox.Row ? b.SnappingBox.Row - a.SnappingBox.Row : a.SnappingBox.Column - b.SnappingBox.Column);
			List<string> lines = new List<string>();
			foreach (GamePiece g in pieces) {
				string color = g.TheBlock.TheBlockColor.ToString(), shape = g.TheBlock.TheBlockShape.ToString();
				Vector3 p = Camera.main.WorldToScreenPoint(g.Piece.position);
				lines.Add(string.Format(CultureInfo.InvariantCulture, "row {0} column {1}: {2} {3} at {4:F0} {5:F0}", g.SnappingBox.Row, g.SnappingBox.Column,
					g.Piece.name, color == shape ? color : color + " " + shape, p.x, p.y));
			}
			return lines.Count > 0 ? string.Join("\n", lines) : "(no pieces)";
		}

		// "send a/b c/d Method arg": the path is the longest prefix that names an object.
		static string[] SplitPath(string rest) {
			string[] words = rest.Split(' ');
			for (int n = words.Length - 1; n >= 1; n--) {
				string path = string.Join(" ", words, 0, n);
				if (Find(path) != null) {
					return new[] { path, words[n], n + 1 < words.Length ? string.Join(" ", words, n + 1, words.Length - n - 1) : null };
				}
			}
			throw new ArgumentException("no object in: " + rest);
		}

		static GameObject Need(string path) {
			GameObject go = Find(path);
			if (go == null) throw new ArgumentException("no object " + path);
			return go;
		}

		// "a/List/Item[2]/Button": a part ending in [n] is the n-th child of that name (rows share their names).
		static GameObject Find(string path) {
			int i = path.IndexOf('[');
			if (i < 0) return Player.Lookup(path);
			int slash = path.LastIndexOf('/', i);
			GameObject go = slash < 0 ? null : Player.Lookup(path.Substring(0, slash));
			if (go == null) return null;
			foreach (string part in path.Substring(slash + 1).Split('/')) {
				int b = part.IndexOf('[');
				string name = b < 0 ? part : part.Substring(0, b);
				int n = b < 0 ? 1 : int.Parse(part.Substring(b + 1, part.Length - b - 2));
				Transform next = null;
				foreach (Transform c in go.transform) {
					if (c.name == name && --n == 0) { next = c; break; }
				}
				if (next == null) return null;
				go = next.gameObject;
			}
			return go;
		}
	}
}
