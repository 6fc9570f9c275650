// Stand-in for NGUI's UICheckbox: a tick box; a click toggles isChecked (printed by `show`).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool isChecked = true;

	void OnClick ()
	{
		if (enabled) isChecked = !isChecked;
	}
}
