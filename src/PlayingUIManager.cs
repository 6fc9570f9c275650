/*
 * Drives the in-race HUD and the in-race prop shop for the player's bike. Each frame, Update reads
 * the BikeController cached in Start to show elapsed time, rank, lap and a speed needle. It also
 * runs two countdown timers that show looping hint animations. DJSelect spends one unit of a prop,
 * from locally stored counts in single mode or from the player's network prop list otherwise, and
 * opens the buy box when none are left. The buy box pauses the game; BuyProp pays from local
 * points or through the server, then closes the box, resumes and refreshes the four count labels
 * through UpdatePropInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayingUIManager : MonoBehaviour
{
    public GameObject PropObj;
    public UILabel Label_UseTime;
    public UILabel Label_RandIndex;
    public UILabel Label_CirecleNum;
    public UISprite ControlType;
    public GameObject LastTimeTishiObj;
    public GameObject LastTurnDirectTishiObj;
    /// <summary>
    /// Indexed 0 to 3 for prop IDs 1 to 4; UpdatePropInfo writes all four, so the array needs at
    /// least four entries.
    /// </summary>
    public UILabel[] PropCountLabel;

    private static PlayingUIManager myInstance;
    private MotoGameManager m_GameManager;
    private BikeController m_BikeControl;
    
    public static PlayingUIManager Instance
    {
        get
        {
            if (myInstance == null)
            {
                // Searches the scene only while the cache is null; if no such object exists, the
                // property returns null.
                myInstance = FindObjectOfType(typeof(PlayingUIManager)) as PlayingUIManager;
            }

            return myInstance;
        }
    }

    [HideInInspector]
    public int CurrentSpeedPropNum;
    [HideInInspector]
    public int CurrentBigMissilePropNum;
    [HideInInspector]
    public int CurrentSmallMissilePropNum;
    [HideInInspector]
    public int CurrentLandMinePropNum;
    /// <summary>
    /// TishiLastCirleTime and TishiLongDirectTime are seconds left for the two hint animations;
    /// they are set positive elsewhere, counted down in Update and zeroed whenever the race is not
    /// running.
    /// </summary>
    [HideInInspector]
    public float TishiLastCirleTime;
	[HideInInspector]
	public float TishiLongDirectTime;

    // Use this for initialization
    void Awake()
    {
        // Hidden in Awake so the box is already off before any Start runs and before DJSelect can
        // open it.
        StoreBoxUI.SetActive(false);
    }

    void Start()
    {
        m_GameManager = MotoGameManager.Instance;
        // Start needs MotoGameManager.Instance and its Player with a BikeController; Update and
        // every prop handler use this cached reference.
        m_BikeControl = m_GameManager.Player.GetComponent<BikeController>();

        UpdatePropInfo();

        LastTimeTishiObj.SetActive(false);
        PropObj.SetActive(false);
        LastTurnDirectTishiObj.SetActive(false);

        // True hides the on-screen ControlButtons; false shows them and sets the matching sprite,
        // the same mapping ChangeControlTypeShow uses.
        bool val = MotoSetting.GetGameControl();

        ControlButtons.SetActive(!val);
        if (!val)
        {
            ControlType.spriteName = "UI_Game_ChuPing";
        }
    }

    // Update is called once per frame
    void Update()
    {
        // During a started race the labels are live; otherwise the final rank is shown and both
        // hint timers are cleared.
        if (m_BikeControl != null && m_GameManager.IsGameStarted)
        {
            // Converts UseTime in seconds to whole milliseconds and splits it; for example, 83.456
            // gives 83456 ms, 1 minute, 23 seconds and 45 hundredths, shown as 01:23:45.
            useTime = (int)(m_BikeControl.UserData.UseTime * 1000);
            totalSeconds = useTime / 1000;
            minite = totalSeconds / 60;
            second = totalSeconds % 60;
            haomiao = (useTime % 1000) / 10;

            // The third field is hundredths of a second, not milliseconds.
            Label_UseTime.text = string.Format("{0:D2}", minite) + ":" + string.Format("{0:D2}", second) + ":" + string.Format("{0:D2}", haomiao);
            Label_RandIndex.text = "名次:" + m_BikeControl.CurrentRankIndex;
            // Circle is shown plus one, so a value of 0 reads as lap 1 of TotalCircle.
            Label_CirecleNum.text = "圈数:" + (m_BikeControl.UserData.Circle + 1) + "/" + m_GameManager.TotalCircle;

            SpeedText.text = Mathf.FloorToInt(m_BikeControl.CurrentSpeed).ToString();
            // Turns the needle from 178 degrees at zero speed to 178 - 230 = -52 degrees at
            // MaxSpeed; half of MaxSpeed gives 63 degrees.
            SpeedPoint.localEulerAngles = new Vector3(0, 0, 178 - 230 * (m_BikeControl.CurrentSpeed / m_BikeControl.MaxSpeed));

        }
        else
        {
            Label_RandIndex.text = m_BikeControl.FinalRankIndex.ToString();

            // Zeroing both timers makes the countdown blocks below skip their work until something
            // sets them again.
            TishiLastCirleTime = 0;
            TishiLongDirectTime = 0;
        }

        // The hint is switched on and set to loop only on the frame it is found inactive, so the
        // animation is not restarted every frame.
        if (TishiLastCirleTime > 0)
        {
            if (!LastTimeTishiObj.activeInHierarchy)
            {
                LastTimeTishiObj.SetActive(true);
                LastTimeTishiObj.animation.wrapMode = WrapMode.Loop;
                LastTimeTishiObj.animation.Play();
            }

            TishiLastCirleTime -= Time.deltaTime;

            // Hides the hint on the frame the timer reaches or passes zero; a slightly negative
            // leftover still fails the > 0 test on the next frame.
            if (TishiLastCirleTime <= 0)
            {
                LastTimeTishiObj.SetActive(false);
            }
        }

		// Same countdown pattern for the direction hint, with its own timer and object.
		if(TishiLongDirectTime > 0)
		{
			if (!LastTurnDirectTishiObj.activeInHierarchy)
			{
				LastTurnDirectTishiObj.SetActive(true);
				LastTurnDirectTishiObj.animation.wrapMode = WrapMode.Loop;
				LastTurnDirectTishiObj.animation.Play();
			}
			
			TishiLongDirectTime -= Time.deltaTime;
			
			if (TishiLongDirectTime <= 0)
			{
				LastTurnDirectTishiObj.SetActive(false);
			}
		}
    }

    void OnUseSpeedPropPress()
    {
        // Prop IDs passed to UseProp are 1 speed, 2 small missile, 3 big missile and 4 land mine;
        // DJSelect maps its id to these handlers the same way.
        m_BikeControl.UseProp(1);
    }

    void OnUseSmallMissilePress()
    {
        m_BikeControl.UseProp(2);
    }

    void OnUseBigMissilePress()
    {
        m_BikeControl.UseProp(3);
    }

    void OnUseLandMinePress()
    {
        m_BikeControl.UseProp(4);
    }

    void OnPropPress()
    {
        // Uses the parameterless UseProp overload, then hides the prop button.
        m_BikeControl.UseProp();
        PropObj.SetActive(false);
    }

    void ControlTypeChange()
    {
        m_GameManager.mMotoJavaManager.ShowChangeControlType(this.gameObject);

    }

    void ChangeControlTypeShow()
    {
        // Rereads the saved setting: true hides ControlButtons and shows UI_Game_ZhongLi, false
        // shows the buttons and UI_Game_ChuPing; MakePixelPerfect resizes the sprite to the new
        // image.
        bool val = MotoSetting.GetGameControl();

        ControlButtons.SetActive(!val);
        string tex = val ? "UI_Game_ZhongLi" : "UI_Game_ChuPing";
        ControlType.spriteName = tex;
        ControlType.MakePixelPerfect();
    }

    public GameObject ControlButtons;
    public UILabel SpeedText;
    public Transform SpeedPoint;
    public void AllSoundsControl()
    {
        // The suffix is chosen from the state before AllSoundsControl toggles it: sounds on give
        // suffix 0, sounds off give suffix 1.
        GameSoundSprite.spriteName = "UI_Game_Sound_" + (!m_GameManager.mGameAudioControler.IsAllSoundsOn ? "1" : "0");
        m_GameManager.mGameAudioControler.AllSoundsControl();
    }

    public UISprite GameSoundSprite;

    #region StoreBoxUI
    public GameObject StoreBoxUI;
    public UISprite PropTex;
    public UILabel PropNameShow;
    public UILabel PropCountShow;
    public UILabel PropPriceShow;
    public string[] PropNames;

    /// <summary>
    /// Scratch values for the time display in Update, recomputed every frame.
    /// </summary>
    private int useTime;
    private int totalSeconds;
    private int minite;
    private int second;
    private int haomiao;
    
    /// <summary>
    /// Quantity shown in the buy box; it starts at 5, MinusProp never takes it below 1, and
    /// HideBuyPropBox resets it to 5.
    /// </summary>
    public int PropCount = 5;

    [HideInInspector]
    public int CurrentPropID = 1;
    
    public void AddProp()
    {
        PropCount++;

        PropCountShow.text = PropCount.ToString();
        // Total price is quantity times unit price; for example, 6 units at 10 each shows 60.
        PropPriceShow.text = PropCount * MotoGameManager.Instance.PropPrices[CurrentPropID - 1] + "积分";
    }

    public void MinusProp()
    {
        // Stops at 1, so the smallest order is one unit.
        if (PropCount > 1)
        {
            PropCount--;
        }

        PropCountShow.text = PropCount.ToString();
        PropPriceShow.text = PropCount * MotoGameManager.Instance.PropPrices[CurrentPropID - 1] + "积分";
    }

    /// <summary>
    /// Spends one unit of prop id (1 to 4). In single mode the count is MotoGameManager's stored
    /// number at id - 1; otherwise it is the matching entry in NetPlayerInfo.UserProps. With stock
    /// the prop fires and the labels refresh; with none, the buy box opens for that id.
    /// </summary>
    public void DJSelect(int id)
    {
        // Set first so ShowBuyPropBox and BuyProp price the right prop.
        this.CurrentPropID = id;
        if (m_GameManager.isSingleMode)
        {
            int num = m_GameManager.GetPropNum(id - 1);

            if (num > 0)
            {
                num--;
                // The decremented count is stored before the prop fires, so UpdatePropInfo below
                // shows the new value.
                m_GameManager.SetPropNum(id - 1, num);

                if (id == 1)
                {
                    OnUseSpeedPropPress();
                }
                else if (id == 2)
                {
                    OnUseSmallMissilePress();
                }
                else if (id == 3)
                {
                    OnUseBigMissilePress();
                }
                else if (id == 4)
                {
                    OnUseLandMinePress();
                }

                UpdatePropInfo();
            }
            else
            {
                ShowBuyPropBox(id);
            }
        }
        else
        {
            // Takes the first entry whose PropID equals id; a missing entry is handled the same as
            // zero stock.
            MotoProp prop = MotoGameManager.Instance.NetPlayerInfo.UserProps.Find(item =>
            {
                return item.PropID == id;
            });

            if (prop != null && prop.PropCount > 0)
            {
                // Decrements the local copy at once; IEUseProp then reports the use and, on
                // success, reloads prop info from the server.
                prop.PropCount--;
                if (id == 1)
                {
                    OnUseSpeedPropPress();
                }
                else if (id == 2)
                {
                    OnUseSmallMissilePress();
                }
                else if (id == 3)
                {
                    OnUseBigMissilePress();
                }
                else if (id == 4)
                {
                    OnUseLandMinePress();
                }

                // Runs as a coroutine so the race continues while the request is in flight; labels
                // update only after the server answers success.
                StartCoroutine(IEUseProp(id));
            }
            else
            {
                ShowBuyPropBox(id);
            }
        }
    }

    void ShowBuyPropBox(int id)
    {
        // Pauses the game while the box is open; HideBuyPropBox resumes it, so the two calls must
        // stay paired.
        MotoGameManager.Instance.GamePause();

        StoreBoxUI.SetActive(true);
        // Sprite name is UI_Skill_0 followed by the id, e.g. UI_Skill_02 for id 2; PropNames is
        // read at id - 1.
        PropTex.spriteName = "UI_Skill_0" + id;
        PropNameShow.text = PropNames[id - 1];

        PropCountShow.text = PropCount.ToString();
        PropPriceShow.text = PropCount * MotoGameManager.Instance.PropPrices[CurrentPropID - 1] + "积分";
    }

    void HideBuyPropBox()
    {
        StoreBoxUI.SetActive(false);

        // Resets the quantity so the next box opens at the default of 5.
        PropCount = 5;
        MotoGameManager.Instance.GameResume();
    }

    public void BuyProp()
    {
        // Single mode pays from locally stored points; network mode checks the balance and pays
        // through the server in IEBuyProp.
        if (MotoGameManager.Instance.isSingleMode)
        {
            int playerPoints = m_GameManager.GetPlayerMark();
            // Price is unit price times quantity; for example, unit 20 and quantity 5 cost 100,
            // and with 80 points the tip reports price 100 and a shortfall of 20.
            int price = MotoGameManager.Instance.PropPrices[CurrentPropID - 1] * PropCount;
            Debug.Log("CurrentPropID:" + CurrentPropID);
            if (playerPoints >= price)
            {
                playerPoints -= price;
                m_GameManager.SetPlayerMark(playerPoints);
                // Stores PropCount as the count for this prop, then closes the box, which also
                // resumes the game.
                m_GameManager.SetPropNum(CurrentPropID - 1, PropCount);

                HideBuyPropBox();
                UpdatePropInfo();
            }
            else
            {
                Debug.Log("荣誉分不足，请充值！");
                MotoGameManager.Instance.mMotoJavaManager.ShowCanntBuyPropTips(price, price - playerPoints);
            }
        }
        else
        {
            StartCoroutine(IEBuyProp());
        }
    }

    IEnumerator IEBuyProp()
    {
        Debug.Log("IEBuyProp, propid " + CurrentPropID + " num is" + PropCount);

        // The prop id is copied to a local before the request; PropCount is read into the form
        // before the yield.
        int propid = CurrentPropID;
        int price = MotoGameManager.Instance.PropPrices[CurrentPropID - 1] * PropCount;

        // Checks the locally known points first, so no request is sent when the balance is already
        // too low.
        if (MotoGameManager.Instance.NetPlayerInfo.UserPoints >= price)
        {
            WWWForm form = new WWWForm();
            form.AddField("username", MotoGameManager.Instance.NetPlayerInfo.UserName);
            form.AddField("pass", MotoGameManager.Instance.NetPlayerInfo.UserPassWord);
            form.AddField("propid", propid);
            form.AddField("num", PropCount);

            Debug.Log("propid:" + propid);

            // Appends x with a random integer from 0 to 999, so successive requests use differing
            // URLs.
            string url = PlayerInfoManager.Instance.ServerUrl + "buyprop" + "&x=" + Random.Range(0, 1000);

            WWW result = new WWW(url, form);
            // Waits for the POST to finish; a non-null error means the transfer failed, and the
            // box stays open.
            yield return result;

            if (result.error != null)
            {
                Debug.Log(result.error);
                MotoGameManager.Instance.mMotoJavaManager.ShowTips("网络连接失败，请稍后再试！");
            }
            else
            {
                Debug.Log("result:" + result.text);

                // Only the exact body success counts as a purchase; any other body is shown to the
                // player as a tip.
                switch (result.text)
                {
                    case "success":
                        {
                            MotoGameManager.Instance.mMotoJavaManager.ShowTips("恭喜您，道具购买成功！");
                            // Waits for the refreshed prop list before updating labels, so the
                            // counts match the server.
                            yield return StartCoroutine(MotoGameManager.Instance.GetPropInfo());
                            HideBuyPropBox();
                            UpdatePropInfo();
                            break;
                        }
                    default:
                        MotoGameManager.Instance.mMotoJavaManager.ShowTips(result.text);
                        break;
                }

            }
        }
        else
        {
            Debug.Log("积分不足，请在商城内兑换足够积分！");
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("积分不足，请在商城内兑换足够积分！");
        }
    }

    /// <summary>
    /// Reports one use of propid, with the same credentials and URL pattern as IEBuyProp; errors
    /// are only logged, and success reloads prop info and redraws the counts.
    /// </summary>
    IEnumerator IEUseProp(int propid)
    {
        Debug.Log("IEUseProp, propid " + propid);

        WWWForm form = new WWWForm();
        form.AddField("username", MotoGameManager.Instance.NetPlayerInfo.UserName);
        form.AddField("pass", MotoGameManager.Instance.NetPlayerInfo.UserPassWord);
        form.AddField("propid", propid);

        Debug.Log("propid:" + propid);

        string url = PlayerInfoManager.Instance.ServerUrl + "useprop" + "&x=" + Random.Range(0, 1000);

        WWW result = new WWW(url, form);
        yield return result;

        if (result.error != null)
        {
            Debug.Log(result.error);
        }
        else
        {
            Debug.Log("result:" + result.text);

            switch (result.text)
            {
                case "success":
                    {
                        yield return StartCoroutine(MotoGameManager.Instance.GetPropInfo());
                        UpdatePropInfo();

                        break;
                    }
                default:
                    MotoGameManager.Instance.mMotoJavaManager.ShowTips(result.text);
                    break;
            }
        }
    }

    void UpdatePropInfo()
    {
        // Single mode reads stored counts 0 to 3; network mode looks up PropIDs 1 to 4, writes
        // each to label i - 1, and shows 0 when the player has no entry for that ID.
        if (m_GameManager.isSingleMode)
        {
            for (int i = 0; i < 4; i++)
            {
                PropCountLabel[i].text = m_GameManager.GetPropNum(i).ToString();
            }
        }
        else
        {
            for (int i = 1; i < 5; i++)
            {
                MotoProp prop = MotoGameManager.Instance.NetPlayerInfo.UserProps.Find(item =>
                {
                    return item.PropID == i;
                });

                if (prop != null)
                {
                    PropCountLabel[i - 1].text = prop.PropCount.ToString();
                }
                else
                {
                    PropCountLabel[i - 1].text = "0";
                }
            }
        }
    }
    #endregion
}
