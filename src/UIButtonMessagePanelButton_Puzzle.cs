using UnityEngine;

// Puzzle row button: on click loads its puzzle, named pack_moves_number like the boards under
// "Game Board Holder/Puzzle", and starts it in puzzle mode.
public class UIButtonMessagePanelButton_Puzzle : MonoBehaviour {
	public string puzzle;

	void OnClick() {
		string[] parts = puzzle.Split('_');
		RunGameBoardPuzzle.LoadPuzzlePack = parts[0];
		RunGameBoardPuzzle.LoadPuzzleNumberOfMoves = int.Parse(parts[1]);
		RunGameBoardPuzzle.LoadPuzzlePuzzleNumber = int.Parse(parts[2]);
		ButtonEvents buttonEvents = GameObject.Find("Panel (Parent)").GetComponent<ButtonEvents>();
		buttonEvents.PuzzleButton();
		buttonEvents.StartGame();
	}
}
