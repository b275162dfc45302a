/*
 * As a distinct closed generic, it keeps its own static instance and displayed flag.
 */
using UnityEngine;

public class UIToolTipFacebook : UITooltipPanel<UIToolTipFacebook> {
}
