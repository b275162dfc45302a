using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Randomly selects an item from the first database and equips it.
/// Used by the Inventory Demo.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
    public InvEquipment equipment;

    void OnClick()
    {
        // Does nothing when no equipment is assigned or the first database has no items.
        if (equipment == null) return;

        // Only the first database is used, so InvDatabase.list must have at least one entry.
        List<InvBaseItem> items = InvDatabase.list[0].items;
        if (items.Count == 0) return;

        int itemQualityCount = 12;

        // Integer Random.Range excludes items.Count, so the index is always valid.
        int itemIndex = Random.Range(0, items.Count);
        InvBaseItem baseItem = items[itemIndex];
        InvGameItem item = new InvGameItem(itemIndex, baseItem);
        // Integer Random.Range excludes 12, so quality is 0 to 11.
        item.quality = (InvGameItem.Quality)Random.Range(0, itemQualityCount);
        item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
        equipment.Equip(item);
    }
}
