// Stand-in for NGUI's UIWidget: the base of the drawn widgets (tint colour; shown while enabled).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	// Nothing is drawn here, so there is no pixel size to snap to.
	public virtual void MakePixelPerfect () { }
}
