/*
 * On click, sends this button's Points to the RoundSelect method on Target, with no error if
 * nothing receives it.
 */
using UnityEngine;

public class RoomRoundSelect : MonoBehaviour
{
    public GameObject Target;
    public int Points;

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        Target.SendMessage("RoundSelect", Points, SendMessageOptions.DontRequireReceiver);
    }
}
