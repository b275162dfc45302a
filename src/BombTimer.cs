/*
 * Drives a bomb block through three timed stages for the GamePiece stored by BombBlockLocationSet,
 * which must be set first. Each stage waits a level-based number of seconds, then keeps waiting
 * while CurrentMovementSituation is None. It then calls the board's BombBlock to swap in the next
 * stage or, after the third, to explode.
 */
using System.Collections;
using UnityEngine;

public class BombTimer : MonoBehaviour
{
    private BombBlock _bombBlock;
    private GamePiece _thisBombBlock;
    private int _timeSeconds;
    private int _level;

	void Start ()
	{
        _bombBlock = GameObject.Find("Game Board").GetComponent<BombBlock>();
        _level = RunGameBoardObjects.Level;
	    // Level 2 or lower gives 15 s, level 3 gives 10, level 4 gives 7, and 5 or more gives 6.
	    if (_level <= 2)
	    {
	        _timeSeconds = 15;
	    }
	    if (_level == 3)
	    {
	        _timeSeconds = 10;
	    }
	    if (_level == 4)
	    {
	        _timeSeconds = 7;
	    }
	    if (_level >= 5)
	    {
	        _timeSeconds = 6;
	    }
	}
	
	void Update () {
	}

    public void BombBlockLocationSet (GamePiece gp)
	{
        _thisBombBlock = gp;
	}

    IEnumerator BombBlockTimer1()
    {
        yield return new WaitForSeconds(_timeSeconds);
        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None)
        {
            yield return null;
        }
        _bombBlock.ReplaceWithBombBlock2(_thisBombBlock);
    }

    IEnumerator BombBlockTimer2()
    {
        yield return new WaitForSeconds(_timeSeconds);
        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None)
        {
            yield return null;
        }
        _bombBlock.ReplaceWithBombBlock3(_thisBombBlock);
    }

    IEnumerator BombBlockTimer3()
    {
        yield return new WaitForSeconds(_timeSeconds);
        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None)
        {
            yield return null;
        }
        _bombBlock.Run_BombBlock_Explode(_thisBombBlock);
    }
}
