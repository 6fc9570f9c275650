/*
 * On click, sends this button's ID to Target's ChouZhiCoins, if it has one.
 */
using UnityEngine;

public class StoreCZSelect : MonoBehaviour 
{
	public GameObject Target;
	public int ID;
	
	void Start ()
	{
		
	}
	
	void OnClick()
	{
		Target.SendMessage("ChouZhiCoins",ID,SendMessageOptions.DontRequireReceiver);
	}
}
