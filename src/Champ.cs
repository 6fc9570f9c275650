/*
 * Shows a leaderboard for one of three rank types. Each tab handler highlights its tab, sets the
 * heading and mRankType, and starts GetRankInfo. GetRankInfo waits for the player's own mark, then
 * appends a virtual list and a real-user list into RankList in that order. Up to ten entries are
 * split into two pages of five. ShowRankInfo draws one page, marking the player's row or adding
 * the player's line below it. Start waits for the end of the first frame and then opens the type 2
 * list.
 */
using UnityEngine;
using System.Collections;

public class Champ : MonoBehaviour
{

		public UISprite[] RankSprite;
		public UILabel RankType;
		/// <summary>
		/// These three arrays are parallel row labels. ClearAllInfo loops over PlayerPos.Length and
		/// indexes the other two the same way. Rows 0 to 4 hold a page, and row 5 holds the
		/// player's own line when the player is not on that page.
		/// </summary>
		public UILabel[] PlayerPos;
		public UILabel[] PlayerNickName;
		public UILabel[] PlayerMark;

		System.Collections.Generic.List<RankInfo> RankList = null;
		System.Collections.Generic.List<RankInfo> RankLeft = null;
		System.Collections.Generic.List<RankInfo> RankRight = null;
		RankInfo mPlayerRankInfo = null;
		public GameObject NextPage;
		public GameObject PrePage;
		/// <summary>
		/// Holds the 1-based overall position where the player was found, and 0 while unknown. It
		/// survives a page switch so the other page's row 5 can show it. GetRankInfo resets it on
		/// each fetch.
		/// </summary>
		private int mPlayerPos = 0;
		/// <summary>
		/// Sent as the rank type in all three requests. Type 1 formats marks as a time; types 2 and
		/// 3 show them as received.
		/// </summary>
		private int mRankType = 1;

		void Awake ()
		{
				ClearAllInfo ();
		}

		IEnumerator Start ()
		{
				yield return new WaitForEndOfFrame ();
				TodayWinner ();
		}

		/// <summary>
		/// All three handlers keep this order. mRankType is assigned before StartCoroutine because
		/// the coroutine runs synchronously up to its first web request, which already reads it.
		/// </summary>
		public void TodaySpeed ()
		{
				RankSpriteSet (0);
				Debug.Log ("TodaySpeed");
				RankType.text = "最快时间";
				mRankType = 1;
				StartCoroutine (GetRankInfo ());
		}

		public void TodayWinner ()
		{
				RankSpriteSet (1);
				Debug.Log ("TodayWinner");
				RankType.text = "金牌数量";
				mRankType = 2;
				StartCoroutine (GetRankInfo ());
		}

		public void TodayPointsRank ()
		{
				RankSpriteSet (2);
				Debug.Log ("TodayRank");
				RankType.text = "积分";
				mRankType = 3;
				StartCoroutine (GetRankInfo ());
		}

		/// <summary>
		/// Swaps the last character of each tab's sprite name: all three end in C, then the chosen
		/// one ends in N, and each is resized to its new sprite. Names must be non-empty, and
		/// RankSprite must hold at least three sprites.
		/// </summary>
		private void RankSpriteSet (int show)
		{
				for (int i = 0; i < 3; i++) {
						RankSprite [i].spriteName = RankSprite [i].spriteName.Substring (0, RankSprite [i].spriteName.Length - 1) + "C";
				}
				RankSprite [show].spriteName = RankSprite [show].spriteName.Substring (0, RankSprite [show].spriteName.Length - 1) + "N";
				for (int i = 0; i < 3; i++) {
						RankSprite [i].MakePixelPerfect ();
				}
		}

		System.Collections.IEnumerator GetRankInfo ()
		{
				//获取今日冠军时显示loading信息
				RoomUIManager.Instance.ShowLoading (true, "正在获取排行榜信息,请稍候...");
				ClearAllInfo ();
				mPlayerPos = 0;
				// Waits for the own-rank request so that mPlayerRankInfo is current before any row
				// is compared with it.
				yield return 	StartCoroutine (IEGetCurrentPlayRankInfo ());
				yield return new WaitForEndOfFrame ();
				RankList = new System.Collections.Generic.List<RankInfo> ();
				string url = PlayerInfoManager.Instance.ServerUrl + "getvirtualrank&x=" + Random.Range (0, 1000);
				Debug.Log (url);
				WWWForm form = new WWWForm ();
				form.AddField ("type", mRankType);
				WWW result = new WWW (url, form);
				yield return result;
				if (result.error != null) {
						Debug.Log (result.error);
				} else {
						Debug.Log ("result:" + result.text);
						// Virtual records are nickname,mark and are separated by '|'. Empty pieces
						// are skipped, so "a,10|b,20|" gives two entries. A failed request only
						// leaves the virtual part out.
						string[] results = result.text.Split ('|');
						int count = results.Length;
						for (int i =0; i<count; i++) {
								if (results [i].Length > 0) {
										string[] data = results [i].Split (',');
										RankInfo ri = new RankInfo ();
										string username = data [0].Trim ();
										Debug.Log ("username byte count is " + System.Text.Encoding.UTF8.GetByteCount (username));
										//处理超长的英文昵称
										while (MotoGameManager.Instance.GetTextLength (username) > 15) {
												Debug.Log (MotoGameManager.Instance.GetTextLength (username));
												username = username.Substring (0, username.Length - 1);
										}
										ri.UserNickName = username;
										ri.UserMark = data [1];
										RankList.Add (ri);
								}
						}
						Debug.Log ("共有虚拟排行榜个数：" + RankList.Count);
				}
				//真实用户排行榜
				url = PlayerInfoManager.Instance.ServerUrl + "getrank&x=" + Random.Range (0, 1000);
				Debug.Log (url);
				form = new WWWForm ();
				form.AddField ("ranktype", mRankType);
				result = new WWW (url, form);
				yield return result;
				if (result.error != null) {
						Debug.Log (result.error);
				} else {
						Debug.Log ("result:" + result.text);
						string[] results = result.text.Split ('|');
						int count = results.Length;
						for (int i =0; i<count; i++) {
								if (results [i].Length > 0) {
										string[] data = results [i].Split (',');
										RankInfo ri = new RankInfo ();
										ri.UserName = data [0];
										string username = data [1].Trim ();
										Debug.Log ("username byte count is " + System.Text.Encoding.UTF8.GetByteCount (username));
										//处理超长的英文昵称
										while (MotoGameManager.Instance.GetTextLength (username) > 15) {
												Debug.Log (MotoGameManager.Instance.GetTextLength (username));
												username = username.Substring (0, username.Length - 1);
										}
										ri.UserNickName = username;
										ri.UserMark = data [2];
										RankList.Add (ri);
								}
						}
						Debug.Log ("共有真实排行榜个数：" + RankList.Count);
						RankLeft = new System.Collections.Generic.List<RankInfo> ();
						RankRight = new System.Collections.Generic.List<RankInfo> ();
						count = RankList.Count;
						// Only reached when the real-user request succeeds and the list is
						// non-empty. With 8 entries, RankLeft gets indices 0 to 4 and RankRight
						// gets 5 to 7 (toCount = min(8, 10)). With 3 entries only RankLeft is
						// filled. Entries past the tenth are never shown.
						if (count > 0) {
								int toCount = 0;
								if (count >= 5) {
										toCount = 5;
								} else {
										toCount = count;
								}
								for (int i = 0; i <toCount; i++) {
										RankLeft.Add (RankList [i]);
								}
								if (count > 5) {
										toCount = Mathf.Min (count, 10);
								} else {
										toCount = 0;
								}
								for (int i = 5; i <toCount; i++) {
										RankRight.Add (RankList [i]);
								}
								Debug.Log ("共有排行榜个数：" + RankLeft.Count + ":" + RankRight.Count);
								PrePage.SetActive (false);
								NextPage.SetActive (RankRight.Count > 0);
								ShowRankInfo (RankLeft, true);
						}
				}
				RoomUIManager.Instance.ShowLoading (false, string.Empty);
		}

		/// <summary>
		/// Builds the player's own entry. UserName is the user ID as text, the form matched against
		/// real records. The mark is the reply text, except for type 3, where it is the locally
		/// held points.
		/// </summary>
		System.Collections.IEnumerator IEGetCurrentPlayRankInfo ()
		{
				string url = PlayerInfoManager.Instance.ServerUrl + "getmyrank&x=" + Random.Range (0, 1000);
				Debug.Log (url);
				WWWForm form = new WWWForm ();
				form.AddField ("userid", MotoGameManager.Instance.NetPlayerInfo.UserID);
				form.AddField ("ranktype", mRankType);
				WWW result = new WWW (url, form);
				yield return result;
				if (result.error != null) {
						Debug.Log (result.error);
						mPlayerRankInfo = null;
				} else {
						Debug.Log ("result:" + result.text);
						mPlayerRankInfo = new RankInfo ();
						mPlayerRankInfo.UserName = MotoGameManager.Instance.NetPlayerInfo.UserID.ToString ();
						mPlayerRankInfo.UserNickName = MotoGameManager.Instance.NetPlayerInfo.UserNickName;
						if (mRankType == 3) {
								mPlayerRankInfo.UserMark = MotoGameManager.Instance.NetPlayerInfo.UserPoints.ToString ();
						} else {
								mPlayerRankInfo.UserMark = result.text;
						}
				}
		}

		private void ClearAllInfo ()
		{
				int count = PlayerPos.Length;
				for (int i = 0; i<count; i++) {
						PlayerPos [i].text = string.Empty;
						PlayerNickName [i].text = string.Empty;
						PlayerMark [i].text = string.Empty;
				}
		}

		/// <summary>
		/// The left flag selects numbering: rows show 1 to 5 for RankLeft and 6 to 10 for
		/// RankRight. The search runs only while mPlayerPos is 0, so a position found on one page
		/// survives a page switch. For a player ranked eighth, the right page sets mPlayerPos to 8,
		/// and the left page then shows 8 in row 5 and resets it to 0.
		/// </summary>
		private void ShowRankInfo (System.Collections.Generic.List<RankInfo> info, bool left)
		{
				int count = info.Count;
				bool _InRank = false;
				// Without the player's own rank (its request failed) no line is the player's.
				string playerName = mPlayerRankInfo == null ? string.Empty : mPlayerRankInfo.UserName;
				for (int i = 0; i<count; i++) {
						if (!_InRank && mPlayerPos == 0) {
								_InRank = playerName.Equals (info [i].UserName);
								if (_InRank) {
										mPlayerPos = i + 1 + (left ? 0 : 5);
								}
						}
						Debug.Log ("mPlayerRankInfo.UserID:" + playerName + "||+info[i].UserID:" + info [i].UserName);
						Color mColor = playerName.Equals (info [i].UserName) ? Color.red : Color.white;
						PlayerPos [i].color = mColor;
						PlayerNickName [i].color = mColor;
						PlayerMark [i].color = mColor;
						PlayerPos [i].text = (i + 1 + (left ? 0 : 5)).ToString ();
						PlayerNickName [i].text = info [i].UserNickName;
						PlayerMark [i].text = GetPlayerMarkString (mRankType, info [i].UserMark);
				}
				if (!_InRank && mPlayerRankInfo != null) {
						PlayerPos [5].text = (mPlayerPos == 0) ? string.Empty : mPlayerPos.ToString ();
						PlayerNickName [5].text = mPlayerRankInfo.UserNickName;
						PlayerMark [5].text = GetPlayerMarkString (mRankType, mPlayerRankInfo.UserMark);
						mPlayerPos = 0;
				}
		}

		/// <summary>
		/// Formats by mRankType. Type 1 takes whole milliseconds: 83456 gives 83 s, so 1 minute, 23
		/// seconds and 456/10 = 45 hundredths, shown as 01:23:45. Types 2 and 3 return the mark
		/// unchanged, and any other type returns an empty string.
		/// </summary>
		private string GetPlayerMarkString (int type, string mark)
		{
				string markstring = string.Empty;
				switch (mRankType) {
				case 1:
						int mm = int.Parse (mark);
						int sec = mm / 1000;
						int mint = sec / 60;
						int scend = sec % 60;
						int msec = mm % 1000 / 10;
						markstring = string.Format ("{0:D2}", mint) + ":" + string.Format ("{0:D2}", scend) + ":" + string.Format ("{0:D2}", msec);
						break;
				case 2:
						markstring = mark;
						break;
				case 3:
						markstring = mark;
						break;
				}
				return markstring;
		}

		void ShowLeftRank ()
		{
				// Rows are cleared first so that a shorter page leaves no entries from the longer
				// one.
				ClearAllInfo ();
				PrePage.SetActive (false);
				NextPage.SetActive (true);
				ShowRankInfo (RankLeft, true);
		}

		void ShowRightRank ()
		{
				ClearAllInfo ();
				PrePage.SetActive (true);
				NextPage.SetActive (false);
				ShowRankInfo (RankRight, false);
		}

}
