/*
 * Its own closed UITooltipPanel type gives it a separate instance and toolTipDisplayed flag.
 */
using UnityEngine;

public class UIToolTipChallengeComplete : UITooltipPanel<UIToolTipChallengeComplete> {
}
