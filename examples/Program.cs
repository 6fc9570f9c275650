// Example program for the game's components that no view holds: MouseLook_ease (drag to turn),
// the NGUI example inventory (EquipItems, EquipRandomItem, UIEquipmentSlot) and Test (its
// on-screen button posts joinnetgame to the game-server stand-in at localhost:60043).
using System;
using UnityEngine;

public static class ExampleScene
{
	// Creates the example's objects in the scene; frames run them.
	public static void Build ()
	{
		// Drag anywhere above the bottom 100 pixels to turn it; its label tells its heading.
		GameObject look = new GameObject("LookObject");
		look.AddComponent<MouseLook_ease>();
		look.AddComponent<UILabel>();
		look.AddComponent<HeadingLabel>();

		// The item kinds (database 0: full item ID = id16).
		InvDatabase db = new GameObject("ItemDatabase").AddComponent<InvDatabase>();
		db.databaseID = 0;
		db.items.Add(new InvBaseItem { id16 = 1, name = "Iron Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 1, maxItemLevel = 10 });
		db.items.Add(new InvBaseItem { id16 = 2, name = "Oak Shield", slot = InvBaseItem.Slot.Shield, minItemLevel = 1, maxItemLevel = 10 });
		db.items.Add(new InvBaseItem { id16 = 3, name = "Leather Armor", slot = InvBaseItem.Slot.Body, minItemLevel = 5, maxItemLevel = 20 });
		db.items.Add(new InvBaseItem { id16 = 4, name = "Swift Boots", slot = InvBaseItem.Slot.Boots, minItemLevel = 10, maxItemLevel = 30 });

		// The character's equipment: sword and shield equipped at start, one labelled slot per
		// kind of item so `show` tells what is worn.
		GameObject hero = new GameObject("Equipment");
		InvEquipment equipment = hero.AddComponent<InvEquipment>();
		hero.AddComponent<EquipItems>().itemIDs = new int[] { 1, 2 };
		foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body, InvBaseItem.Slot.Boots })
		{
			GameObject go = new GameObject("Slot_" + slot);
			go.transform.parent = hero.transform;
			UIEquipmentSlot ui = go.AddComponent<UIEquipmentSlot>();
			ui.equipment = equipment;
			ui.slot = slot;
			ui.label = go.AddComponent<UILabel>();
		}

		// `click Bt_EquipRandom` equips a random item of the database.
		new GameObject("Bt_EquipRandom").AddComponent<EquipRandomItem>().equipment = equipment;

		// Test, between its two points; `gui 测试` presses its on-screen button.
		GameObject trans1 = new GameObject("Trans1");
		trans1.transform.position = new Vector3(0f, 0f, 0f);
		GameObject trans2 = new GameObject("Trans2");
		trans2.transform.position = new Vector3(10f, 0f, 0f);
		GameObject testObject = new GameObject("Test");
		testObject.transform.position = new Vector3(5f, 0f, 3f);
		Test test = testObject.AddComponent<Test>();
		test.trans1 = trans1.transform;
		test.trans2 = trans2.transform;
	}
}

// Writes the object's heading into its label, so `show` tells how far a drag has turned it.
public class HeadingLabel : MonoBehaviour
{
	void LateUpdate ()
	{
		GetComponent<UILabel>().text = "heading " + transform.eulerAngles.y.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
	}
}

public static class ExampleProgram
{
	public static void Main ()
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Console.InputEncoding = System.Text.Encoding.UTF8;
		ExampleScene.Build();
		PlayerLoop.Out.WriteLine("Commands: drag 100 300 400 300 | click Bt_EquipRandom | gui 测试 | show | wait 1 | quit");
		PlayerLoop.Run(Console.In);
	}
}
