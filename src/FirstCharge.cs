/*
 * Keeps one reward visible from Awake on: single mode hides TenCoins, and any other mode hides
 * OneThousandPoints.
 */
using UnityEngine;

public class FirstCharge : MonoBehaviour
{

		public GameObject TenCoins;
		public GameObject OneThousandPoints;

		void Awake ()
		{
				Debug.Log ("isSingleMode:" + MotoGameManager.Instance.isSingleMode);
				if (MotoGameManager.Instance.isSingleMode) {
						TenCoins.SetActive (false);
				} else {
						OneThousandPoints.SetActive (false);
				}
				
		}
		// Use this for initialization
		void Start ()
		{

		}
	
}
