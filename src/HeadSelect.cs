/*
 * Sends Target a HeadSelect message carrying ID when clicked, and does not require a receiver.
 */
using UnityEngine;

public class HeadSelect : MonoBehaviour {
    public GameObject Target;
    public int ID;
    // Use this for initialization
    void Start () {
		
	}
    void OnClick()
    {
        Target.SendMessage("HeadSelect", ID,SendMessageOptions.DontRequireReceiver);
    }
}
