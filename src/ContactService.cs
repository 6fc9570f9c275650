/*
 * Lets the player send feedback at most once per local calendar day. Start compares today's
 * yyyyMMdd string with the first string stored under SendMessageKey to set m_canSendMessage.
 * PostContact passes the input text to IEPostContact, which posts it only when allowed. Only a
 * "success" reply stores today's date and blocks further sends; errors and other replies leave
 * sending open.
 */
using UnityEngine;
using System.Collections;

public class ContactService : MonoBehaviour
{
		public UILabel AcountLabel;
		public UIInput ContactInput;
		public string SendMessageKey;
		private bool m_canSendMessage = true;
		// Use this for initialization
		void Start ()
		{
				AcountLabel.text = "手机|账号:" + MotoGameManager.Instance.NetPlayerInfo.UserName;
				System.DateTime now = System.DateTime.Now;
				// Uses local time in a fixed yyyyMMdd format, so the daily limit resets at local
				// midnight.
				string today = now.ToString ("yyyyMMdd");
				Debug.Log (today);
				string sendMessageDay = string.Empty;
				if (PlayerPrefs.HasKey (SendMessageKey)) {
						sendMessageDay = PlayerPrefsX.GetStringArray (SendMessageKey) [0];
				}
				m_canSendMessage = !sendMessageDay.Equals (today);
		}

		void PostContact ()
		{
				Debug.Log (ContactInput.text);
				StartCoroutine (IEPostContact (ContactInput.text));
		}

		System.Collections.IEnumerator IEPostContact (string content)
		{
				if (m_canSendMessage) {
						RoomUIManager.Instance.ShowLoading (true, "正在提交内容,请稍候...");
						string url = PlayerInfoManager.Instance.ServerUrl + "feedback&x=" + Random.Range (0, 1000);
						WWWForm form = new WWWForm ();
						form.AddField ("username", MotoGameManager.Instance.NetPlayerInfo.UserName);
						form.AddField ("pass", MotoGameManager.Instance.NetPlayerInfo.UserPassWord);
						form.AddField ("content", content);
						WWW result = new WWW (url, form);
						yield return result;
						if (result.error != null) {
								Debug.Log (result.error);
						} else {
								Debug.Log ("result:" + result.text);
								if (result.text.Equals ("success")) {
										System.DateTime dt = System.DateTime.Now;
										string time = dt.ToString ("yyyyMMdd");
										PlayerPrefsX.SetStringArray (SendMessageKey, new string[] {
				time
						});
										m_canSendMessage = false;
										MotoGameManager.Instance.mMotoJavaManager.ShowTips ("感谢您的宝贵意见,您已提交成功!我们将在第一时间解答您的疑惑或意见.");
								}
						}
						// The loading cover closes after either outcome of the request.
						RoomUIManager.Instance.ShowLoading (false, string.Empty);
				} else {
						MotoGameManager.Instance.mMotoJavaManager.ShowTips ("今天您已提交过宝贵建议!");
				}
		}
}
