/*
 * On click, sends Target an AccountSelect message carrying ID; no receiver is required.
 */
using UnityEngine;

public class AccountSelect : MonoBehaviour {
	
	public GameObject Target;
	public int ID;
	
	void Start () {
	}
	
	void OnClick()
	{
		Target.SendMessage("AccountSelect",ID,SendMessageOptions.DontRequireReceiver);
	}
}
