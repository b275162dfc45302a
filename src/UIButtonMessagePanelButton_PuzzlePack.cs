using UnityEngine;

// Puzzle pack row button: on click makes its pack the one whose puzzles are listed, played and
// saved. The row's tweens then show the pack's puzzles, or the shop for a locked pack.
public class UIButtonMessagePanelButton_PuzzlePack : MonoBehaviour {
	public string puzzlePack;

	void OnClick() {
		RunGameBoardPuzzle.LoadPuzzlePack = puzzlePack;
		GameState.PuzzlePack = puzzlePack;
	}
}
