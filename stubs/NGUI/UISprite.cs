// Stand-in for NGUI's UISprite: a picture from the atlas, named by spriteName (printed by `show`).
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName = "";
}
