/*
 * Turns taps on help and shop buttons into tooltips without stopping those buttons from scrolling.
 * The Inspector value functionName picks one fixed text in OnClick, shown through UITooltip at
 * this object's position, or through UIToolTipFacebook near the title sprite, each with an
 * identifier string as the third argument. Press and drag events are passed on to the nearest
 * UIDraggablePanel among the parents, found once in Start.
 */
using UnityEngine;

public class ToolTipShow : MonoBehaviour {
    /// <summary>
    /// Must match a case label in OnClick exactly; any other value makes a click do nothing.
    /// </summary>
    public string functionName;
    /// <summary>
    /// Text for the two help cases, set per button; left unset, the empty default is what gets
    /// shown.
    /// </summary>
    public string displayText = string.Empty;

    /// <summary>
    /// Stays null when no draggable panel is found among the parents, and press and drag forwarding
    /// is then skipped.
    /// </summary>
    private UIDraggablePanel _draggablePanel = null;

    void Start() {
        if (_draggablePanel == null) {
            _draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
    }

    /// <summary>
    /// Forwarding the press lets the panel start or end a drag that begins on this button; skipped
    /// while the component is disabled or the object inactive.
    /// </summary>
    void OnPress(bool pressed) {
        if (enabled && NGUITools.GetActive(gameObject) && _draggablePanel != null) {
            _draggablePanel.Press(pressed);
        }
    }

    /// <summary>
    /// Each drag delta moves the enclosing panel, so swiping across a button still scrolls the
    /// list.
    /// </summary>
    void OnDrag(Vector2 delta) {
        if (enabled && NGUITools.GetActive(gameObject) && _draggablePanel != null) {
            _draggablePanel.Drag(delta);
        }
    }
    
	/// <summary>
	/// Most items have a plain label and a TooltipShop_ label that fall through to the same text,
	/// so the same explanation appears wherever the button sits.
	/// </summary>
	void OnClick() {
        switch (functionName) {
            case "Tooltiprandomize":
            case "TooltipShop_randomize":
                UITooltip.ShowText("[A1C9DF]RANDOMIZE[-] \n\nShuffles all game \npieces that are \nin play.\n\n\nTap to close.", transform.position, "randomize"); 
            break;
            case "Tooltipnuke":
            case "TooltipShop_nuke":
                UITooltip.ShowText("[A1C9DF]NUKE[-] \n\nDetonate a nuke \nthat completely \nwipes the game \nboard.\n\n\nTap to close.", transform.position, "nuke"); 
            break;
            case "Tooltipblackhole":
            case "TooltipShop_blackhole":
                UITooltip.ShowText("[A1C9DF]BLACK HOLE[-] \n\nCreates a black \nhole that sucks in \nall blocks, creating \na new game board.\n\n\nTap to close.", transform.position, "blackhole"); 
            break;
            case "Tooltipbombblock":
            case "TooltipShop_bombblock":
                UITooltip.ShowText("[A1C9DF]BLAST[-] \n\nExplodes all blocks \nsurrounding the \nblock you choose.\n\n\nTap to close.", transform.position, "bombblock"); 
            break;
            case "Tooltipclearonecolor":
            case "TooltipShop_clearonecolor":
                UITooltip.ShowText("[A1C9DF]CLEAR 1 COLOR[-] \n\nWipes the selected \ncolored blocks from \nthe game board.\n\n\nTap to close.", transform.position, "clearonecolor"); 
            break;
            case "Tooltipfireblock":
            case "TooltipShop_fireblock":
                UITooltip.ShowText("[A1C9DF]FIRE BLOCK[-] \n\nIgnite a block and \nstart a chain reaction \nin desired direction, \nexploding all blocks \nin a line.\n\n\nTap to close.", transform.position, "fireblock"); 
            break;
            case "Tooltipmysteryblock":
            case "TooltipShop_mysteryblock":
                UITooltip.ShowText("[A1C9DF]MYSTERY BLOCK[-] \n\nIt could be anything! \nA power up, or a \ndead block. \nProceed with caution!\n\n\nTap to close.", transform.position, "mysteryblock"); 
            break;
            case "Tooltipscoremultiplier":
            case "TooltipShop_scoremultiplier":
                UITooltip.ShowText("[A1C9DF]SCORE MULTIPLIER[-] \n\nDouble the score \nyou get for a \nlimited time.\n\n\nTap to close.", transform.position, "scoremultiplier"); 
            break;
            case "Tooltiptimebonus":
            case "TooltipShop_timebonus":
                UITooltip.ShowText("[A1C9DF]TIME BONUS[-] \n\nAllows for extra play \ntime in timed mode. \nLonger play means \nhigher score.\n\n\nTap to close.", transform.position, "timebonus"); 
            break;
			case "Tooltipxblock":
			case "TooltipShop_xblock":
                UITooltip.ShowText("[A1C9DF]X BLOCK[-] \n\nExplodes all blocks \nin an X shape from \nselected block.\n\n\nTap to close.", transform.position, "xblock"); 
			break;
            // The title sprite is looked up by name, and this line throws if no active object
            // named Sprite (Title_VEX) exists.
            case "TooltipFaceBook":
                Vector3 vexBlocksTitleLocation = GameObject.Find("Sprite (Title_VEX)").transform.position;
                // Moved 0.1 units along negative z from the title's position before the tooltip is
                // shown there.
                vexBlocksTitleLocation.z -= 0.1f;

                UIToolTipFacebook.ShowText("[A1C9DF]Facebook Login[-] \n\nLogging into Facebook will enable Challenge and Co-op matches with your Facebook friends.\n\nLog into Facebook and we will give you \n30 FREE POWER UPS!\n\n\n\nOr Tap Here to Close", vexBlocksTitleLocation, "FacebookBlock"); 
            break;
            // Game-mode cases have no shop label, except arcade, which also answers to
            // TooltipShop_arcademode.
            case "TooltipTimed":
                UITooltip.ShowText("[A1C9DF]TIMED MODE[-] \n\nGet as high a score as\npossible before your time\nruns out!\n\nChallenge Facebook Friends\nfor more COINS!\n\n\nTap to close.", transform.position, "GameModeTimed"); 
            break;
            case "TooltipFreePlay":
                UITooltip.ShowText("[A1C9DF]FREE PLAY MODE[-] \n\nPlay as long as you can!\nThe game gets more\ndifficult as you play!\n\nChallenge Facebook Friends\nfor more COINS!\n\n\nTap to close.", transform.position, "GameModeFreePlay"); 
            break;
            case "TooltipArcade":
            case "TooltipShop_arcademode":
                UITooltip.ShowText("[A1C9DF]ARCADE MODE[-] \n\nDo not let the levels fill up\nwith blocks or your game\nwill be over!\n\nLevels get progressivly\nharder!\n\nChallenge Facebook Friends\nfor more COINS!\n\n\nTap to close.", transform.position, "GameModeArcade"); 
            break;
            case "TooltipPuzzle":
                UITooltip.ShowText("[A1C9DF]PUZZLE MODE[-] \n\nRotate your phone,\nuse supplied Power Ups,\nand destroy blocks.\n\nCan you solve these\npuzzles?\n\n\nTap to close.", transform.position, "GameModePuzzle"); 
            break;
            // Same draw-mode and tap-mode text as the pause-menu help button.
            case "TooltipBlockSelection_Help":
                UITooltip.ShowText("[A1C9DF]Draw Mode[-]\nTap and hold block \nto select\nDraw out chains \nto adjacent blocks\n\n[A1C9DF]Tap Mode[-]\nTap block to \nselect.\nTap adjacent block \nto continue chain.\n\nTap to close.", transform.position, "QuestionBlock");
            break;
            // The three coin cases differ only in the amount shown and the identifier.
            case "TooltipCoin1":
                UITooltip.ShowText("[A1C9DF]2500 COINS[-] \n\nGet coins to purchase\nPower Ups and unlock\nLevel Packs!\n\n\nTap to close.", transform.position, "CoinsBlock1");
            break;
            case "TooltipCoin2":
                UITooltip.ShowText("[A1C9DF]25000 COINS[-] \n\nGet coins to purchase\nPower Ups and unlock\nLevel Packs!\n\n\nTap to close.", transform.position, "CoinsBlock2");
            break;
            case "TooltipCoin3":
                UITooltip.ShowText("[A1C9DF]75000 COINS[-] \n\nGet coins to purchase\nPower Ups and unlock\nLevel Packs!\n\n\nTap to close.", transform.position, "CoinsBlock3");
            break;
            case "TooltipRateVexBlocks":
                UITooltip.ShowText("[A1C9DF]RATE US[-] \n\nIf you like Vex Blocks,\ngive us a positive review\nand earn 500 FREE COINS.\n\nIf you do not like\nVex Blocks, tell us why\nfor 10 FREE COINS\n\n\nTap to close.", transform.position, "RateUs"); 
            break;
            case "TooltipFacebookPost":
                UITooltip.ShowText("[A1C9DF]FACEBOOK POST[-] \n\nSend a post to your\nFacebook stream and earn\n500 FREE COINS!\n\n\nTap to close.", transform.position, "FacebookBlock"); 
            break;
            case "TooltipTwitterPost":
                UITooltip.ShowText("[A1C9DF]TWITTER POST[-] \n\nSend a post to your\nTwitter account and earn\n FREE COINS\n\n\nTap to close.", transform.position, "TwitterBlock"); 
            break;
			// Pack2 and Packs 3 to 7 share one text and differ only in the identifier,
			// PuzzleBlock2 versus PuzzleBlock3.
			case "TooltipShop_Pack2":
				UITooltip.ShowText("[A1C9DF]PUZZLE MODE[-] \n\nRotate your phone,\nuse supplied Power Ups,\nand destroy blocks.\n\nCan you solve these\nALL NEW puzzles?\n\n\nTap to close.", transform.position, "PuzzleBlock2");
			break;
			case "TooltipShop_Pack3":
			case "TooltipShop_Pack4":
			case "TooltipShop_Pack5":
			case "TooltipShop_Pack6":
			case "TooltipShop_Pack7":
				UITooltip.ShowText("[A1C9DF]PUZZLE MODE[-] \n\nRotate your phone,\nuse supplied Power Ups,\nand destroy blocks.\n\nCan you solve these\nALL NEW puzzles?\n\n\nTap to close.", transform.position, "PuzzleBlock3");
			break;
            // Both help cases show the Inspector displayText instead of a fixed string, so each
            // button can carry its own help.
            case "TooltipChallenge_Help":
                 UITooltip.ShowText(displayText, transform.position, "QuestionBlock"); 
            break;

            case "TooltipCoOp_Help":
                 UITooltip.ShowText(displayText, transform.position, "QuestionBlock"); 
            break;
        }
	}
}
