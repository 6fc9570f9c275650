// Jobs J35–J39: the components the scenes use (main scene) and the example program's scene.
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own run, the main scene through Game or the example scene through Example,
/// and ends it with using, so no test sees another's objects; Game.cs turns off parallel test runs
/// for the assembly.
/// </summary>
public class ComponentsTests
{
	// A fresh run of the example program (examples/), its output captured.
	sealed class Example : IDisposable
	{
		/// <summary>
		/// Collects everything PlayerLoop prints while this example runs, so J38 can search the log
		/// afterwards.
		/// </summary>
		public readonly StringWriter Output = new StringWriter();

		public Example()
		{
			GameServer.Server.Start(60043);
			PlayerLoop.Reset();
			PlayerLoop.Out = Output;
			ExampleScene.Build();
			PlayerLoop.Execute("wait 0.1");
		}

		/// <summary>
		/// Resets the loop and points output back at the console, so a later test that captures
		/// nothing still prints somewhere.
		/// </summary>
		public void Dispose()
		{
			PlayerLoop.Reset();
			PlayerLoop.Out = Console.Out;
		}
	}

	/// <summary>
	/// The mini-map viewport tracks the top-left anchor. Moving the anchor 100 left and 48 up on
	/// the 800x480 screen takes 100/800 = 0.125 off x, adds 0.125 to width and adds 48/480 = 0.1 to
	/// height.
	/// </summary>
	[Fact]
	public void J35_MiniMapRectFollowsMarkers()
	{
		using (new Game())
		{
			Camera map = Game.Get<Camera>("LittleMapCamera");
			Rect before = map.rect;
			GameObject.Find("UI Root/TopLeft").transform.localPosition += new Vector3(-100f, 48f, 0f);
			// One frame lets the mini-map read the moved anchor and recompute its rect.
			PlayerLoop.Frame();
			// The UI camera maps one unit to one pixel on the 800x480 screen.
			Assert.Equal(before.x - 100f / Screen.width, map.rect.x, 4);
			Assert.Equal(before.width + 100f / Screen.width, map.rect.width, 4);
			Assert.Equal(before.height + 48f / Screen.height, map.rect.height, 4);
			// Camera.rect measures y from the bottom edge, so growing upward changes the height
			// only.
			Assert.Equal(before.y, map.rect.y, 4);
		}
	}

	[Fact]
	public void J36_DragTurnsTheObjectWithEasing()
	{
		using (new Example())
		{
			Transform look = GameObject.Find("LookObject").transform;
			// Read straight after the drag, before the easing has caught up.
			PlayerLoop.Execute("drag 100 300 400 300");
			float during = look.eulerAngles.y;
			PlayerLoop.Execute("wait 1");
			float later = look.eulerAngles.y;
			PlayerLoop.Execute("wait 3");
			// Turned about half way during the drag (its finger moves 30 px a frame), more after it,
			// in ever smaller steps toward speed × 1/30 s × 300 px = 70°.
			Assert.InRange(during, 20f, 40f);
			Assert.InRange(later, during + 10f, 70f);
			Assert.True(look.eulerAngles.y > later);
			// Precision 0 rounds both values to whole degrees, so after the last wait the angle
			// must be within half a degree of 70.
			Assert.Equal(70f, look.eulerAngles.y, 0);
		}
	}

	[Fact]
	public void J37_EquipItemsAtStartAndRandomItemOnClick()
	{
		using (new Example())
		{
			InvEquipment equipment = Game.Get<InvEquipment>("Equipment");
			Assert.Equal("Iron Sword", equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
			Assert.Equal("Oak Shield", equipment.GetItem(InvBaseItem.Slot.Shield).baseItem.name);
			Assert.Null(equipment.GetItem(InvBaseItem.Slot.Body));

			// A copy, so a slot changed in place in the array still counts as a difference.
			InvGameItem[] before = (InvGameItem[])equipment.equippedItems.Clone();
			PlayerLoop.Execute("click Bt_EquipRandom");
			InvGameItem[] after = equipment.equippedItems;
			int slot = -1;
			// The first differing slot is recorded. A second one fails the Assert.Equal(-1, slot).
			// If nothing changed, slot stays -1 and after[-1] throws, which also fails the test.
			for (int i = 0; i < after.Length; i++)
			{
				if (after[i] != before[i])
				{
					Assert.Equal(-1, slot);
					slot = i;
				}
			}
			InvGameItem equipped = after[slot];
			// The slot index cast to the enum names the label, e.g. a new weapon must show up as
			// Equipment/Slot_Weapon text="<its name>.
			Assert.Contains("Equipment/Slot_" + (InvBaseItem.Slot)slot + " text=\"" + equipped.baseItem.name, Show());
		}
	}

	[Fact]
	public void J38_TestButtonLogsTheServersReply()
	{
		using (Example example = new Example())
		{
			// Triggers the example's GUI button by its caption. The reply is logged by the time
			// Execute returns.
			PlayerLoop.Execute("gui 测试");
			// The server stand-in knows no "testplayer0001" and says so.
			Assert.Contains("[log] 用户不存在！", example.Output.ToString());
		}
	}

	[Fact]
	public void J39_PlayerPrefsXTypedArraysVector3AndDefaults()
	{
		// Starts from empty prefs, so keys left by other tests cannot fake a result. Prefs are
		// wiped again at the end.
		PlayerPrefs.DeleteAll();
		Assert.True(PlayerPrefsX.SetIntArray("J39i", 3, -1, 40));
		Assert.True(PlayerPrefsX.SetFloatArray("J39f", 0.5f, 2.25f));
		Assert.True(PlayerPrefsX.SetBoolArray("J39b", true, false));
		Assert.True(PlayerPrefsX.SetStringArray("J39s", "a|b", "c"));
		// The overload with ';' joins and splits on that character instead. Reading it back needs
		// the same separator.
		Assert.True(PlayerPrefsX.SetStringArray("J39c", ';', "x", "y"));
		Assert.True(PlayerPrefsX.SetVector3("J39v", new Vector3(1f, -2.5f, 3f)));
		// Nothing to store gives false, and the key stays missing, as the empty read below shows.
		Assert.False(PlayerPrefsX.SetIntArray("J39e"));

		Assert.Equal(new[] { 3, -1, 40 }, PlayerPrefsX.GetIntArray("J39i"));
		Assert.Equal(new[] { 0.5f, 2.25f }, PlayerPrefsX.GetFloatArray("J39f"));
		Assert.Equal(new[] { true, false }, PlayerPrefsX.GetBoolArray("J39b"));
		Assert.Equal(new[] { "a|b", "c" }, PlayerPrefsX.GetStringArray("J39s"));
		Assert.Equal(new[] { "x", "y" }, PlayerPrefsX.GetStringArray("J39c", ';'));
		Assert.Equal(new Vector3(1f, -2.5f, 3f), PlayerPrefsX.GetVector3("J39v"));

		// Missing keys: empty arrays, zero vector, or the asked defaults; stored keys keep their values.
		Assert.Empty(PlayerPrefsX.GetIntArray("J39e"));
		Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("J39none"));
		// A missing key with a default and a count gives that many copies, e.g. 7 and 2 give {7,
		// 7}.
		Assert.Equal(new[] { 7, 7 }, PlayerPrefsX.GetIntArray("J39none", 7, 2));
		Assert.Equal(new[] { true, true, true }, PlayerPrefsX.GetBoolArray("J39none", true, 3));
		Assert.Equal(new[] { "-", "-" }, PlayerPrefsX.GetStringArray("J39none", "-", 2));
		// A stored key ignores both the default 9 and the count 5.
		Assert.Equal(new[] { 0.5f, 2.25f }, PlayerPrefsX.GetFloatArray("J39f", 9f, 5));
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Swaps the loop's output for a private writer just for "show" and then puts the old one back,
	/// so the screen dump stays out of the example's log.
	/// </summary>
	static string Show()
	{
		StringWriter screen = new StringWriter();
		TextWriter output = PlayerLoop.Out;
		PlayerLoop.Out = screen;
		PlayerLoop.Execute("show");
		PlayerLoop.Out = output;
		return screen.ToString();
	}
}
