/*
 * Holds the prop icon and labels that Store fills for a selected prop.
 */
using UnityEngine;

public class StoreBox : MonoBehaviour 
{
	public UISprite PropTex;
	public UILabel PropNameShow;
	public UILabel PropCountShow;
	public UILabel PropPriceShow;
	
	void Start ()
	{
		
	}
	
}
