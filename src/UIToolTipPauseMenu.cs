/*
 * Its own UITooltipPanel closure, which ToolTipPauseMenuHide hides through ShowText(null).
 */
using UnityEngine;

public class UIToolTipPauseMenu : UITooltipPanel<UIToolTipPauseMenu> {
}
