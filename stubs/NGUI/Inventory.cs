// Stand-in for NGUI's inventory example base classes (InvBaseItem, InvGameItem, InvDatabase, InvEquipment, UIItemSlot, UIItemStorage).
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem {
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }
	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
	public Color color = Color.white;
	public UIAtlas iconAtlas;
	public string iconName = "";
}

[System.Serializable]
public class InvGameItem {
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Magical, Legendary, _LastDoNotUse }
	int mBaseItemID;
	InvBaseItem mBaseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id) { mBaseItemID = id; }
	public InvGameItem(int id, InvBaseItem bi) { mBaseItemID = id; mBaseItem = bi; }

	public int baseItemID { get { return mBaseItemID; } }
	public InvBaseItem baseItem { get { if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID); return mBaseItem; } }
	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }
}

// An item id is (databaseID << 16) | id16.
public class InvDatabase : MonoBehaviour {
	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();
	public UIAtlas iconAtlas;

	public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

	InvBaseItem GetItem(int id16) {
		foreach (InvBaseItem item in items) if (item.id16 == id16) return item;
		return null;
	}

	public static InvBaseItem FindByID(int id32) {
		foreach (InvDatabase db in list) if (db.databaseID == (id32 >> 16)) return db.GetItem(id32 & 0xFFFF);
		return null;
	}
}

// Keeps one item per slot; on Replace it calls Attach(prefab) on the InvAttachmentPoint components (found by name, under this object) of that slot.
public class InvEquipment : MonoBehaviour {
	InvGameItem[] mItems;
	MonoBehaviour[] mAttachments;

	public InvGameItem[] equippedItems { get { return mItems; } }

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item) {
		InvBaseItem baseItem = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None) {
			if (item != null) Debug.LogWarning("Can't equip \"" + item.name + "\" because it doesn't specify an item slot");
			return item;
		}
		if (baseItem != null && baseItem.slot != slot) return item;
		if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];
		InvGameItem prev = mItems[(int)slot - 1];
		mItems[(int)slot - 1] = item;
		if (mAttachments == null) mAttachments = System.Array.FindAll(GetComponentsInChildren<MonoBehaviour>(), m => m.GetType().Name == "InvAttachmentPoint");
		foreach (MonoBehaviour ip in mAttachments) {
			System.Type t = ip.GetType();
			if (!slot.Equals(t.GetField("slot").GetValue(ip))) continue;
			GameObject go = (GameObject)t.GetMethod("Attach").Invoke(ip, new object[] { baseItem != null ? baseItem.attachment : null });
			if (baseItem != null && go != null) {
				Renderer ren = go.GetComponent<Renderer>();
				if (ren != null) ren.material.color = baseItem.color;
			}
		}
		return prev;
	}

	public bool Equip(InvGameItem item) {
		if (item == null) return false;
		InvBaseItem baseItem = item.baseItem;
		if (baseItem != null) return Replace(baseItem.slot, item) != item;
		Debug.LogWarning("Can't resolve the item ID of " + item.baseItemID);
		return false;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot) {
		int index = (int)slot - 1;
		return slot != InvBaseItem.Slot.None && mItems != null && index < mItems.Length ? mItems[index] : null;
	}
}

// A click picks the slot's item up (or drops the carried one); a drag picks it up; a drop swaps the carried item in. One item is carried at a time (static). Update shows the observed item on icon/label.
public abstract class UIItemSlot : MonoBehaviour {
	public UISprite icon;
	public UILabel label;
	InvGameItem mItem;
	string mText = "";
	static InvGameItem mDraggedItem;

	public static InvGameItem draggedItem { get { return mDraggedItem; } }

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	protected void OnClick() {
		if (mDraggedItem != null) OnDrop(null);
		else if (mItem != null) mDraggedItem = Replace(null);
	}

	protected void OnDrag(Vector2 delta) {
		if (mDraggedItem == null && mItem != null) mDraggedItem = Replace(null);
	}

	protected void OnDrop(GameObject go) { mDraggedItem = Replace(mDraggedItem); }

	protected virtual void Update() {
		InvGameItem i = observedItem;
		if (mItem == i) return;
		mItem = i;
		InvBaseItem baseItem = i != null ? i.baseItem : null;
		if (label != null) {
			if (string.IsNullOrEmpty(mText)) mText = label.text;
			label.text = (i != null ? i.name : null) ?? mText;
		}
		if (icon != null) {
			if (baseItem == null || baseItem.iconAtlas == null) icon.enabled = false;
			else { icon.atlas = baseItem.iconAtlas; icon.spriteName = baseItem.iconName; icon.enabled = true; }
		}
	}
}

// Holds maxItemCount places (null = empty). Its slot UI is the game's UIStorageSlot, set up by the scene.
public class UIItemStorage : MonoBehaviour {
	public int maxItemCount = 8;
	List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> items { get { while (mItems.Count < maxItemCount) mItems.Add(null); return mItems; } }

	public InvGameItem GetItem(int slot) { return slot < items.Count ? mItems[slot] : null; }

	public InvGameItem Replace(int slot, InvGameItem item) {
		if (slot >= maxItemCount) return item;
		InvGameItem prev = items[slot];
		mItems[slot] = item;
		return prev;
	}
}
