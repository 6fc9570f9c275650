// Stand-in for NGUI's UIButtonMessage: a click on the button sends functionName to target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	// Who gets the message (the button itself when none), and which message.
	public GameObject target;
	public string functionName;

	void OnClick ()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = (target != null) ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
