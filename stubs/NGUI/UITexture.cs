// Stand-in for NGUI's UITexture: a widget showing one texture, taken from its material when one is set.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;

	Material mMaterial;

	public Material material
	{
		get { return mMaterial; }
		set
		{
			mMaterial = value;
			mainTexture = (value != null) ? value.mainTexture : null;
		}
	}
}
