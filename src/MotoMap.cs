/*
 * Runs a map-select screen that shows five consecutive maps at a time out of TotalMapsCount,
 * keeping the chosen map in the middle slot where possible. OnSelectMap is the core step. It fills
 * each of the five slots from MotoGameManager's MapsConfig (name, stars, lock icon, preview
 * texture) and enlarges the chosen slot. It then shows that map's medal values, mission, best
 * time, and either the start or the buy button. PreMap and NextMap move m_CurSelectIndex one map
 * at a time and call OnSelectMap again, and Start shows map 0 first.
 */
using UnityEngine;

public class MotoMap : MonoBehaviour
{
    public GameObject Bt_Start;

    public GameObject Bt_BuyRoads;

    [HideInInspector]
    public int TotalMapsCount = 5;

    public string MapsOpenKey;

    public GameObject SelectedItemCover;

    /// <summary>
    /// Positions for the selection cover, indexed by slot (0–4) within the visible window, not by
    /// map index.
    /// </summary>
    public Vector3[] SelectedItemPos;

    public UILabel GoldShow;

    public UILabel SilverShow;

    public UILabel CopperShow;

    public UILabel MissionShow;

    public UILabel BestShow;

    public UILabel PlayerMark;

    /// <summary>
    /// Absolute map index into MapsConfig; the on-screen slot is worked out from it in OnSelectMap.
    /// </summary>
    private int m_CurSelectIndex = 0;

    Vector3 m_NormalScale = new Vector3(100, 125, 1);

    public Transform[] MapItemList;

    /// <summary>
    /// Static, so it outlives this component and the first-charge panel opens at most once per run
    /// when the key is missing.
    /// </summary>
    public static bool HasShowCharge = false;
    void Awake()
    {
        Bt_BuyRoads.SetActive(false);

        if (!PlayerPrefs.HasKey(GlobalVariables.FirstChargeKey) && !HasShowCharge)
        {
              RoomUIManager.Instance.ShowFirstCharge();
                HasShowCharge = true;
                
        }
    }

    // Use this for initialization
    void Start()
    {
        MotoGameManager.Instance.isSingleMode = true;

        // Replaces the initializer value of 5; OnSelectMap reads MapsConfig up to index
        // TotalMapsCount - 1.
        TotalMapsCount = 15;

        OnSelectMap(0);

        PlayerMark.text = MotoGameManager.Instance.GetPlayerMark().ToString();

        // Hands the label to the manager so the score shown here can be updated from there.
        MotoGameManager.Instance.PlayerMarkLabel = PlayerMark;

        RoomUIManager.Instance.ShowLoading(false, string.Empty);
    }


    void PreMap()
    {
        // Stops at the first map, but the screen is still refreshed.
        if (m_CurSelectIndex > 0)
        {
            m_CurSelectIndex--;
        }

        OnSelectMap(m_CurSelectIndex);
    }

    void NextMap()
    {
        // Stops at the last map, index TotalMapsCount - 1.
        if (m_CurSelectIndex < TotalMapsCount-1)
        {
            m_CurSelectIndex++;
        }

        OnSelectMap(m_CurSelectIndex);
    }
    /// <summary>
    /// 由选地图界面传过来地图ID，根据ID显示地图5张图片。
    /// </summary>
    /// <param name="id"></param>
    public void OnSelectMap(int id)
    {
        int TemStartID=0;
        int TemSelectID = 0;
        m_CurSelectIndex = id;

        // Window rule with 15 maps: ids 0–2 use window 0–4 with slot = id; id 7 uses window 5–9,
        // slot 2; ids 12–14 use window 10–14.
        if (id <= 2)
        {
            TemSelectID = id;
            TemStartID = 0;
        }
        else if (TotalMapsCount - 1 - id <= 2)
        {
            TemStartID = TotalMapsCount - 5;

            // td is 2 + number of maps after id; 3 stays 3, 2 becomes 4 and 4 becomes 2. So id 13
            // lands in slot 3, id 14 in slot 4 and id 12 in slot 2.
            int td = TotalMapsCount - 1 - id + 2;

            if (td == 3)
            {
                

            }
            else if (td == 2)
            {
                td = 4;
            }
            else
            {
                td = 2;
            }
            TemSelectID = td;
        }
        else
        {
            TemSelectID = 2;
            TemStartID = id - 2;
        }

        for (int j = 0; j < 5; j++)
        {
            // Shows MapID + 1, so a map with MapID 0 is labelled "1.".
            MapItemList[j].transform.FindChild("Label_Map").GetComponent<UILabel>().text = (MotoGameManager.Instance.MapsConfig[TemStartID + j].MapID+1).ToString()+"."+MotoGameManager.Instance.MapsConfig[TemStartID + j].MapName;

            MapItemList[j].transform.FindChild("Sprite (UI_Map_Box)").GetComponent<MapSelectID>().CurrentID = MotoGameManager.Instance.MapsConfig[TemStartID + j].MapID;
            // An enabled road shows its star slider and hides the lock icon; a locked one does the
            // reverse.
            bool IfShow = MotoGameManager.Instance.GetRoadIfEnable(TemStartID + j);

            UISlider t = MapItemList[j].transform.FindChild("Star").GetComponent<UISlider>();

            t.sliderValue = MotoGameManager.Instance.GetRoadStars(TemStartID + j);

            t.gameObject.SetActive(IfShow);

            MapItemList[j].transform.FindChild("Sprite (UI_Lock_Ico)").gameObject.SetActive(!IfShow);

            Material M = new Material(Shader.Find("Unlit/Texture"));

            // Preview textures are loaded by 1-based position, so window index 10 loads
            // "MapTexs/ST11".
            M.mainTexture = Resources.Load("MapTexs/ST"+(TemStartID + j + 1)) as Texture;

            MapItemList[j].transform.FindChild("Map").GetComponent<UITexture>().material = M;
            
        }

        // Runs after every slot has a new material, so textures from earlier selections that
        // nothing references any more can be released.
        Resources.UnloadUnusedAssets();

        // All slots go back to normal size first, so only the current selection stays enlarged.
        ResetItemTf();

        MapItemList[TemSelectID].FindChild("Map").localScale = new Vector3(110,138,1);

        SelectedItemCover.transform.localPosition = SelectedItemPos[TemSelectID];

        Map map = MotoGameManager.Instance.MapsConfig[TemStartID + TemSelectID];

        GoldShow.text = map.Gold.ToString();

        SilverShow.text = map.Silver.ToString();
        
        CopperShow.text = map.Copper.ToString();
        
        MissionShow.text = map.Mission.ToString();

        bool IfEnable = MotoGameManager.Instance.GetRoadIfEnable(TemStartID + TemSelectID);

        // A locked map leaves CurrentMapConfigID at its previous value.
        if (IfEnable)
        {
            MotoGameManager.Instance.CurrentMapConfigID = TemStartID + TemSelectID;
        }

        Bt_Start.SetActive(IfEnable);

        Bt_BuyRoads.SetActive(!IfEnable);

       int best= MotoGameManager.Instance.GetRoadBestTime(TemStartID + TemSelectID);

       // 1000 marks a road with no recorded time. For example, best = 125 gives Floor(125/60) = 2
       // and 125 % 60 = 5, shown as "02:05".
       if (best!= 1000)
       {
           BestShow.text = "最好成绩:" + (Mathf.Floor(best/60f)).ToString().PadLeft(2,'0')+":"+( best%60).ToString().PadLeft(2,'0');
       }
       else
       {
           BestShow.text = "最好成绩:未完成";
       }
    }

    void ShowSelectItem(int itemID)
    {

    }

    /// <summary>
    /// Resets the "Map" child of all five slots to m_NormalScale (100,125,1), undoing the
    /// (110,138,1) enlargement.
    /// </summary>
    void ResetItemTf()
    {
        for (int j = 0; j < 5; j++)
        {
            MapItemList[j].FindChild("Map").localScale = m_NormalScale;
        }
    }

    public void SetAllRoadsEnable()
    {
        for (int j = 0; j < TotalMapsCount; j++)
        {
        }
    }
}
