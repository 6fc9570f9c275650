/*
 * Sends profile-change requests to the game server and reports the outcome. Awake builds the base
 * URL from MotoGameManager.ServerURL. Each ChangeInfoAction overload appends an action name and a
 * random query value, posts the given form, and shows a loading overlay while waiting. The reply
 * text "success" shows the optional tip and runs the overload's follow-up, any other text becomes
 * the tip itself, and a network error shows a fixed tip. The overloads differ only in loading text
 * and follow-up: none, notifying then destroying a window, or calling a named method on a target.
 */
using UnityEngine;
using System.Collections;

public class PlayerInfoManager : MonoBehaviour
{

    private static PlayerInfoManager myInstance;

    /// <summary>
    /// Finds the scene's PlayerInfoManager on first use and caches it. Callers get null if none
    /// exists.
    /// </summary>
    public static PlayerInfoManager Instance
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(PlayerInfoManager)) as PlayerInfoManager;
            }
            return myInstance;
        }
    }
    public string ServerUrl;
    void Awake()
    {
        // Ends with action= so callers append the action name; for example, "editpass" yields a
        // URL ending in Handler.ashx?action=editpass. Built in Awake so it is set before Start
        // methods run in the same scene load.
        ServerUrl = "http://" + MotoGameManager.Instance.ServerURL + "/Handler.ashx?action=";
    }
    void Start()
    {

    }

    public IEnumerator ChangeInfoAction(string action, WWWForm form, string tips)
    {    
        RoomUIManager.Instance.ShowLoading(true, "正在更新游戏记录,请稍候...");
        // The random x value from 0 to 999 varies the URL between calls.
        string url = ServerUrl + action + "&x=" + Random.Range(0, 1000);
        WWW result = new WWW(url, form);
        yield return result;
        if (result.error != null)
        {
            Debug.Log(result.error);
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("网络连接失败，请稍后再试！");
        }
        else
        {
            Debug.Log("result:" + result.text);
           
            switch (result.text)
            {
                case "success":
                    // An empty tips string suppresses the success tip.
                    if (tips.Length > 0)
                    {
                        MotoGameManager.Instance.mMotoJavaManager.ShowTips(tips);
                    }
                    break;

                default:
                    MotoGameManager.Instance.mMotoJavaManager.ShowTips(result.text);
                    break;

            }
        }
        RoomUIManager.Instance.ShowLoading(false, string.Empty);
    }

    public IEnumerator ChangeInfoAction(string action, WWWForm form, GameObject hideObject, string tips)
    {    
        RoomUIManager.Instance.ShowLoading(true, "正在更改密码,请稍候...");
        string url = ServerUrl + action + "&x=" + Random.Range(0, 1000);
        WWW result = new WWW(url, form);
        yield return result;
        if (result.error != null)
        {
            Debug.Log(result.error);
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("网络连接失败，请稍后再试！");
        }
        else
        {
            Debug.Log("result:" + result.text);
            
            switch (result.text)
            {
                case "success":
                    if (tips.Length > 0)
                    {
                        MotoGameManager.Instance.mMotoJavaManager.ShowTips(tips);
                    }
                    // InfoChanged is sent before Destroy, so the window's own handler, such as
                    // PasswordChange.InfoChanged, runs while the object still exists. A window
                    // without that handler is still destroyed.
                    hideObject.SendMessage("InfoChanged", SendMessageOptions.DontRequireReceiver);
                    Destroy(hideObject);
                    break;

                default:
                    MotoGameManager.Instance.mMotoJavaManager.ShowTips(result.text);
                    break;

            }
        }
        RoomUIManager.Instance.ShowLoading(false, string.Empty);
    }


    public IEnumerator ChangeInfoAction(string action, WWWForm form, GameObject target, string function, string tips)
    {    
        RoomUIManager.Instance.ShowLoading(true, "正在更改昵称,请稍候...");
        string url = ServerUrl + action + "&x=" + Random.Range(0, 1000);
        WWW result = new WWW(url, form);
        yield return result;
        if (result.error != null)
        {
            Debug.Log(result.error);
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("网络连接失败，请稍后再试！");
        }
        else
        {
            Debug.Log("result:" + result.text);
           
            switch (result.text)
            {
                case "success":
                    if (tips.Length > 0)
                    {
                        MotoGameManager.Instance.mMotoJavaManager.ShowTips(tips);
                    }
                    // Calls the named method on target through SendMessage. Nothing fails if no
                    // component defines it.
                    target.SendMessage(function, SendMessageOptions.DontRequireReceiver);
                    break;

                default:
                    MotoGameManager.Instance.mMotoJavaManager.ShowTips(result.text);
                    break;
            }
        }
        RoomUIManager.Instance.ShowLoading(false, string.Empty);
    }



}
