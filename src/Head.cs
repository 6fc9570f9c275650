/*
 * Lets the player pick a head picture. HeadSelect stores the index and moves the highlight to its
 * HeadTexPosList position, starting from the player's current head on Start. IEChangeHeadID posts
 * the chosen ID. A "success" reply shows a tip and goes back one screen, and any other reply text
 * is shown as the tip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Head : MonoBehaviour
{

		public int HeadID;
		public Vector3[] HeadTexPosList;
		public Transform SelectedItemBox;
		void Start ()
		{
				HeadSelect (MotoGameManager.Instance.NetPlayerInfo.HeadID);
		}

		void HeadSelect (int headid)
		{
				HeadID = headid;
				// headid must be a valid index into HeadTexPosList.
				SelectedItemBox.localPosition = HeadTexPosList [headid];
		}

		public void ChangeHeadID ()
		{
				StartCoroutine (IEChangeHeadID ());
		}

		public IEnumerator IEChangeHeadID ()
		{

				// The local ID and the current screen's photo change before the request, so they
				// keep the new head even if the post fails.
				MotoGameManager.Instance.NetPlayerInfo.HeadID = HeadID;
				MotoGameManager.Instance.GUIManager.CurrentGUIObject.SendMessage ("UpdateHeadPhoto", SendMessageOptions.DontRequireReceiver);
				WWWForm form = new WWWForm ();
				form.AddField ("username",MotoGameManager.Instance.NetPlayerInfo.UserName);
				form.AddField ("newid", HeadID);
				form.AddField ("pass", MotoGameManager.Instance.NetPlayerInfo.UserPassWord);				
				Debug.Log ("HeadID:" + HeadID);
				string url = PlayerInfoManager.Instance.ServerUrl + "edithead&x=" + Random.Range (0, 1000);
				WWW result = new WWW (url, form);
				yield return result;
				if (result.error != null) {
						Debug.Log (result.error);
				} else {
						Debug.Log ("result:" + result.text);
						switch (result.text) {
						case "success": 
								MotoGameManager.Instance.mMotoJavaManager.ShowTips ("头像更改成功！");
								RoomUIManager.Instance.UIBack ();
								break;
						default:
								MotoGameManager.Instance.mMotoJavaManager.ShowTips (result.text);
								break;
						}
				}
		}
}
