// Stand-in for NGUI's UISlider: a bar filled to sliderValue, a fraction from 0 to 1 (printed by `show`).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
