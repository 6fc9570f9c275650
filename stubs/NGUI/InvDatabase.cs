// Stand-in for NGUI's example inventory InvDatabase: a scene's list of item kinds, found by full item ID.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mList = new List<InvDatabase>();

	// The high 16 bits of the full IDs of this database's items.
	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The databases of the active objects, in the order they became active.
	public static List<InvDatabase> list
	{
		get
		{
			mList.RemoveAll(db => db == null);
			return mList;
		}
	}

	void OnEnable () { if (!mList.Contains(this)) mList.Add(this); }
	void OnDisable () { mList.Remove(this); }

	// A full ID is (databaseID << 16) | id16.
	public static InvBaseItem FindByID (int id)
	{
		int dbID = (id >> 16) & 0xFFFF;
		int itemID = id & 0xFFFF;
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items)
				if (item != null && item.id16 == itemID) return item;
		}
		return null;
	}
}
