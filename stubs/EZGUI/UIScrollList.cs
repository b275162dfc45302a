// Small working replacement for EZ GUI's UIScrollList and IUIListObject, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public interface IUIListObject {
	GameObject gameObject { get; }
}

// Items hang under the list in the order added.
public class UIScrollList : MonoBehaviour {
	class Item : IUIListObject {
		public GameObject gameObject { get; set; }
	}

	List<IUIListObject> mItems = new List<IUIListObject>();

	public IUIListObject AddItem(GameObject go) {
		go.transform.parent = transform;
		Item item = new Item { gameObject = go };
		mItems.Add(item);
		return item;
	}

	public void ClearList(bool destroy) {
		foreach (IUIListObject item in mItems) {
			if (item.gameObject == null) continue;
			if (destroy) Object.Destroy(item.gameObject);
			else item.gameObject.transform.parent = null;
		}
		mItems.Clear();
	}
}
