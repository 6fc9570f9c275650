/*
 * Downloads the activity list XML from the game server and builds one list item per entry under
 * the UIGrid_Activitys grid. It then downloads each item's background texture one at a time, and a
 * loading overlay stays up until the last texture request finishes. Clicking an item makes
 * HuoDongSelect call ShowDetailMessage with that item's index, which swaps the list panel for the
 * entry's message. UIBack reverses that swap, or hands off to RoomUIManager when the list is
 * already showing. Created items are tracked in mItemList so that OnDestroy can remove them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Collections;

/// <summary>
/// 此类负责活动界面的显示
/// </summary>
public class HuoDong : MonoBehaviour {

    public GameObject[] HuoDongTeams;
    /// <summary>
    /// 活动列表面板
    /// </summary>
    [HideInInspector]
    public GameObject DropListGUI;

    public GameObject ItemPrefab;//list item gameobject;

    [HideInInspector]
    public Transform ItemParent;//list item parent;

    public List<Activitys> DayActivitys;

    public UILabel DetailLabel;

    /// <summary>
    /// item innstance object list;
    /// </summary>
    private List<GameObject> mItemList = new List<GameObject>();

    void Awake()
    {
        // Indexes 1 and 2 are hidden here, so HuoDongTeams needs at least three entries or Awake
        // throws.
        HuoDongTeams[1].SetActive(false);
        HuoDongTeams[2].SetActive(false);
    }
    IEnumerator Start()
    {
        // These name lookups overwrite any inspector values, so the scene must contain objects
        // with exactly these names.
        ItemParent=GameObject.Find("UIGrid_Activitys").transform;
        DropListGUI = GameObject.Find("UIPanel_Activitys");
        RoomUIManager.Instance.ShowLoading(true, "正在加载中,请稍候...");
        WWW www = new WWW("http://" + MotoGameManager.Instance.ServerURL + "/MotoConfigs/Activity.xml");
        yield return www;
        // On a download error the list stays empty, so both loops below are skipped and the
        // overlay is hidden straight away.
        if (www.error != null)
        {
            Debug.LogError(www.error);
            DayActivitys = new List<Activitys>();
        }
        else
        {
            Debug.Log(www.text);
            DayActivitys = new List<Activitys>();

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(www.text);
            // Every child of the root must be an element with title, message and tex attributes; a
            // missing attribute makes the indexer return null and the Value read throws.
            XmlNodeList xmlNodelist = xmldoc.DocumentElement.ChildNodes;
            foreach (XmlElement elemt in xmlNodelist)
            {
              
                Activitys at = new Activitys();
                at.Title =elemt.Attributes["title"].Value;
                at.Message = elemt.Attributes["message"].Value;
                at.TexUrl = elemt.Attributes["tex"].Value;

                DayActivitys.Add(at);
            }
              
            
        }

        // Background textures are collected in the same order as DayActivitys, so titleTex[i] in
        // the second loop belongs to activity i.
        List<UITexture> titleTex=new List<UITexture>();
        //初始化所有的item
        int length =DayActivitys.Count;
           
        mItemList = new List<GameObject>();
        for (int i = 0; i < length;i++ )
        {
            GameObject item =Instantiate(ItemPrefab) as GameObject;
            mItemList.Add(item);
            item.name = "item" + i;
           
            item.transform.FindChild("TitleLabel").GetComponent<UILabel>().text =DayActivitys[i].Title;
            titleTex.Add(item.transform.FindChild("Background").GetComponent<UITexture>()); 
            // The index into DayActivitys, which HuoDongSelect passes back to ShowDetailMessage.
            item.GetComponent<HuoDongSelect>().ID = i;

            // After reparenting, scale and position are reset to neutral values so that UIGrid
            // alone decides placement once repositionNow triggers its next layout.
            item.transform.parent =ItemParent;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            ItemParent.GetComponent<UIGrid>().repositionNow = true;
        }

        // Textures are fetched one after another because each request is awaited in turn; a failed
        // request is only logged and leaves that item's background unchanged.
        for (int i = 0; i < length;i++ )
        {
          
            // Each item gets its own material, so assigning one texture does not change the other
            // items.
            Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            string url = "http://" + MotoGameManager.Instance.ServerURL + "/MotoConfigs/" + DayActivitys[i].TexUrl;

            www = new WWW(url);
            yield return www;
            if (www.error != null)
            {
                Debug.LogError(www.error);
            }
            else
            {
                mat.mainTexture = www.texture;
                titleTex[i].material = mat;
                titleTex[i].MakePixelPerfect();
            }
        }

        RoomUIManager.Instance.ShowLoading(false, string.Empty);  
    }
   



    void OnDestroy()
    {
        int count = mItemList.Count;
        for (int i = 0; i < count; i++)
        {
            Destroy(mItemList[i]);
        }
        mItemList = new List<GameObject>();
    }

    
   
    /// <summary>
    /// id must be a valid DayActivitys index, such as the ID that Start set on an item.
    /// </summary>
    public void ShowDetailMessage(int id)
    {
        DropListGUI.SetActive(false);
        DetailLabel.gameObject.SetActive(true);
        DetailLabel.text = DayActivitys[id].Message;
    }
    public void UIBack()
    {
        if (DetailLabel.gameObject.activeInHierarchy)
        {
            DetailLabel.gameObject.SetActive(false);
            DropListGUI.SetActive(true);
        }
        else
            RoomUIManager.Instance.UIBack();
        
    }
}
