// Small working replacement for the NGUI example inventory (InvBaseItem, InvDatabase, InvGameItem, InvEquipment), written from the calls of EquipItems and EquipRandomItem.
using System.Collections.Generic;
using UnityEngine;

public class InvBaseItem {
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

// Every enabled database is in list; an item ID is (database index << 16) | item index.
public class InvDatabase : MonoBehaviour {
	public static List<InvDatabase> list = new List<InvDatabase>();
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static InvBaseItem FindByID(int id) {
		int db = id >> 16, index = id & 0xFFFF;
		if (db >= list.Count || index >= list[db].items.Count) return null;
		return list[db].items[index];
	}
}

public class InvGameItem {
	// Quality levels 0 to 11, cast from numbers by the callers.
	public enum Quality { }

	public int itemLevel = 1;
	public Quality quality;
	internal int id;
	internal InvBaseItem baseItem;

	public InvGameItem(int id, InvBaseItem baseItem) {
		this.id = id;
		this.baseItem = baseItem;
	}
}

// The items worn; equipping one already worn replaces it.
public class InvEquipment : MonoBehaviour {
	List<InvGameItem> mItems = new List<InvGameItem>();

	public void Equip(InvGameItem item) {
		mItems.RemoveAll(worn => worn.baseItem == item.baseItem);
		mItems.Add(item);
	}
}
