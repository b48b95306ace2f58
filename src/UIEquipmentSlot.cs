using UnityEngine;

/// <summary>
/// Item slots are where you will drop items in order to equip them.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	/// <summary>
	/// The equipment slot this UI slot shows and fills.
	/// </summary>
	public InvBaseItem.Slot slot;

	// Retrieve the item from the equipment
	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	// Try to equip the item
	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment the item is returned unchanged.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
