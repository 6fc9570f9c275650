/*
 * Runs a card draw over ten animated cards, with at most three draws per round. Picking a card
 * moves the highlight and starts IEChouJiang. If the player has at least 10 coins, no reveal is
 * running and fewer than three draws were made, IEChouJiang posts the draw request and turns the
 * picked card to the face the server returns. mChouJiangIndex keeps the cards not yet drawn. After
 * the third draw, IEContinueChouJiang flips those cards to random faces and then resets every card
 * and counter. ContinueChouJiang resets at once when all results were shown, and otherwise runs
 * that reveal.
 */
using UnityEngine;
using System.Collections;

public class Choujiang : MonoBehaviour
{

		public UILabel Points;
		public UILabel Coins;
		public UILabel GotPropTips;
		public Vector3[] PosList;
		public Animation[] JiangItems;
		public Transform SelectedItemBox;
		/// <summary>
		/// True from a successful reply until the prize text is set. It blocks another draw
		/// meanwhile and suppresses the warning tip.
		/// </summary>
		private bool mIsShowingResult = false;
		public string[] ChouJiangTips;
		/// <summary>
		/// Indices 0 to 9 of cards not drawn since the last reset. Removing an index already gone
		/// changes nothing.
		/// </summary>
		private System.Collections.Generic.List<int> mChouJiangIndex = null;
		/// <summary>
		/// Counts draws since the last reset. A failed request gives its draw back, so only
		/// successful draws count toward the three.
		/// </summary>
		private int mChouJiangCount = 0;
		/// <summary>
		///  判断是否是重新抽奖，如果所有抽奖结果已经显示就为真
		/// 否则就为假(让玩家自己点击按钮)
		/// </summary>
		private bool mHasShowAllResults = true;
		// Use this for initialization
		void Start ()
		{
				mChouJiangIndex = new System.Collections.Generic.List<int> ();
				for (int i = 0; i < 10; i++) {
						mChouJiangIndex.Add (i);
				}
				Coins.text = "金币:" + MotoGameManager.Instance.NetPlayerInfo.UserCoins;
				Points.text = "积分:" + MotoGameManager.Instance.NetPlayerInfo.UserPoints;
				GotPropTips.text = "每次抽奖将消耗10金币";//每次抽奖将消耗10金币
		}

		public void ChouJiangSelect (int selectedid)
		{
				SelectedItemBox.localPosition = PosList [selectedid];
				StartCoroutine (IEChouJiang (selectedid));
		}

		System.Collections.IEnumerator IEChouJiang (int id)
		{
				if (MotoGameManager.Instance.NetPlayerInfo.UserCoins >= 10 && !mIsShowingResult && mChouJiangCount < 3) {
						mChouJiangCount++;
						// Cards cannot be picked while the request and reveal run; the colliders
						// are enabled again after either outcome.
						for (int i = 0; i<10; i++) {
								JiangItems [i].transform.FindChild ("Card").GetComponent<BoxCollider> ().enabled = false;
						}

						WWWForm form = new WWWForm ();
						form.AddField ("username", MotoGameManager.Instance.NetPlayerInfo.UserName);
						form.AddField ("pass", MotoGameManager.Instance.NetPlayerInfo.UserPassWord);
						string url = PlayerInfoManager.Instance.ServerUrl + "cj&x=" + Random.Range (0, 1000);
						WWW result = new WWW (url, form);
						yield return result;
						if (result.error != null) {
								Debug.Log (result.error);
								mChouJiangCount--;
								MotoGameManager.Instance.mMotoJavaManager.ShowTips ("网络连接失败，请稍后再试！");
						} else {
								Debug.Log ("result:" + result.text);
								mIsShowingResult = true;
								mHasShowAllResults = false;
								mChouJiangIndex.Remove (id);

								Debug.Log ("normal speed is " + JiangItems [id] ["Gift"].speed);
								JiangItems [id] ["Gift"].speed = 2;
								JiangItems [id].Play ();
								yield return new WaitForSeconds (0.4f);
								// The face changes 0.4 s into the doubled-speed animation, and the
								// prize text follows 1.2 s later.
								JiangItems [id].transform.FindChild ("Card").GetComponent<UISprite> ().spriteName = "UI_CJ_" + result.text;
								yield return new WaitForSeconds (1.2f);
								// The reply text serves as both the sprite suffix and the
								// ChouJiangTips index, so it must parse as an integer within that
								// array.
								GotPropTips.text = "恭喜获得" + ChouJiangTips [int.Parse (result.text)] + "奖励";
								mIsShowingResult = false;
								// On the third draw, the remaining cards are revealed before
								// player info is refreshed.
								if (mChouJiangCount >= 3) {
										yield return StartCoroutine (IEContinueChouJiang ());
								}
								// Refreshes player info through the Room component of the current
								// screen, then shows the new coin and point totals.
								yield return StartCoroutine (MotoGameManager.Instance.GUIManager.CurrentGUIObject.GetComponent<Room> ().IEUpdateInfo (false));
								Coins.text = "金币:" + MotoGameManager.Instance.NetPlayerInfo.UserCoins;
								Points.text = "积分:" + MotoGameManager.Instance.NetPlayerInfo.UserPoints;
						}
						for (int i = 0; i<10; i++) {
								JiangItems [i].transform.FindChild ("Card").GetComponent<BoxCollider> ().enabled = true;
						}
				} else {
						if (mIsShowingResult) {//已连续点击抽奖按钮时不作任何提示
				yield break;
						}
						if (mChouJiangCount >= 3) {
								MotoGameManager.Instance.mMotoJavaManager.ShowTips ("最多只能连续抽奖三次，请点击重新抽奖来继续抽奖吧！");
						} else {
								MotoGameManager.Instance.mMotoJavaManager.ShowTips ("金币不足，请先充值！");
						}
				}
		}

		private void ContinueChouJiang ()
		{
				// This branch performs the same reset as IEContinueChouJiang but without the
				// reveal animation.
				if (mHasShowAllResults) {
						mChouJiangCount = 0;
						GotPropTips.text = "每次抽奖将消耗10金币";//每次抽奖将消耗10金币
				mIsShowingResult = false;
						SelectedItemBox.localPosition = new Vector3 (2180, -47, -140);
						mChouJiangIndex = new System.Collections.Generic.List<int> ();
						for (int i = 0; i < 10; i++) {
								mChouJiangIndex.Add (i);
						}
						for (int i = 0; i < 10; i++) {
								JiangItems [i].transform.FindChild ("Card").GetComponent<UISprite> ().spriteName = "UI_CJ_0";
						}
				} else {
				StartCoroutine (IEContinueChouJiang ());
				}
		}

		IEnumerator IEContinueChouJiang ()
		{
				mHasShowAllResults = true;
				mChouJiangCount = 0;
				GotPropTips.text = "每次抽奖将消耗10金币";//每次抽奖将消耗10金币
		mIsShowingResult = false;
				SelectedItemBox.localPosition = new Vector3 (2180, -47, -140);
				int count = mChouJiangIndex.Count;
				for (int i = 0; i < count; i++) {
						JiangItems [mChouJiangIndex [i]] ["Gift"].speed = 2;
						JiangItems [mChouJiangIndex [i]].Play ();
				}
				yield return new WaitForSeconds (0.4f);
				for (int i = 0; i < count; i++) {
						// Integer Random.Range excludes 12, so the undrawn cards show random faces
						// from 0 to 11, not server results.
						JiangItems [mChouJiangIndex [i]].transform.FindChild ("Card").GetComponent<UISprite> ().spriteName = "UI_CJ_" + Random.Range (0, 12);
				}
				yield return new WaitForSeconds (2.8f);
				for (int i = 0; i < 10; i++) {
						JiangItems [i].transform.FindChild ("Card").GetComponent<UISprite> ().spriteName = "UI_CJ_0";
				}
				
				mChouJiangIndex = new System.Collections.Generic.List<int> ();
				for (int i = 0; i < 10; i++) {
						mChouJiangIndex.Add (i);
				}
		}
}
