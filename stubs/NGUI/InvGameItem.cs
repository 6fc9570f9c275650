// Stand-in for NGUI's example inventory InvGameItem: one item a character holds, of a base kind.
using UnityEngine;

[System.Serializable]
public class InvGameItem
{
	// Twelve grades, worst first.
	public enum Quality { Broken, Poor, Worn, Common, Sturdy, Fine, Polished, Superior, Enchanted, Rare, Epic, Legendary }

	// The ID it was made from, and the kind it is.
	public readonly int id;
	public readonly InvBaseItem baseItem;

	public Quality quality = Quality.Common;
	public int itemLevel = 1;

	public InvGameItem (int id, InvBaseItem bi)
	{
		this.id = id;
		baseItem = bi;
	}
}
