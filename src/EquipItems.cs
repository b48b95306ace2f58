/*
 * On start, equips each listed item ID on this object's InvEquipment, adding one if absent, with a
 * random quality and level. Unknown IDs are logged and skipped, then the script removes itself.
 */
using UnityEngine;

/// <summary>
/// Example script that will auto-equip items using their IDs.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			var equip = GetComponent<InvEquipment>();
			if (equip == null) equip = gameObject.AddComponent<InvEquipment>();

			// _LastDoNotUse bounds the enum; integer Random.Range excludes its maximum, so quality
			// falls from 0 to that value minus one.
			int maxQuality = (int)InvGameItem.Quality._LastDoNotUse;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(id, baseItem);
					item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					equip.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		Destroy(this);
	}
}
