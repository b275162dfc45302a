// The start's puzzle mode, as the code finds it. The puzzles ship with the game in puzzles.json: each pack (number and
// name) with its puzzles, each named pack_moves_number with its rows from the top down, one cell per column: a piece's
// look ("redMoon"…, "MetalBlock", "bombBlock1", "deadBlock"), "PuzzleNoBlock" for an empty cell, "-" (or no more
// columns) for none. From it: "Puzzle Packs/<pack>" with a child per puzzle, the layouts
// ("Game Board Holder/Puzzle/<puzzle>", a PuzzleSetup each), and on both holders the list of packs or puzzles, held by a
// RunGameBoardPuzzle that does not run. Also the board's puzzle pieces, the HUD's moves and time, and the menu's pack
// list ("Panel (Puzzle1)") and puzzle list ("Panel (Puzzle2)"), shown by their group 2 tweens and hidden by group 1.
using System;
using System.Collections;
using System.IO;
using ServiceStack.Text;
using UnityEngine;

namespace Start
{
	public static partial class Scene
	{
		static void Puzzle() {
			RunGameBoardPuzzle packs = Idle(Place("Puzzle Packs")), puzzles = Idle(Place("Game Board Holder/Puzzle"));
			foreach (JsonObject pack in JsonObject.ParseArray(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "puzzles.json")))) {
				packs.puzzle.Add(new Hashtable { { "name", pack["name"] }, { "pname", pack["pname"] } });
				Place("Puzzle Packs/" + pack["name"]);
				foreach (JsonObject p in pack.ArrayObjects("puzzles")) {
					string moves = p["name"].Split('_')[1];
					puzzles.puzzle.Add(new Hashtable { { "name", p["name"] }, { "moves", moves }, { "pname", pack["pname"] } });
					Place("Puzzle Packs/" + pack["name"] + "/" + p["name"]);
					PuzzleSetup setup = Ensure<PuzzleSetup>(Place("Game Board Holder/Puzzle/" + p["name"]));
					setup.numberOfMoves = int.Parse(moves);
					foreach (string row in p.Get<string[]>("rows")) {
						Transform[] c = new Transform[5];
						string[] looks = row.Split(' ');
						for (int i = 0; i < looks.Length; i++) c[i] = looks[i] == "-" ? null : Player.Asset(() => Object(looks[i], null)).transform;
						setup.puzzleRows.Add(new Row { C1 = c[0], C2 = c[1], C3 = c[2], C4 = c[3], C5 = c[4] });
					}
				}
			}

			RunGameBoardPuzzle board = Player.Lookup("Game Board").GetComponent<RunGameBoardPuzzle>();
			board.gamePiecePrefabPuzzle = Piece("puzzlePiece", true, "greenCircle"); // its look is the layout's
			board.metalGamePiecePrefab = Piece("metalBlock", false, "MetalBlock");
			Ensure<SpriteText>(Place("HUD/PuzzleMoves"));
			Ensure<PuzzleMoves>(Place("HUD/PuzzleMoves"));
			Ensure<SpriteText>(Place("HUD/PuzzleTime"));
			Ensure<PuzzleTime>(Place("HUD/PuzzleTime"));

			// The Puzzle mode button shows the packs; a pack's row shows its puzzles (or, locked, the shop); a puzzle's row starts it.
			string menu = MenuPath + "/";
			GameObject packPanel = Panel(menu + "Panel (Puzzle1)");
			UIButtonTween mode = Ensure<UIButtonTween>(Place(menu + "Panel (Game Modes)/Button (Puzzle)"));
			mode.tweenTarget = packPanel;
			mode.tweenGroup = 2;
			PopulatePuzzlePack packList = Ensure<PopulatePuzzlePack>(packPanel);
			packList.puzzleList = List(packPanel);
			packList.puzzlePackListObject = Player.Asset(() => PuzzleRow(true, "Button (Play)", "Button (Purchase)", "Label (Summary)"));
			GameObject puzzlePanel = Panel(menu + "Panel (Puzzle2)");
			PopulatePuzzle puzzleList = Ensure<PopulatePuzzle>(puzzlePanel);
			puzzleList.puzzleList = List(puzzlePanel);
			puzzleList.puzzleListObject = Player.Asset(() => PuzzleRow(false, "Button (Play)", "Label (Moves)"));
			Panel(menu + "Panel (Purchase Consumables)");
		}

		static RunGameBoardPuzzle Idle(GameObject holder) {
			RunGameBoardPuzzle r = Ensure<RunGameBoardPuzzle>(holder);
			r.enabled = false;
			return r;
		}

		/// <summary>A menu panel with its show (group 2) and hide (group 1) tweens, which tell it when they end.</summary>
		public static GameObject Panel(string path) {
			GameObject panel = Place(path);
			Ensure<UIButtonScaleOnEnablePanel>(panel);
			foreach (int group in new[] { 1, 2 }) {
				if (Array.Exists(panel.GetComponents<TweenPosition>(), t => t.tweenGroup == group)) continue;
				TweenPosition tween = panel.AddComponent<TweenPosition>();
				tween.tweenGroup = group;
				tween.from = group == 1 ? Vector3.zero : Parked;
				tween.to = group == 1 ? Parked : Vector3.zero;
				tween.eventReceiver = panel;
				tween.callWhenFinished = group == 1 ? "PanelDisable" : "PanelEnable";
				tween.enabled = false;
			}
			return panel;
		}

		// A row of a puzzle list: buttons with a label, the row's choice and the tweens of groups 1 and 2, and labels.
		static GameObject PuzzleRow(bool pack, params string[] children) {
			GameObject row = new GameObject("Item");
			foreach (string name in children) {
				GameObject c = Object(name, row);
				if (name.StartsWith("Label")) { c.AddComponent<UILabel>(); continue; }
				Object("Label", c).AddComponent<UILabel>();
				if (pack) c.AddComponent<UIButtonMessagePanelButton_PuzzlePack>(); else c.AddComponent<UIButtonMessagePanelButton_Puzzle>();
				Goes(c, 1, null);
				Goes(c, 2, null);
			}
			return row;
		}
	}
}
