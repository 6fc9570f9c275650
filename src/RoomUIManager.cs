/*
 * Keeps at most one pop-up GUI under GUIParent for the room scene. SetGUIEnable destroys every GUI
 * it created before, loads the named prefab from Resources/GUIs, parents and resets it, and
 * records it as current. The Show methods are thin wrappers that each name one prefab. The loading
 * and result-waiting overlays are separate objects toggled directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomUIManager : MonoBehaviour
{
    public Transform GUIParent;
    private GameObject CurrentGUI;
    public string CurrentGUIName;

    public GameObject LoadingCover;
    public GameObject ResultWaiting;
    public UILabel LoadingTips;
    public UILabel ResultWaitingTips;
    private static RoomUIManager myInstance;
    public static RoomUIManager Instance
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(RoomUIManager)) as RoomUIManager;
            }

            return myInstance;
        }
    }

    /// <summary>
    /// Every GUI made by SetGUIEnable; DestroyAllGUIs empties it by replacing the list.
    /// </summary>
    private List<GameObject> m_InstanceGUIList = new List<GameObject>();

    // Use this for initialization
    void Start()
    {

    }

    public void UIBack()
    {
        // Clears the name and destroys the current GUI; the object stays in the list until the
        // next DestroyAllGUIs call.
        CurrentGUIName = string.Empty;
        Destroy(CurrentGUI);
    }

    public void ShowAbout()
    {
        SetGUIEnable("About_Group");
    }

    public void ShowFirstCharge()
    {
        SetGUIEnable("FirstCharge");
    }

    public void ShowLoading(bool show, string tips)
    {
        LoadingTips.text = tips;
        LoadingCover.SetActive(show);
    }

    public void ShowResultWaiting(bool show, string tips)
    {
        ResultWaitingTips.text = tips;

        // Toggles the object only when its state differs, while the tip text is updated on every
        // call.
        if (ResultWaiting.activeInHierarchy != show)
        {
            ResultWaiting.SetActive(show);
        }
    }

    public StoreBox ShowStoreBox()
    {
        return SetGUIEnable("StoreBox").GetComponent<StoreBox>();
    }

    void ShowMysteryBox()
    {
        SetGUIEnable("Choujiang_Group");
    }

    void ShowHuoDong()
    {
        SetGUIEnable("HuoDong_Group");
    }

    void ShowKeFu()
    {
        SetGUIEnable("Zaixiankefu_Group");
    }

    void ShowHeadChange()
    {
        SetGUIEnable("Head_Group");
    }

    void ShowAccountChange()
    {
        SetGUIEnable("System_Group");
    }

    void ShowLeaderboard()
    {
        SetGUIEnable("Champ_Group");
    }

    void ShowChangePW()
    {
        SetGUIEnable("ChangPassWord_Group");
    }

    void ShowTeach()
    {
        SetGUIEnable("Teach_Group");
    }

    void ShowSetting()
    {
        SetGUIEnable("Setting_Group");
    }

    void ShowHelp()
    {
        SetGUIEnable("Help_Group");
    }

    public GameObject SetGUIEnable(string guiname)
    {
        DestroyAllGUIs();

        // The prefab must exist at the Resources path GUIs/ plus guiname for the lines below to
        // work.
        GameObject obj = Instantiate(Resources.Load("GUIs/" + guiname)) as GameObject;
        obj.name = CurrentGUIName = guiname;
        obj.transform.parent = GUIParent;
        // Zero local position and unit scale place the GUI at the parent's origin at the parent's
        // scale.
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        CurrentGUI = obj;
        m_InstanceGUIList.Add(obj);

        return obj;
    }

    public void DestroyAllGUIs()
    {
        foreach (GameObject obj in m_InstanceGUIList)
        {
            Destroy(obj);
        }

        m_InstanceGUIList = new List<GameObject>();
    }
}
