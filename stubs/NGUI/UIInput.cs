// Stand-in for NGUI's UIInput: a text box; the console's `type NAME TEXT` fills it and submits it.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string text = "";

	// Who is told when the text is submitted (this object when none), and with which message.
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	// Sent by the console device: the person typed `value` and pressed the keyboard's done key.
	void OnInput (string value)
	{
		text = value ?? "";
		GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
			receiver.SendMessage(functionName, text, SendMessageOptions.DontRequireReceiver);
	}
}
