/*
 * Shows net race results for seven players. Awake opens a waiting overlay and clears seven shown
 * flags. StartCountTime seeds each player's running time, and Update then adds frame time until it
 * reaches that player's total. While a player's time is still counting, their name and points stay
 * hidden. Once it reaches the total they appear with the time, and the overlay closes when all
 * seven flags are set.
 */
using UnityEngine;
using System.Collections.Generic;
public class NetGameResult : MonoBehaviour {

	public UILabel[] PlayerNickName;
	public UILabel[] PlayerUsedTime;
	public UILabel[] PlayerGotPoints;

	int useTime;
	int totalSeconds;
	int minite;
	int second;
	int haomiao;

	List<float> mNetPlayerTotalUsedTimeList;
	List<float> mNetPlayerUsedTimeList;
	bool mStartCountTime;
	List<bool> AllShowResult;
	void Awake () {
		RoomUIManager.Instance.ShowResultWaiting (true, "正在等待其他玩家结束游戏...");
		AllShowResult = new List<bool>();
		// One flag per player; the count of 7 must match the label arrays and the lists given to
		// StartCountTime.
		for (int i=0; i<7; i++) {
			AllShowResult.Add(false);		
		}
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (!mStartCountTime) {
			return;		
		}
		for (int i=0; i<7; i++) {
			if (mNetPlayerUsedTimeList[i]<mNetPlayerTotalUsedTimeList[i]) {
				mNetPlayerUsedTimeList[i]+=Time.deltaTime;				
				if(PlayerNickName[i].enabled)
				{
				PlayerNickName[i].enabled=false;
				}
				if(PlayerGotPoints[i].enabled)
				{
				PlayerGotPoints[i].enabled=false;
				}
			}else{
				if(!PlayerNickName[i].enabled)
				{
				PlayerNickName[i].enabled=true;
				}
				if(!PlayerGotPoints[i].enabled)
				{
				PlayerGotPoints[i].enabled=true;
				}
				// 83.456 s becomes 83456 ms, which gives minute 1, second 23 and hundredths 45,
				// shown as "01:23:45".
				useTime = (int)(mNetPlayerUsedTimeList[i]*1000);
				totalSeconds = useTime/1000;
				minite = totalSeconds/60;
				second = totalSeconds%60;
				haomiao = (useTime % 1000)/10;
                PlayerUsedTime[i].text = string.Format("{0:D2}", minite)  + ":"
                            + string.Format("{0:D2}", second)+ ":"
                            + string.Format("{0:D2}", haomiao) ;
				AllShowResult[i]=true;
			}
			// Checked inside the loop, so the overlay closes in the same frame the seventh
			// player's result appears.
			if(AllShowResult.FindAll(delegate(bool item){return item;}).Count>=7)
			{
			RoomUIManager.Instance.ShowResultWaiting(false, "正在等待其他玩家结束游戏...");
			}
		}
	}
	void OnDestroy()
	  {
		
		// Closes the overlay even if the screen goes away before every result is shown.
		RoomUIManager.Instance.ShowResultWaiting(false, "正在等待其他玩家结束游戏...");
	          }
	public void StartCountTime(float playerTime, List<float> totalUsedTimeList) {
		mNetPlayerTotalUsedTimeList = totalUsedTimeList;
		mNetPlayerUsedTimeList = new List<float>();
		for (int i=0; i<7; i++) {
			// A player who finished before the local player starts at their own total and is shown
			// at once. Everyone else starts at playerTime and counts up from there.
			if (totalUsedTimeList[i] < playerTime) {
				mNetPlayerUsedTimeList.Add (totalUsedTimeList[i]);
			}else{
				mNetPlayerUsedTimeList.Add (playerTime);
			}	
		}
		mStartCountTime = true;
	}
}
