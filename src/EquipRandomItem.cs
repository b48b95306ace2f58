/*
 * On click, equips a random item from the first database's list with random quality and level;
 * without equipment or with an empty list it does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple example script showing how the inventory can store and equip items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		List<InvBaseItem> list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		int maxQuality = (int)InvGameItem.Quality._LastDoNotUse;
		int id = Random.Range(0, list.Count);
		InvBaseItem item = list[id];

		// The list position is passed as the item ID.
		InvGameItem gi = new InvGameItem(id, item);
		gi.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		gi.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
		equipment.Equip(gi);
	}
}
