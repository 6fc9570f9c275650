/*
 * Loading screen for a net race. It first shows the local player's head and name in slot 0, then
 * sends a join request whose gametype depends on Room.RoundPoindCondition. It then fetches robot
 * records separated by '|', each holding id, name, nickname and head id. With fewer than six
 * robots it returns to car select. Otherwise a 60-step progress bar reveals one robot every tenth
 * step in slots 1–6, and afterwards the list goes to MotoGameManager and the game starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetLoading : MonoBehaviour {

	public List<NetPlayer> NetUserInfo = new List<NetPlayer>();
	public UILabel LoadedPercentLabel;
    public UISlider LoadedPercentSlider;
	public UILabel[] PlayerNames;

    public UITexture[] PlayerHeads;
	void Awake () {
		

        // All seven head images stay hidden until their slot is filled.
        for (int i = 0; i < 7; i++)
        {
            PlayerHeads[i].enabled = false;
        }
	}

	IEnumerator Start () {

        PlayerNames[0].text = "Player";

        Material M = new Material(Shader.Find("Unlit/Texture"));

        M.mainTexture = Resources.Load("Heads/" + MotoGameManager.Instance.NetPlayerInfo.HeadID) as Texture;

        PlayerHeads[0].material = M;

        PlayerHeads[0].enabled = true;

        PlayerNames[0].text = MotoGameManager.Instance.NetPlayerInfo.UserNickName.Trim();

        yield return new WaitForEndOfFrame();
		// Adds a random x value from 0 to 999, so the URL differs between requests.
		string url = PlayerInfoManager.Instance.ServerUrl + "joinnetgame&x=" + Random.Range (0, 1000);
        Debug.Log(url);
        WWWForm form = new WWWForm(); 
        int type=1;
        // Gametype is 1 by default, 2 when the condition is 5000 and 3 when it is 20000.
        if (Room.RoundPoindCondition==5000)
        {
            type=2;
        }
        else if (Room.RoundPoindCondition == 20000)
        {
             type = 3;
        }
        Debug.Log("gametype is " + type);
        form.AddField("gametype", type);
        form.AddField("username", MotoGameManager.Instance.NetPlayerInfo.UserName);
		form.AddField("pass", MotoGameManager.Instance.NetPlayerInfo.UserPassWord);
		WWW result = new WWW(url,form);
		yield return result;
		// The join response is only logged; a failed join does not stop the loading.
		if (result.error!=null) {
			Debug.Log (result.error);	
		}else{
			Debug.Log (result.text);
		}
		url = PlayerInfoManager.Instance.ServerUrl + "getrobots&x=" + Random.Range (0, 1000);
        Debug.Log(url);
		form = new WWWForm ();
		form.AddField ("test", "test");
		result = new WWW (url, form);
		yield return result;
		if (result.error != null) {
			Debug.Log (result.error);
		} else {
			Debug.Log ("result:"+result.text);
			// Each record needs at least four comma-separated fields, and the id and head id must
			// parse as integers.
			string[] userinfos = result.text.Split('|');
			int count = userinfos.Length;
            Debug.Log("count is "+count);
			for (int i =0; i<count; i++) {
				NetPlayer np = new NetPlayer();
				string[] infos = userinfos[i].Split(',');
				np.UserID=int.Parse(infos[0]);
				np.UserName=infos[1];
				string nickname=infos[2].Trim();
                Debug.Log("nickname byte count is " +System.Text.Encoding.UTF8.GetByteCount(nickname));
                // Removes one character at a time from the end until GetTextLength is 15 or less.
                while (MotoGameManager.Instance.GetTextLength(nickname) >15)
                {
                    Debug.Log(MotoGameManager.Instance.GetTextLength(nickname));
                    nickname=nickname.Substring(0, nickname.Length - 1);
                   
                }
                np.UserNickName =nickname;

				np.HeadID=int.Parse(infos[3]);
				NetUserInfo.Add(np);
			}
		}
		// The race needs six robots: without them it goes back to the moto select.
		if (NetUserInfo.Count < 6) {
			MotoGameManager.Instance.mMotoJavaManager.ShowTips("网络连接失败，请稍后再试！");
			MotoGameManager.Instance.GUIManager.ShowNetworkCarSelect();
			yield break;
		}
		int  id=0;
		// Each step waits two frames, so 60 steps take 120 frames. Step 30 shows "50%", and steps
		// 10, 20 and so on up to 60 reveal robots 0–5 in slots 1–6.
		for(int i=1;i<=60;i++) {
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
            LoadedPercentLabel.text = Mathf.FloorToInt(i / 60f * 100f) + "%";
            LoadedPercentSlider.sliderValue = (i / 60f);
			if (i % 10 == 0) {
                M = new Material(Shader.Find("Unlit/Texture"));

                M.mainTexture = Resources.Load("Heads/" +NetUserInfo[id].HeadID) as Texture;

                PlayerHeads[id + 1].material = M;
                PlayerHeads[id + 1].enabled = true;
                PlayerNames[id + 1].text = NetUserInfo[id].UserNickName;
				id+=1;
			}
		}
        // Waits five more frames after the bar is full, before the game starts.
        for (int i = 1; i <= 5; i++)
        {
            yield return new WaitForEndOfFrame();
        }

        // The whole parsed list is handed over, including any robots past the six shown.
        MotoGameManager.Instance.AIPlayerInfoList = NetUserInfo;

        MotoGameManager.Instance.GameStart();		
	}
}
