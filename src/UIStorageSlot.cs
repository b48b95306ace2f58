using UnityEngine;

/// <summary>
/// Item slots are where you will drop items in order to equip them.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	/// <summary>
	/// With no storage the slot shows nothing and Replace returns the item unchanged.
	/// </summary>
	public UIItemStorage storage;
	/// <summary>
	/// Index into the storage.
	/// </summary>
	public int slot;

	// Retrieve the item from the storage using the current slot index
	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	// Store the item in the storage
	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
