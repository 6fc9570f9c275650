// Stand-in for NGUI's UISlicedSprite: a nine-sliced UISprite (the slicing is not drawn here).
using UnityEngine;

public class UISlicedSprite : UISprite
{
}
