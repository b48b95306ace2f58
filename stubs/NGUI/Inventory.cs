// Stand-in for NGUI's inventory example base classes (InvBaseItem, InvGameItem, InvDatabase, InvEquipment, UIItemSlot, UIItemStorage), written from the game's example scripts that use them.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem {
	public enum Slot { None, Head, LeftHand, RightHand, Feet }
	public int id;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 1;
	// Put on the slot's InvAttachmentPoint while the item is equipped.
	public GameObject attachment;
}

[System.Serializable]
public class InvGameItem {
	public enum Quality { Plain, Fine, Rare, Unique, _LastDoNotUse }
	public Quality quality;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem baseItem) { this.baseItem = baseItem; }

	public InvBaseItem baseItem { get; }
	public string name { get { return baseItem.name + " (" + quality + ")"; } }
}

// A scene's list of base items; FindByID looks through every database.
public class InvDatabase : MonoBehaviour {
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

	public static InvBaseItem FindByID(int id) {
		foreach (InvDatabase db in list)
			foreach (InvBaseItem item in db.items)
				if (item.id == id) return item;
		return null;
	}
}

// One item per slot. A change of slot calls Attach on the game's InvAttachmentPoints of that slot under this object.
public class InvEquipment : MonoBehaviour {
	Dictionary<InvBaseItem.Slot, InvGameItem> worn = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	public InvGameItem GetItem(InvBaseItem.Slot slot) {
		worn.TryGetValue(slot, out InvGameItem item);
		return item;
	}

	// Returns what the slot held; an item made for another slot (or any item for None) is handed back unchanged.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item) {
		if (slot == InvBaseItem.Slot.None || item != null && item.baseItem.slot != slot) return item;
		InvGameItem old = GetItem(slot);
		worn[slot] = item;
		foreach (MonoBehaviour point in GetComponentsInChildren<MonoBehaviour>()) {
			System.Type t = point.GetType();
			if (t.Name == "InvAttachmentPoint" && slot.Equals(t.GetField("slot").GetValue(point)))
				t.GetMethod("Attach").Invoke(point, new object[] { item != null ? item.baseItem.attachment : null });
		}
		return old;
	}

	public bool Equip(InvGameItem item) {
		if (item.baseItem.slot == InvBaseItem.Slot.None) Debug.LogWarning(item.name + " has no slot to be worn in");
		return Replace(item.baseItem.slot, item) != item;
	}
}

// A click puts the held item into the slot and holds what was there (one item is held at a time). The label shows the slot's item, else its own first text.
public abstract class UIItemSlot : MonoBehaviour {
	public UILabel label;
	string emptyText;

	public static InvGameItem held { get; private set; }

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	void Start() { if (label != null) emptyText = label.text; }

	void OnClick() { held = Replace(held); }

	void Update() { if (label != null) label.text = observedItem != null ? observedItem.name : emptyText; }
}

// Numbered places, each empty until something is put there.
public class UIItemStorage : MonoBehaviour {
	Dictionary<int, InvGameItem> places = new Dictionary<int, InvGameItem>();

	public InvGameItem GetItem(int slot) {
		places.TryGetValue(slot, out InvGameItem item);
		return item;
	}

	public InvGameItem Replace(int slot, InvGameItem item) {
		InvGameItem old = GetItem(slot);
		places[slot] = item;
		return old;
	}
}
