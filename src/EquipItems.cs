/*
 * When the object starts, equips the items listed in itemIDs, adding an InvEquipment component if
 * none exists. The component then removes itself.
 */
using UnityEngine;

/// <summary>
/// Equip items specified in the inspector. Useful for testing
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
    public int[] itemIDs;

    void Start()
    {
        if (itemIDs != null && itemIDs.Length > 0)
        {
            InvEquipment equipment = GetComponent<InvEquipment>();
            if (equipment == null) equipment = gameObject.AddComponent<InvEquipment>();

            // Random.Range with int bounds excludes the upper one, so quality is drawn from 0 to
            // 11.
            int itemQualityCount = 12;

            for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
            {
                int itemID = itemIDs[i];
                InvBaseItem baseItem = InvDatabase.FindByID(itemID);

                if (baseItem != null)
                {
                    InvGameItem item = new InvGameItem(itemID, baseItem);
                    item.quality = (InvGameItem.Quality)Random.Range(0, itemQualityCount);
                    item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
                    equipment.Equip(item);
                }
                else Debug.LogWarning("Can't resolve the item ID of " + itemID);
            }
        }
        // Also reached when itemIDs is null or empty, so this component always removes itself
        // after its first Start.
        Destroy(this);
    }
}
