/*
 * A separate closed UITooltipPanel type, so it has its own instance and displayed flag.
 */
using UnityEngine;

public class UIToolTipChallenge : UITooltipPanel<UIToolTipChallenge> {
}
