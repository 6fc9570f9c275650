// Stand-in for NGUI's example inventory UIItemSlot: a slot on the screen naming the item it observes.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	// Where the observed item's name, quality and level are written (nothing when empty).
	public UILabel label;

	protected abstract InvGameItem observedItem { get; }

	// Puts the item into what the slot observes and returns what it replaced.
	protected abstract InvGameItem Replace (InvGameItem item);

	void Update ()
	{
		if (label == null) return;
		InvGameItem item = observedItem;
		label.text = (item != null && item.baseItem != null) ?
			item.baseItem.name + " (" + item.quality + ", level " + item.itemLevel + ")" : "";
	}
}
