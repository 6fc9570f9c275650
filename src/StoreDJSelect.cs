/*
 * On click, sends this button's ID to Target's DJSelect to open that prop.
 */
using UnityEngine;

public class StoreDJSelect : MonoBehaviour 
{
	public GameObject Target;
	public int ID;
	void Start ()
	{
		
	}
	
	void OnClick()
	{
		Target.SendMessage("DJSelect",ID,SendMessageOptions.DontRequireReceiver);
	}
}
