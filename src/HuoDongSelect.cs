/*
 * Sends Target a ShowDetailMessage message carrying ID when clicked; HuoDong treats ID as an
 * activity index.
 */
using UnityEngine;

public class HuoDongSelect : MonoBehaviour {
    public GameObject Target;
    public int ID;
	// Use this for initialization
	void Start () {
	
	}
    void OnClick()
    {
        Target.SendMessage("ShowDetailMessage", ID,SendMessageOptions.DontRequireReceiver);
    }
}
