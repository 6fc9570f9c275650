// Stand-in for NGUI's example inventory InvBaseItem: one kind of item in an InvDatabase.
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	// Where on the character an item of this kind is worn.
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	// Its ID within its database (the low 16 bits of a full item ID).
	public int id16;
	public string name;
	public Slot slot = Slot.None;

	// Range of the levels a game item of this kind gets.
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}
