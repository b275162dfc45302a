using UnityEngine;

/// <summary>
/// The plain tooltip window, with statics separate from every other UITooltipPanel closure.
/// </summary>
public class UITooltip : UITooltipPanel<UITooltip> {
}
