/*
 * When clicked, calls the method named FunctionName on Receiver with LogoID, without error if
 * nothing handles it.
 */
using UnityEngine;

public class MotoLogoBt : MonoBehaviour
{
    public GameObject Receiver;

    public int LogoID;

    public string FunctionName;

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        Receiver.SendMessage(FunctionName, LogoID, SendMessageOptions.DontRequireReceiver);
    }
}
