/*
 * Runs the end-of-game sequence for the board: it announces the end, moves every piece off the
 * board in one of four randomly chosen ways, clears the board, and then shows either the stats
 * screen or the main menu. The entry points are GameOverEffects (NoMovesEffects leads into it),
 * EndGameRandom, EndGamePuzzle and RetryPuzzle. The coroutines coordinate through the shared
 * GameState.CurrentMovementSituation: each stage waits while it is None and then sets it back to
 * None, so setting Down before launching an effect lets that effect start at once. The four
 * effects, like EndGamePuzzle, finish with ResetGameBoard and ResetGameToPreGameState. The second
 * of these stores the finished mode in _currentMode before switching to MainMenu, and the later
 * stats or menu choice reads that stored mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndOfGameBehaviours : MonoBehaviour
{
    /// <summary>
    /// Selects which animation LaunchEndBehavior runs; each value maps to one Block coroutine
    /// below.
    /// </summary>
    public enum EndType
    {
        Drop,
        Flyout,
        FlyBack,
        FlyRandom
    }

    /// <summary>
    /// Read once the end animation in GameOverEffects has finished. When true, the main menu is
    /// shown instead of the stats screen, and the flag is reset to false so the next game starts
    /// clear.
    /// </summary>
    public bool quitGame;

    /// <summary>
    /// Used by ResetGameBoard to destroy each remaining piece.
    /// </summary>
    private RunGameBoardUserFunctions _runGameBoardUserFunctions;

    private SoundController _soundController;
    private DisplayAccomplishmentText _displayText;

    /// <summary>
    /// Index from 0 to 3 drawn in GameOverEffects to choose the end animation.
    /// </summary>
    private int _random;

    /// <summary>
    /// The game mode captured by ResetGameToPreGameState just before GameState switches to
    /// MainMenu. It is read afterwards to tell Puzzle endings (2) from the rest (1).
    /// </summary>
    private GameState.GameMode _currentMode;

    /// <summary>
    /// Disabled while pieces fall or explode so they can leave the board area, and re-enabled by
    /// ResetGameBoard.
    /// </summary>
    private Transform _boundriesGameBoard;

    private GameSummaryLoad _gameSummaryLoad;
    private HumSoundEffect _humEffect;
    private GameObject _camera;
    private GameObject _mainMenu;

    private RunGameBoardPuzzle _runGameBoardPuzzle;

    /// <summary>
    /// Caches every scene reference the end sequence needs, found by component, object name,
    /// hierarchy path or tag. The objects must exist when Start runs, because the later coroutines
    /// use these fields without looking them up again.
    /// </summary>
    void Start()
    {
        _runGameBoardUserFunctions = transform.GetComponent<RunGameBoardUserFunctions>();

        _runGameBoardPuzzle = GameObject.Find("Game Board").GetComponent<RunGameBoardPuzzle>();

        _soundController = GameObject.FindWithTag("MainCamera").GetComponent<SoundController>();
        _displayText = GameObject.FindWithTag("MainCamera").GetComponentInChildren<DisplayAccomplishmentText>();

        _gameSummaryLoad = GameObject.Find("nGUIHome/nGUI/Camera/Anchor/Panel (Parent)").GetComponent<GameSummaryLoad>();

        _boundriesGameBoard = GameObject.Find("BoundriesGameBoard").transform;

        _camera = GameObject.FindWithTag("MainCamera");
        // The hum is looked up as a child of the main camera, so it only resolves if
        // BlockHumEffect sits directly under that camera.
        _humEffect = _camera.transform.FindChild("BlockHumEffect").GetComponent<HumSoundEffect>();
        _mainMenu = GameObject.Find("nGUIHome");
        quitGame = false;
    }

    /// <summary>
    /// Waits for the movement gate to open, but unlike GameOverEffects it leaves the situation as
    /// it is. It then clears the lightning targets and starts one effect without waiting for it to
    /// finish.
    /// </summary>
    public System.Collections.IEnumerator EndGameRandom()
    {
        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None) {
            yield return null;
        }

        // Only pieces still in a chain have lightning; their bolt targets are cleared so no bolt
        // is left pointing at a piece that is about to move away.
        RunGameBoardObjects.LitGamePieces = RunGameBoardObjects.GamePieces.FindAll(g => g.InChain == true);
        foreach (GamePiece gp in RunGameBoardObjects.LitGamePieces)
        {
            if (gp.LightningAnchor)
            {
                gp.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target = null;
            }
        }

        // Random.Range with int arguments excludes the upper bound, so i is 0, 1, 2 or 3. The
        // mapping here puts FlyBack at 1 and Flyout at 2, which is the reverse of GameOverEffects.
        int i = UnityEngine.Random.Range(0, 4);

        switch (i)
        {
            case 0:
                StartCoroutine(LaunchEndBehavior(EndType.Drop));
                break;
            case 1:
                StartCoroutine(LaunchEndBehavior(EndType.FlyBack));
                break;
            case 2:
                StartCoroutine(LaunchEndBehavior(EndType.Flyout));
                break;
            case 3:
                StartCoroutine(LaunchEndBehavior(EndType.FlyRandom));
                break;
        }
    }

    /* Game Over Situations */
    // Time is up
    // No moves
    public System.Collections.IEnumerator GameOverEffects()
    {
        // Once the end has begun the game takes no pause, so a quit cannot end it a second time.
        GameObject.Find("HUD").GetComponent<HUDController>().pauseBtn.active = false;
        // The score is handed to the summary before any waiting, so the value recorded is the one
        // at the moment the game ended.
        _gameSummaryLoad.SetGameScore();

        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None) {
            yield return null;
        }
        // Takes the gate back to None; the pieces are then held still while the game-over text and
        // animations play.
        GameState.CurrentMovementSituation = GameState.MovementSituation.None;

        GameObject.Find("HUD").GetComponent<HUDController>().EndGameTime();

        _humEffect.HumStop();

        // Arcade progress goes back to level 1, so the next arcade game starts at the first level.
        if (GameState.CurrentGameMode == GameState.GameMode.Arcade) {
            RunGameBoardObjects.LevelArcadeMode = 1;
        }

        RunGameBoardObjects.LitGamePieces = RunGameBoardObjects.GamePieces.FindAll(g => g.InChain == true);
        foreach (GamePiece gp in RunGameBoardObjects.LitGamePieces)
        {
            if (gp.LightningAnchor)
            {
                gp.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target = null;
            }
        }

        // Timed games end with the times-up text and voice; every other mode gets the generic
        // game-over text and voice.
        if (GameState.CurrentGameMode == GameState.GameMode.Timed) {
            _displayText.ShowGameOverTimedText();
            _soundController.SoundVoiceTimesUp();
        } else {
            _displayText.ShowGameOverText();
            _soundController.SoundVoiceGameOver();
        }

        // Each piece's animation plays for one second and is then stopped, giving a short flourish
        // before the board is cleared.
        foreach(GamePiece g in RunGameBoardObjects.GamePieces) {
            if(g.Piece.GetComponentInChildren<Animation>() != null) {
                g.Piece.GetComponentInChildren<Animation>().Play();
            }
        }
        yield return new WaitForSeconds(1f);
        foreach(GamePiece g in RunGameBoardObjects.GamePieces) {
            if(g.Piece.GetComponentInChildren<Animation>() != null) {
                g.Piece.GetComponentInChildren<Animation>().Stop();
            }
        }

        _random = UnityEngine.Random.Range(0, 4);
        // Opens the gate so that the chosen Block coroutine passes its wait loop immediately.
        GameState.CurrentMovementSituation = GameState.MovementSituation.Down;

        switch (_random)
        {
            case 0:
                // Each case yields on the effect, so the menu or stats step below runs only after
                // the effect's own reset has stored _currentMode.
                yield return StartCoroutine(LaunchEndBehavior(EndType.Drop));
                break;
            case 1:    
                yield return StartCoroutine(LaunchEndBehavior(EndType.Flyout));
                break;
            case 2:
                yield return StartCoroutine(LaunchEndBehavior(EndType.FlyBack));
                break;
            case 3:
                yield return StartCoroutine(LaunchEndBehavior(EndType.FlyRandom));
                break;
        }

        // A quit goes straight to the main menu; otherwise the stats screen is shown. Puzzle is
        // passed as 2 and every other mode as 1, which selects the music change.
        if(quitGame) {
            quitGame = false;

            if (_currentMode == GameState.GameMode.Puzzle) {
                DisplayMainMenu(2);
            } else {
                DisplayMainMenu(1);
            }
        } else {
            StartCoroutine(DisplayStatsScreen(_currentMode == GameState.GameMode.Puzzle ? 2 : 1));
        }
    }

    /// <summary>
    /// Shows the no-moves text and voice, waits 1.5 seconds so they can be seen and heard, then
    /// hands over to the normal game-over flow.
    /// </summary>
    public System.Collections.IEnumerator NoMovesEffects()
    {
        GameObject.Find("HUD").GetComponent<HUDController>().pauseBtn.active = false;
        _displayText.ShowNoMovesText();

        _soundController.SoundVoiceNoMoves();
        yield return new WaitForSeconds(1.5f);

        // Started rather than yielded, so this coroutine ends as soon as the game-over sequence
        // begins.
        StartCoroutine(GameOverEffects());
    }

    /* Puzzle Mode End */

    public void EndGamePuzzle()
    {
        // Puzzle endings skip the animations: the board is cleared at once and the mode is
        // captured, so DisplayStatsScreen reads Puzzle from _currentMode.
        GameObject.Find("HUD").GetComponent<HUDController>().EndGameTime();

        ResetGameBoard();
        ResetGameToPreGameState();

        StartCoroutine(DisplayStatsScreen(2));
    }

    public void RetryPuzzle()
    {
        // The metal blocks are cleared before the pieces, and the game state is left as it is, so
        // the puzzle can be played again.
        _runGameBoardPuzzle.ClearMetalBlocks();
        ResetGameBoard();
    }

    public void QuitFromPause()
    {
    }

    /// <summary>
    /// The common entry point for all four effects. It turns off every active powerup, sets the
    /// gate to Down, and then yields on the matching Block coroutine so its caller can wait for the
    /// whole effect.
    /// </summary>
    private System.Collections.IEnumerator LaunchEndBehavior(EndType endType)
    {
        // Powerup stop for the end of game
        RunGameBoardObjects.Powerup_BombBlock = false;
        RunGameBoardObjects.Powerup_PickOneColour = false;
        RunGameBoardObjects.Powerup_Xblocks = false;
        RunGameBoardObjects.Powerup_FireBlock = false;

        GameState.CurrentMovementSituation = GameState.MovementSituation.Down;

        switch (endType)
        {
            case EndType.Drop:
                yield return StartCoroutine(BlockDrop());
                break;
            case EndType.Flyout:
                yield return StartCoroutine(BlockFlyout());
                break;
            case EndType.FlyBack:
                yield return StartCoroutine(BlockFlyBack());
                break;
            case EndType.FlyRandom:
                yield return StartCoroutine(BlockFlyRandom());
                break;
        }
    }

    /// <summary>
    /// Pushes each piece to a random depth over 0.2 seconds, then drops the pieces under gravity
    /// one by one before clearing the board.
    /// </summary>
    private System.Collections.IEnumerator BlockDrop()
    {
        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None) {
            yield return null;
        }
        GameState.CurrentMovementSituation = GameState.MovementSituation.None;

        _soundController.SoundEffectGameOver();

        List<GamePiece> gps = new List<GamePiece>();
        foreach (GamePiece g in RunGameBoardObjects.GamePieces)
        {
            // The depth roll gives 1 to 5. Rolls 1 to 4 shift z by +10, +8, -4 and +4. A roll of 5
            // leaves the piece where it is, so it counts as reached on the first frame.
            int randomDepth = UnityEngine.Random.Range(1, 6);

            switch (randomDepth)
            {
                case 1:
                    g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z + 10);
                    break;
                case 2:
                    g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z + 8);
                    break;
                case 3:
                    g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z - 4);
                    break;
                case 4:
                    g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z + 4);
                    break;
                default:
                    g.RandomizePowerupPosition = g.Piece.position;
                    break;
            }
            
            g.RandomizePowerupPositionReached = false;
            g.StartPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z);
            gps.Add(g);
        }

        float time = 0.2f;
        float originalTime = time;

        // The interpolation factor runs from 1 down to 0 and beyond as time counts down from 0.2.
        // Lerp clamps it, so each piece ends on its target: at 0.1 s a piece moving +10 is at +5,
        // and after 0.2 s it is closer than 0.1 and snaps.
        while (gps.Count > 0)
        {
            time -= Time.deltaTime;
            foreach (GamePiece g in gps)
            {
                if (Vector3.Distance(g.Piece.position, g.RandomizePowerupPosition) > 0.1)
                {
                    g.Piece.position = Vector3.Lerp(g.RandomizePowerupPosition, g.StartPosition, time / originalTime);
                }
                else
                {
                    g.Piece.position = g.RandomizePowerupPosition;
                    g.RandomizePowerupPositionReached = true;
                }
            }

            // Pieces that have arrived are removed after the foreach, because removing them inside
            // it would break the iteration.
            gps.RemoveAll(g => g.RandomizePowerupPositionReached == true);

            yield return null;
        }

        // The boundaries are switched off first so that falling pieces are not stopped by them.
        _boundriesGameBoard.gameObject.SetActiveRecursively(false);

        foreach (GamePiece g in RunGameBoardObjects.GamePieces)
        {
            g.Piece.rigidbody.isKinematic = false;
            g.Piece.rigidbody.useGravity = true;
            g.Piece.rigidbody.constraints = RigidbodyConstraints.None;

            if (g.LightningAnchor)
            {
                g.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target = null;
            }

            // Each piece is released 0.025 s after the previous one, so for example 40 pieces take
            // about one second to start falling.
            yield return new WaitForSeconds(0.025f);
        }

        GameState.ExplosionOccuring = true;
        GameState.ExplosionTimer = 15f;

        // Allows four seconds of falling before the pieces are destroyed and the mode is reset.
        yield return new WaitForSeconds(4f);

        ResetGameBoard();
        ResetGameToPreGameState();
    }

    /// <summary>
    /// Moves a single piece as BlockDrop does, but over 0.9 seconds; it ends once that piece has
    /// been marked as reached.
    /// </summary>
    private System.Collections.IEnumerator BlockDrop_Section2(GamePiece g)
    {
        float time = 0.9f;
        float originalTime = time;
        while (!g.RandomizePowerupPositionReached)
        {

            time -= Time.deltaTime;
            if (Vector3.Distance(g.Piece.position, g.RandomizePowerupPosition) > 0.1)
            {
                g.Piece.position = Vector3.Lerp(g.RandomizePowerupPosition, g.StartPosition, time / originalTime);
            }
            else
            {
                g.Piece.position = g.RandomizePowerupPosition;
                g.RandomizePowerupPositionReached = true;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Sends every piece 50 units back along z over one second. One chosen piece is held back and
    /// then sent up and back over a faster 0.25 seconds.
    /// </summary>
    private System.Collections.IEnumerator BlockFlyout()
    {
        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None) {
            yield return null;
        }
        GameState.CurrentMovementSituation = GameState.MovementSituation.None;

        _soundController.SoundEffectGameOver();

        List<GamePiece> xGamePieces = RunGameBoardObjects.GamePieces.FindAll(g => g.Piece != null);
        GamePiece hitCameraPiece = new GamePiece();
        foreach (GamePiece g in xGamePieces)
        {
            // The held-back piece is at row 5, column 3 on a board with 9 rows, and at row 4,
            // column 3 on any other board. Only that piece also rises by 50.
            if (RunGameBoardObjects.NumberOfRows == 9)
            {
                if (g.SnappingBox.Row == 5 && g.SnappingBox.Column == 3)
                {
                    g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y + 50, g.Piece.position.z - 50);
                    hitCameraPiece = g;
                }
                else
                {
                    g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z - 50);
                }
            }
            else
            {
                if (g.SnappingBox.Row == 4 && g.SnappingBox.Column == 3)
                {
                    g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y + 50, g.Piece.position.z - 50);
                    hitCameraPiece = g;
                }
                else
                {
                    g.RandomizePowerupPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z - 50);
                }
            }
           
            g.RandomizePowerupPositionReached = false;

            g.StartPosition = new Vector3(g.Piece.position.x, g.Piece.position.y, g.Piece.position.z);
        }

        float time = 1f;
        float originalTime = time;
        // Removing the held-back piece here keeps it still during the first phase. If no piece
        // matched, Remove finds nothing and the list stays unchanged.
        xGamePieces.Remove(hitCameraPiece);

        while (xGamePieces.Count > 0)
        {
            time -= Time.deltaTime;
            foreach (GamePiece g in xGamePieces)
            {
                if (g.Piece.position != g.RandomizePowerupPosition)
                {
                    if (Vector3.Distance(g.Piece.position, g.RandomizePowerupPosition) > 0.1)
                    {
                        g.Piece.position = Vector3.Lerp(g.RandomizePowerupPosition, g.StartPosition, time / originalTime);
                    }
                    else
                    {
                        g.Piece.position = g.RandomizePowerupPosition;
                    }
                }
            }

            // A piece leaves the list only once it has been snapped exactly onto its target, which
            // the else branch above guarantees once it is within 0.1.
            xGamePieces.RemoveAll(p => p.Piece.position == p.RandomizePowerupPosition);

            yield return null;
        }

        time = 0.25f;
        originalTime = time;
        // Skipped when no piece matched the row and column, because the placeholder GamePiece then
        // has no Piece.
        if (hitCameraPiece.Piece != null)
        {
            while (hitCameraPiece.Piece.position != hitCameraPiece.RandomizePowerupPosition)
            {
                time -= Time.deltaTime;
                if (Vector3.Distance(hitCameraPiece.Piece.position, hitCameraPiece.RandomizePowerupPosition) > 0.1)
                {
                    hitCameraPiece.Piece.position = Vector3.Lerp(hitCameraPiece.RandomizePowerupPosition, hitCameraPiece.StartPosition, time / originalTime);
                }
                else
                {
                    hitCameraPiece.Piece.position = hitCameraPiece.RandomizePowerupPosition;
                }

                yield return null;
            }
        }

        // A one-second pause after the last piece has moved, before the board is cleared.
        yield return new WaitForSeconds(1f);

        ResetGameBoard();
        ResetGameToPreGameState();
    }

    /// <summary>
    /// Turns every piece toward a random direction and drives it forward, faster each frame, for
    /// four seconds.
    /// </summary>
    private System.Collections.IEnumerator BlockFlyBack()
    {
        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None) {
            yield return null;
        }
        GameState.CurrentMovementSituation = GameState.MovementSituation.None;

        _soundController.SoundEffectGameOver();

        foreach (GamePiece g in RunGameBoardObjects.GamePieces)
        {
            // The random vector is passed to LookRotation as a direction, not a point. Its length
            // plays no part; only where it points matters.
            g.RandomizePowerupPosition = new Vector3(UnityEngine.Random.Range(-359f, 359f), UnityEngine.Random.Range(-359f, 359f), UnityEngine.Random.Range(-359f, 359f));
        }

        float speedMovement = 15f;
        float time = 4f;


        while (time > 0)
        {
            time -= Time.deltaTime;
            foreach (GamePiece g in RunGameBoardObjects.GamePieces)
            {
                // A Slerp factor of deltaTime turns each piece only gradually, so the pieces curve
                // away instead of snapping round.
                g.Piece.rotation = Quaternion.Slerp(g.Piece.rotation, Quaternion.LookRotation(g.RandomizePowerupPosition, g.Piece.up), 1 * Time.deltaTime);
                g.Piece.position += (g.Piece.forward * (speedMovement * Time.deltaTime));
            }
            // Speed rises by 0.4 per frame rather than per second; at 60 frames a second it goes
            // from 15 to about 111 over the four seconds.
            speedMovement += 0.4f;
            yield return null;
        }

        ResetGameBoard();
        ResetGameToPreGameState();
    }

    /// <summary>
    /// Like BlockFlyBack, but the pieces first turn quickly toward their random directions for 0.25
    /// seconds, and only then fly straight ahead for four seconds.
    /// </summary>
    private System.Collections.IEnumerator BlockFlyRandom()
    {
        while (GameState.CurrentMovementSituation == GameState.MovementSituation.None) {
            yield return null;
        }
        GameState.CurrentMovementSituation = GameState.MovementSituation.None;

        _soundController.SoundEffectGameOver();

        foreach (GamePiece g in RunGameBoardObjects.GamePieces)
        {
            g.RandomizePowerupPosition = new Vector3(UnityEngine.Random.Range(-359f, 359f), UnityEngine.Random.Range(-359f, 359f), UnityEngine.Random.Range(-359f, 359f));
        }

        float speedMovement = 10f;
        float speedRotation = 10f;
        float time = 0.25f;

        while (time > 0)
        {
            time -= Time.deltaTime;
            foreach (GamePiece g in RunGameBoardObjects.GamePieces)
            {
                // A factor of 10 * deltaTime makes the turn mostly complete within the 0.25-second
                // phase.
                g.Piece.rotation = Quaternion.Slerp(g.Piece.rotation, Quaternion.LookRotation(g.RandomizePowerupPosition, g.Piece.up), speedRotation * Time.deltaTime);
            }
            yield return null;
        }

        time = 4f;
        speedMovement = 15f;
        while (time > 0)
        {
            time -= Time.deltaTime;
            foreach (GamePiece g in RunGameBoardObjects.GamePieces)
            {
                g.Piece.position += (g.Piece.forward * (speedMovement * Time.deltaTime));
            }
            // Speed grows by 0.5 per frame during the flight phase.
            speedMovement += 0.5f;
            yield return null;
        }

        ResetGameBoard();
        ResetGameToPreGameState();
    }

    /// <summary>
    /// Releases every piece from its constraints and blows the board apart from the first piece
    /// that still exists, then clears the board five seconds later.
    /// </summary>
    private System.Collections.IEnumerator ExplodeOut()
    {
        _boundriesGameBoard.gameObject.SetActiveRecursively(false);
        foreach(GamePiece g in RunGameBoardObjects.GamePieces) {
            g.Piece.rigidbody.isKinematic = false;
            g.Piece.rigidbody.constraints = RigidbodyConstraints.None;
            if (g.LightningAnchor)
            {
                g.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target = null;
            }
        }

        GamePiece gp = RunGameBoardObjects.GamePieces.Find(g => g.Piece != null);
        // A pooled explosion effect is spawned where the first live piece sits.
        ObjectPoolManager.CreatePooled(RunGameBoardObjects.twoXExplosionPrefab, gp.Piece.position, Quaternion.identity);
        
        float currentExplsionPower = gp.Piece.GetComponent<ForceApplication>().explosionPower;

        // The piece's explosion power is raised to 1000000 for this one blast. The previous value
        // is kept so it can be put back after the wait.
        gp.Piece.GetComponent<ForceApplication>().explosionPower = 1000000;
        gp.Piece.GetComponent<ForceApplication>().Explode();

        GameState.ExplosionOccuring = true;
        GameState.ExplosionTimer = 15f;

        yield return new WaitForSeconds(5f);

        gp.Piece.GetComponent<ForceApplication>().explosionPower = currentExplsionPower;

        ResetGameBoard();
        ResetGameToPreGameState();
    }

    private void ResetGameBoard()
    {
        // Explosion and bomb flags are cleared first, so no explosion state carries over into the
        // next game.
        GameState.ExplosionOccuring = false;
        GameState.ExplosionTimer = 0f;
        GameState.BombBlockExplosionOccuring = false;
        // Only pieces that still have a Piece are processed.
        List<GamePiece> gps = RunGameBoardObjects.GamePieces.FindAll(g => g.Piece != null);
        foreach(GamePiece g in gps) {
            if (g.LightningAnchor)
            {
                g.LightningAnchor.GetComponent<SimpleLightningBoltMaster>().Target = null;
            }
            // Each piece is made kinematic again before it is destroyed, and BlocksDestroyed goes
            // down by one for each piece removed here.
            g.Piece.rigidbody.isKinematic = true;
            _runGameBoardUserFunctions.DestroyGamePiece(g);

            RunGameBoardObjects.BlocksDestroyed--;
        }
        // The boundaries are turned back on after the pieces are gone, undoing what BlockDrop and
        // ExplodeOut switched off.
        _boundriesGameBoard.gameObject.SetActiveRecursively(true);
    }

    /// <summary>
    /// The order matters: the current mode must be copied into _currentMode and
    /// ChallengeManager.GameMode before it is overwritten with MainMenu. Done the other way round,
    /// the stats and menu choice would see MainMenu.
    /// </summary>
    private void ResetGameToPreGameState()
    {
        _currentMode = GameState.CurrentGameMode;
        ChallengeManager.GameMode = GameState.CurrentGameMode;
        GameState.CurrentMovementSituation = GameState.MovementSituation.PreGame;
        GameState.CurrentGameMode = GameState.GameMode.MainMenu;
    }
    
    /// <summary>
    /// A gameMode of 1 swaps the game loop music for the main menu music. Any other value swaps the
    /// puzzle music and also clears the metal blocks.
    /// </summary>
    private void DisplayMainMenu(int gameMode)
    {
        GameState.CurrentMovementSituation = GameState.MovementSituation.PreGame;
        GameState.CurrentGameMode = GameState.GameMode.MainMenu;

        if (gameMode == 1)
        {
            Camera.mainCamera.GetComponent<ChangeMusic>().GameLoopToMainMenuMusic();
        }
        else
        {
            Camera.mainCamera.GetComponent<ChangeMusic>().PuzzleMusicToMainMenu();
            _runGameBoardPuzzle.ClearMetalBlocks();
        }

        ResetGameToPreGameState();

        ResetGameBoard();

        GameObject.Find("PowerUpHUDController").active = false;

        GameObject.Find("Game State Object").GetComponent<GameState>().SetModeMenu();

        // The menu hierarchy is turned on before its load coroutine starts, so the objects it
        // animates are active.
        _mainMenu.SetActiveRecursively(true);
        StartCoroutine(GameObject.Find("Panel (Parent)").GetComponent<MenuLoad>().LoadMainMenu(0.5f));
    }

    /// <summary>
    /// Records the finished mode in the summary, raises the high score if it was beaten, swaps the
    /// music, and then opens the game summary after a delay.
    /// </summary>
    private System.Collections.IEnumerator DisplayStatsScreen(int gameMode)
    {
        _gameSummaryLoad.SetCurrentMode(_currentMode);

        GameState.CurrentGameMode = GameState.GameMode.MainMenu;

        // The high score only moves when it is strictly beaten; a tie leaves it as it was.
        if (GameState.CurrentScore > GameState.HighScore) { GameState.HighScore = GameState.CurrentScore;	}

        if (gameMode == 1) {
			Camera.mainCamera.GetComponent<ChangeMusic>().GameLoopToMainMenuMusic();
		} else {
			Camera.mainCamera.GetComponent<ChangeMusic>().PuzzleMusicToMainMenu();
		}

        GameObject.Find("PowerUpHUDController").active = false;
        if (ChallengeManager.PlayingChallenge)
        { 
            // The challenge result is computed before the waits, from the final score.
            var challengeCompleteInfo = ChallengeManager.UpdateCurrentChallenge(GameState.CurrentScore);

            yield return new WaitForSeconds(.5f);

            // Started rather than yielded, so the following one-second wait overlaps the summary's
            // own 0.5-second load.
            StartCoroutine(GameObject.Find("Panel (Parent)").GetComponent<GameSummaryLoad>().LoadGameSummary(.5f));

            yield return new WaitForSeconds(1f);

            // The challenge tooltip is placed at the popup position inside the game summary panel,
            // which is why the summary has to be loading first.
            UIToolTipChallengeComplete.ShowText(challengeCompleteInfo, GameObject.Find("Panel (Game Summary)/FacebookPopupPosition").transform.position);
        }
        else
        {
            yield return new WaitForSeconds(.5f);

            StartCoroutine(GameObject.Find("Panel (Parent)").GetComponent<GameSummaryLoad>().LoadGameSummary(.5f));
        }

        // Runs only after the summary has been started, whichever branch was taken.
        GameObject.Find("Game State Object").GetComponent<GameState>().SetModeMenu();        
    }
}
