/*
 * A separate UITooltipPanel closure, so it has its own static instance and toolTipDisplayed flag.
 */
using UnityEngine;

public class UIToolTipRateUs : UITooltipPanel<UIToolTipRateUs> {
}
