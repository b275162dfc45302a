using UnityEngine;

/// <summary>
/// Shows the remaining moves as marks, one "~" per move left and one "X" per move used, for puzzles
/// of 1 to 4 starting moves.
/// </summary>
public class PuzzleMoves : MonoBehaviour
{
	// we need to assign these in the inspecto;
	public Material lightningEffectMaterial;
	
	/// <summary>
	/// Must match the puzzle's starting turn count, or the marks are laid out for the wrong number
	/// of moves.
	/// </summary>
	public int startMoves;
	public int _currentMoves;
	private SpriteText _spriteText;
	private bool _enabled;
	
	// Use this for initialization
	public void Start()
	{
		// we want to take the sprite text out of this object and store separately so when we assign text to it later we don't need to call GetComponent again:
		_spriteText = GetComponent<SpriteText>();
	}
	
	// Update is called once per frame
	public void Update()
	{
		// The text is rebuilt only when the turn count changes, so frames with no change cost
		// nothing.
		if (_currentMoves != RunGameBoardPuzzle.NumberOfTurns)
		{
			_currentMoves = RunGameBoardPuzzle.NumberOfTurns;
			
			// 4 Moves
			if (startMoves == 4)
			{
				if (_currentMoves == 4)
				{
					_spriteText.Text = "Moves ~ ~ ~ ~";
				}
				
				if (_currentMoves == 3)
				{
					_spriteText.Text = "Moves X ~ ~ ~";
				}
				
				if (_currentMoves == 2)
				{
					_spriteText.Text = "Moves X X ~ ~";
				}
	
				if (_currentMoves == 1)
				{
					_spriteText.Text = "Moves X X X ~";
				}

				// Counts of zero or below all show every mark used; any startMoves outside 1 to 4
				// leaves the text unchanged.
				if (_currentMoves <= 0)
				{
					_spriteText.Text = "Moves X X X X";
				}
			}
			
			// 3 Moves
			if (startMoves == 3)
			{
				if (_currentMoves == 3)
				{
					_spriteText.Text = "Moves ~ ~ ~";
				}
				
				if (_currentMoves == 2)
				{
					_spriteText.Text = "Moves X ~ ~";
				}
				
				if (_currentMoves == 1)
				{
					_spriteText.Text = "Moves X X ~";
				}
	
				if (_currentMoves <= 0)
				{
					_spriteText.Text = "Moves X X X";
				}
			}	

			// 2 Moves
			if (startMoves == 2)
			{
				if (_currentMoves == 2)
				{
					_spriteText.Text = "Moves ~ ~";
				}
				
				if (_currentMoves == 1)
				{
					_spriteText.Text = "Moves X ~";
				}

				if (_currentMoves <= 0)
				{
					_spriteText.Text = "Moves X X";
				}
			}

			// 1 Moves
			if (startMoves == 1)
			{
				if (_currentMoves == 1)
				{
					_spriteText.Text = "Moves ~";
				}

				if (_currentMoves <= 0)
				{
					_spriteText.Text = "Moves X";
				}
			}
		}
	}
}
