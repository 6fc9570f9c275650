/*
 * On click, sends this button's ID to Target's DhSelect as the coin amount.
 */
using UnityEngine;

public class StoreDHSelect : MonoBehaviour 
{
	public GameObject Target;
	public int ID;
	void Start ()
	{
		
	}
	
	void OnClick()
	{
		Target.SendMessage("DhSelect",ID,SendMessageOptions.DontRequireReceiver);
	}
	
}
