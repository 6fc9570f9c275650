/*
 * Switches between full screens loaded from Resources under "GUIs/" plus the screen name.
 * SetGUIEnable destroys every screen it created, instantiates the new one under GUIParent, and
 * records it as CurrentGUIObject and CurrentGUIName. Update maps Escape to a back action: a screen
 * named by RoomUIManager takes precedence, and otherwise the action depends on CurrentGUIName.
 * mMotoToShop remembers that the store was entered through ShowMotoToShop, so leaving it goes to
 * network car select instead of the room.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameGUIManager : MonoBehaviour
{
		public Transform GUIParent;
		private string CurrentGUIName;
		public GameObject CurrentGUIObject;
		System.Collections.Generic.List<GameObject> m_InstanceGUIList = new  System.Collections.Generic.List<GameObject> ();
		[SerializeField]
		private MotoJavaManager mMotoJavaManager;
		[SerializeField]
		private MotoGameManager mMotoGameManager;
		private bool mMotoToShop = false;
		void Start ()
		{
				ShowStart ();
		}

		void Update ()
		{
				if (Input.GetKeyDown (KeyCode.Escape)) {
						if (!string.IsNullOrEmpty (RoomUIManager.Instance.CurrentGUIName)) { //点击UI back
								RoomUIManager.Instance.UIBack ();
								// The loading cover is hidden as well, so going back does not
								// leave it over the screen.
								if (RoomUIManager.Instance.LoadingCover.activeInHierarchy) {
										RoomUIManager.Instance.LoadingCover.SetActive (false);
								}
								return;
						}
						switch (CurrentGUIName) {
						case "Playing_Group":
								// Escape during play acts only after the game has started. It
								// closes an open buy box first, and otherwise shows the single or
								// network pause window.
								if (mMotoGameManager.IsGameStarted) {
										if (CurrentGUIObject.GetComponent<PlayingUIManager> ().StoreBoxUI.activeInHierarchy) {
												CurrentGUIObject.SendMessage ("HideBuyPropBox");
										} else if (mMotoGameManager.isSingleMode) {
												mMotoJavaManager.ShowGamePause ();
										} else {
												mMotoJavaManager.ShowGamePauseNet ();
										}
								}
								break;
						case "Mode_Group":
								if (CurrentGUIObject.GetComponent<MainMenu> ().LoginGroupObj.activeInHierarchy) {
										CurrentGUIObject.GetComponent<MainMenu> ().LoginGroupObj.SetActive (false);
								} else {
										mMotoJavaManager.ShowExitWindow ();
								}
								break;
						case "Store_Group":
								LoginToRoom ();
								break;
						case "Map_Group":
								// Outside single mode, Escape does nothing on the map screen.
								if (mMotoGameManager.isSingleMode) {
										mMotoJavaManager.ShowLeaveFromSingle ();
								}
								break;
						case "Room_Group":
								mMotoJavaManager.ShowLeaveFromNet ();
								break;
						case "ChangeCar_Net_Group":
								LoginToRoom ();
								break;
						case "ChangeCar_Single_Group":
								ShowMap ();
								break;
						}
				}
		}

		public void ShowStart ()
		{
				SetGUIEnable ("Mode_Group");
		}

		public void ShowMap ()
		{
				RoomUIManager.Instance.ShowLoading (true, "正在加载资源,请稍候...");
				SetGUIEnable ("Map_Group");
		}

		public void ShowSingleCarSelect ()
		{
				SetGUIEnable ("ChangeCar_Single_Group");
		}

		public void ShowNetworkCarSelect ()
		{
				SetGUIEnable ("ChangeCar_Net_Group");
		}

		public void ShowNetLoading ()
		{
				SetGUIEnable ("NetLoading_Group");
		}

		/// <summary>
		/// 从手机任务栏进来去的时候 点击个人信息 直接显示
		/// </summary>
		void ShowInfoSet ()
		{
				SetGUIEnable ("Information_Group");
		}

		void ShowMotoToShop ()
		{
		mMotoToShop = true;
				SetGUIEnable ("Store_Group");
		}

		void ShowShop ()
		{
				SetGUIEnable ("Store_Group");
		}

		public void LoginToRoom ()
		{
				if (mMotoToShop) {
						ShowNetworkCarSelect ();
				} else {
						SetGUIEnable ("Room_Group");
								}
		// Cleared on every call, so the store detour affects only the next return.
		mMotoToShop = false;
		}

		public void ShowPlaying ()
		{
				SetGUIEnable ("Playing_Group");
		}

		public GameObject ShowSingleGameResult ()
		{
				GameObject instanceObj = SetGUIEnable ("GameResult_Single");
				return instanceObj;
		}

		public GameObject ShowNetGameResult ()
		{
				GameObject instanceObj = SetGUIEnable ("GameResult_Net");
				return instanceObj;
		}

		public void ShowChangeAccount ()
		{
				// The flag is set before the start screen is created, so it is already in place
				// when that screen loads.
				MainMenu.IsChangeAcount = true;
				ShowStart ();
		}

		public GameObject SetGUIEnable (string guiname)
		{
				DestroyAllGUIs ();
				GameObject obj = GameObject.Instantiate (Resources.Load ("GUIs/" + guiname)) as GameObject;
				CurrentGUIObject = obj;
				obj.name = CurrentGUIName = guiname;
				// Setting parent keeps the world position, so local position and scale are reset
				// afterwards to place the screen at the parent's origin at unit scale.
				obj.transform.parent = GUIParent;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				m_InstanceGUIList.Add (obj);
				return obj;
		}

		public void DestroyAllGUIs ()
		{
				foreach (GameObject target in m_InstanceGUIList) {
						// Destroy takes effect at the end of the frame, so the old screen still
						// exists briefly next to the new one.
						Destroy (target);
				}
				m_InstanceGUIList = new System.Collections.Generic.List<GameObject> ();
		}

		
}
