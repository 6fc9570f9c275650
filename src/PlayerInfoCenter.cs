/*
 * Fills a player profile panel from MotoGameManager's cached NetPlayerInfo: ID, shortened
 * nickname, coins, points, head texture, counts for props 1 to 4 and lock sprites for props 11 to
 * 14. UpdateNickName reloads player info from the server and then rewrites only the nickname
 * label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerInfoCenter : MonoBehaviour
{
    private static PlayerInfoCenter myInstance;

    /// <summary>
    /// Looks up the scene's PlayerInfoCenter on first access and caches it. The result stays null
    /// if none exists.
    /// </summary>
    public static PlayerInfoCenter Instance
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(PlayerInfoCenter)) as PlayerInfoCenter;
            }
            return myInstance;
        }
    }


    public UITexture HeadTex;

    public UILabel ID;
    public UILabel NickName;
    public UILabel Coins;
    public UILabel Points;

    public UILabel[] PropNumShow;

    public UISprite[] LockList;


    // Use this for initialization
    void Start()
    {
        ID.text = "ID:" + MotoGameManager.Instance.NetPlayerInfo.VirtualUserID;
        // Keeps at most the first 14 characters of the nickname.
        NickName.text = "昵称:" + MotoGameManager.Instance.NetPlayerInfo.UserNickName.Substring(0, MotoGameManager.Instance.NetPlayerInfo.UserNickName.Length >= 14 ? 14 : MotoGameManager.Instance.NetPlayerInfo.UserNickName.Length);
        Coins.text = "金币:" + MotoGameManager.Instance.NetPlayerInfo.UserCoins;
        Points.text = "积分:" + MotoGameManager.Instance.NetPlayerInfo.UserPoints;

        UpdateHeadPhoto();


        // Prop i fills PropNumShow[i - 1], showing 0 when the player has none, so PropNumShow
        // needs at least 4 entries.
        for (int i = 1; i < 5; i++)
        {
            MotoProp itemProp = MotoGameManager.Instance.NetPlayerInfo.UserProps.Find(item => item.PropID == i);
            if (itemProp != null)
            {
                PropNumShow[i - 1].text = itemProp.PropCount.ToString();
            }
            else
            {
                PropNumShow[i - 1].text = "0";
            }
        }

        for (int i = 11; i < 15; i++)
        {
            MotoProp itemProp = MotoGameManager.Instance.NetPlayerInfo.UserProps.Find(item => item.PropID == i);

            // Shows a lock sprite for each of props 11 to 14 the player does not own, so LockList
            // needs at least 4 entries.
            LockList[i - 11].enabled = (itemProp == null);
        }
    }

    void UpdateHeadPhoto()
    {
        HeadTex.mainTexture = Resources.Load("Heads/" + MotoGameManager.Instance.NetPlayerInfo.HeadID) as Texture;
    }

    public void UpdateNickName()
    {
        StartCoroutine(IEUpdateNickName());
    }
    public IEnumerator IEUpdateNickName()
    {
        yield return StartCoroutine(MotoGameManager.Instance.GetPlayerInfo());

        NickName.text = "呢称:" + MotoGameManager.Instance.NetPlayerInfo.UserNickName;
    }



}
