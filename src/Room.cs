/*
 * Runs the network lobby screen. Start first reloads player and prop info behind a loading cover,
 * then shows the shortened nickname, points and head image. It may also open the first-charge
 * window once per run and fetch and show a server notice. RoundSelect receives a round's entry
 * points, stores them in a static field and moves on to car selection when the player has enough
 * points.
 */
using UnityEngine;
using System.Collections;

public class Room : MonoBehaviour
{
    public Animation MoreAni;
    public GameObject Cover;
    public UILabel PlayerNickName;
    public UILabel PlayerPoints;
    public UITexture PlayerHead;
    /// <summary>
    /// Set by RoundSelect to the points of the last round the player could afford.
    /// </summary>
    public static int RoundPoindCondition;
    public static bool ShowRoomMessage;

    private void Awake()
    {
        Cover.SetActive(false);
    }

    /// <summary>
    /// Static, so the first-charge window opens at most once per run even if this screen loads
    /// again.
    /// </summary>
    public static bool HasShowCharge = false;
    IEnumerator Start()
    {
        yield return StartCoroutine(IEUpdateInfo(true));

		string username = MotoGameManager.Instance.NetPlayerInfo.UserNickName.Trim();
            
		Debug.Log("username byte count is " + System.Text.Encoding.UTF8.GetByteCount(username)) ;
		
		// Drops one trailing character at a time until GetTextLength reports 15 or less.
		while(MotoGameManager.Instance.GetTextLength(username) > 15)
		{			
			
			Debug.Log(MotoGameManager.Instance.GetTextLength(username));
			username = username.Substring(0 , username.Length - 1);
		}
		Debug.Log("username  is " + username);
		Debug.Log("username byte count is " + System.Text.Encoding.UTF8.GetByteCount(username)) ;
		
        PlayerNickName.text = username;
        PlayerPoints.text = "积分:" + MotoGameManager.Instance.NetPlayerInfo.UserPoints;
        UpdateHeadPhoto();

		if (!PlayerPrefs.HasKey(GlobalVariables.FirstChargeKey) && !HasShowCharge)
		{
			RoomUIManager.Instance.ShowFirstCharge();
			HasShowCharge = true;
		}
		
		//显示活动公告
		if (ShowRoomMessage)
		{
			// Cleared before the download, so the notice is fetched once each time the flag is
			// set, even if the request fails.
			ShowRoomMessage = false;
			WWW www = new WWW("http://" + MotoGameManager.Instance.ServerURL + "/MotoConfigs/RoomMessage.xml");
			yield return www;

			if (www.error != null) {
				Debug.LogError( www.error );
			}
			else {
				Debug.Log( www.text );
				SystemMessage sm = MotoGameManager.Instance.GetSystemMessage(www.text);
				if (sm.ShowMessage){
					MotoGameManager.Instance.mMotoJavaManager.ShowPublicWindow(sm.Title,sm.MainMessage,sm.SureText);
				}
			}
		}
    }

    // Head_Group tells the current screen to show the new head.
    void UpdateHeadPhoto()
    {
        PlayerHead.mainTexture = Resources.Load("Heads/" + MotoGameManager.Instance.NetPlayerInfo.HeadID) as Texture;
    }

    public void UpdateInfo()
    {
        StartCoroutine(IEUpdateInfo(false));
    }

    public IEnumerator IEUpdateInfo(bool showLoading)
    {
        if (showLoading)
        {
            RoomUIManager.Instance.ShowLoading(true, "正在获取玩家信息,请稍候...");
        }

        // Player info loads before prop info; callers that yield on this coroutine get both before
        // continuing.
        yield return StartCoroutine(MotoGameManager.Instance.GetPlayerInfo());
        yield return StartCoroutine(MotoGameManager.Instance.GetPropInfo());

        if (showLoading)
        {
            RoomUIManager.Instance.ShowLoading(false, string.Empty);
        }
    }

    void ShowMore()
    {
        AnimationClip clip = MoreAni.GetClip("MoreIn");

        MoreAni.clip = clip;
        MoreAni.Play();

        Cover.SetActive(true);
    }

    void HideMore()
    {
        AnimationClip clip = MoreAni.GetClip("MoreOut");

        MoreAni.clip = clip;
        MoreAni.Play();

        Cover.SetActive(false);
    }

    void RoundSelect(int points)
    {
        if (MotoGameManager.Instance.NetPlayerInfo.UserPoints >= points)
        {
            RoundPoindCondition = points;
            MotoGameManager.Instance.GUIManager.ShowNetworkCarSelect();
        }
        else
        {
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("积分不足，请到商城兑换足够积分再参加比赛!");
        }
    }
}
