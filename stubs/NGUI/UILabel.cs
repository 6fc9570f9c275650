// Stand-in for NGUI's UILabel: a line of text on the screen (the console's `show` prints it).
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
}
