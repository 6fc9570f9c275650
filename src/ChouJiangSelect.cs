/*
 * Clicking forwards ID to Target as a ChouJiangSelect message; a missing receiver is not an error.
 */
using UnityEngine;

public class ChouJiangSelect : MonoBehaviour
{
		public GameObject Target;
		public int ID;

		// Use this for initialization
		void Start ()
		{
		
		}
	
		void OnClick ()
		{
				Target.SendMessage ("ChouJiangSelect", ID, SendMessageOptions.DontRequireReceiver);
		}

}
