using UnityEngine;

/// <summary>
/// Attach this script to a button to create and equip random items when it's clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		var armor = InvDatabase.list[0].items;
		if (armor.Count == 0) return;

		int qualityMax = 12;
		int armorIndex = Random.Range(0, armor.Count);
		InvBaseItem baseItem = armor[armorIndex];

		InvGameItem item = new InvGameItem(armorIndex, baseItem);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityMax);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		equipment.Equip(item);
	}
}
