/*
 * Drives a horizontal motorcycle picker. A parent transform holds the items, and selecting index n
 * slides it to x = -ItemDistance * n with an iTween value tween. Start loads player and prop data
 * from MotoGameManager. It then either sends a player with too few points back to the room, or
 * fills the header and places the picker. PreviousMoto, NextMoto and MotoSelectFromLogo each
 * change the static CurrentSelectID, then call Slide and ShowRightMotoLogo, which refreshes logos,
 * stats, ownership and buttons. A purchase posts to the server and re-runs ShowRightMotoLogo after
 * reloading data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetMotoSelect : MonoBehaviour
{

    public Transform MotoSelectParent;

    public float CurrentPos;

    /// <summary>
    /// Spacing between neighbouring items along x. With the default 800, selecting index 2 moves
    /// the parent to x = -1600.
    /// </summary>
    public int ItemDistance = 800;

    /// <summary>
    /// Static, so the chosen index outlives this component and is restored by Start's placement
    /// when the picker is built again.
    /// </summary>
    public static int CurrentSelectID;

    /// <summary>
    /// Destination x for the next Slide. Each selection path sets it before calling Slide.
    /// </summary>
    public int TargetPos;

    public UISprite[] MotoLogos;

    public UILabel AccelerationLabel;
    public UILabel MaxSpeedLabel;
    public UILabel ManipulationLabel;
    public UILabel PlayerNameLabel;
    public UILabel PlayerMoney;
    public UILabel TrainingMarkLabel;
    public UILabel MotoName;

    public UISlider AccelerationSlider;
    public UISlider MaxSpeedSlider;
    public UISlider ManipulationSlider;

    public UITexture PlayerHead;

    public GameObject Bt_Start;
    public GameObject Bt_BuyMotos;
    public GameObject MotoLock;

    [SerializeField]
    private MoveController m_MoveController;

    IEnumerator Start()
    {
        if (MotoGameManager.Instance.CurrentInstancedRoad != null)
        {
            Destroy(MotoGameManager.Instance.CurrentInstancedRoad);
        }

        RoomUIManager.Instance.ShowLoading(true, "正在获取玩家信息,请稍候...");
        // Both loads are awaited as nested coroutines, so the loading overlay stays up until both
        // finish and the points check below sees fresh data.
        yield return StartCoroutine(MotoGameManager.Instance.GetPlayerInfo());

        yield return StartCoroutine(MotoGameManager.Instance.GetPropInfo());




        RoomUIManager.Instance.ShowLoading(false, string.Empty);


        // Too few points for this room's entry condition: a tip is shown and the player returns to
        // the room without the picker being set up.
        if (MotoGameManager.Instance.NetPlayerInfo.UserPoints < Room.RoundPoindCondition)
        {
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("积分不足，请到商城兑换足够积分再参加比赛!");
            MotoGameManager.Instance.GUIManager.LoginToRoom();
        }
        else
        {

            // At a condition of exactly 2000 only index 0 is allowed, matching the guards in
            // NextMoto and MotoSelectFromLogo, so a remembered index is reset to 0.
            if (Room.RoundPoindCondition == 2000)
            {
                CurrentSelectID = 0;
            }
            Bt_BuyMotos.SetActive(false);
            MotoLock.SetActive(false);

            ShowRightMotoLogo();


            string username = MotoGameManager.Instance.NetPlayerInfo.UserNickName;
            // Drops one trailing character at a time until GetTextLength reports 15 or less,
            // shortening a long nickname before the account name is appended in brackets.
            while (MotoGameManager.Instance.GetTextLength(username) > 15)
            {
                Debug.Log(MotoGameManager.Instance.GetTextLength(username));
                username = username.Substring(0, username.Length - 1);
            }
            PlayerNameLabel.text = username + "(" + MotoGameManager.Instance.NetPlayerInfo.UserName + ")";
            PlayerMoney.text = "积分:" + MotoGameManager.Instance.NetPlayerInfo.UserPoints + " 金币:" + MotoGameManager.Instance.NetPlayerInfo.UserCoins;
            PlayerHead.mainTexture = Resources.Load("Heads/" + MotoGameManager.Instance.NetPlayerInfo.HeadID) as Texture;

            MotoSelectParent.transform.localPosition = new Vector3(-ItemDistance * CurrentSelectID, 0, 0);
        }
    }

    void OnEnable()
    {
        // A left swipe shows the next motorcycle and a right swipe the previous one. OnDisable
        // removes both handlers so a disabled picker ignores swipes.
        m_MoveController.moveLeft += NextMoto;
        m_MoveController.moveRight += PreviousMoto;
    }

    void OnDisable()
    {
        m_MoveController.moveLeft -= NextMoto;
        m_MoveController.moveRight -= PreviousMoto;
    }

    void Slide()
    {
        CurrentPos = MotoSelectParent.localPosition.x;
        // Stopping any running value tween first keeps an earlier slide from fighting the new one
        // over ApplySlide.
        iTween.Stop(this.gameObject, "value");
        // Starts from the parent's current x, not the last target, so a slide interrupted midway
        // continues smoothly. iTween calls ApplySlide by name with each value over 0.8 seconds.
        iTween.ValueTo(this.gameObject, iTween.Hash("time", 0.8f, "from", CurrentPos, "to", TargetPos, "easetype", iTween.EaseType.easeInOutExpo, "onupdate", "ApplySlide"));
    }

    void ApplySlide(float position)
    {
        MotoSelectParent.localPosition = new Vector3(position, 0, 0);
    }


    void PreviousMoto()
    {
        if (CurrentSelectID >= 1)
        {
            CurrentSelectID--;
            TargetPos = -ItemDistance * CurrentSelectID;
            Slide();
            ShowRightMotoLogo();
        }
    }

    void NextMoto()
    {
        if (Room.RoundPoindCondition == 2000)
        {
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("初级场只能选择第一辆摩托噢！");
            return;
        }

        // The upper bound comes from MotosConfig_Single: with 5 entries the index stops at 4.
        if (CurrentSelectID < MotoGameManager.Instance.MotosConfig_Single.Count - 1)
        {
            CurrentSelectID++;
            TargetPos = -ItemDistance * CurrentSelectID;
            Slide();
            ShowRightMotoLogo();
        }
    }


    void ShowRightMotoLogo()
    {
        // Needs MotoLogos to hold at least as many sprites as MotosConfig_Single has entries.
        int l = MotoGameManager.Instance.MotosConfig_Single.Count;

        // Each sprite name ends in a state digit. Every logo is set to its 0 variant, then the
        // selected one to its 1 variant, so exactly one shows as selected.
        for (int i = 0; i < l; i++)
        {
            string str = MotoLogos[i].spriteName;
            str = str.Substring(0, str.Length - 1);
            MotoLogos[i].spriteName = str + "0";
        }
        int id = CurrentSelectID;
        string str1 = MotoLogos[id].spriteName;
        str1 = str1.Substring(0, str1.Length - 1);
        MotoLogos[id].spriteName = str1 + "1";

        ShowMotoInfo();
        // Index 0 is owned by everyone. Index n needs prop 10 + n among the player's props, so
        // index 3 needs prop 13.
        bool HasMoto = true;
        if (CurrentSelectID > 0)
        {
            HasMoto = (MotoGameManager.Instance.NetPlayerInfo.UserProps.Find(item => item.PropID == (10 + CurrentSelectID)) != null);
        }
        if (HasMoto)
        {
            // Only an owned choice becomes the game's configuration. Browsing an unowned one
            // leaves the previous owned choice in place.
            MotoGameManager.Instance.CurrentMotoConfigID = CurrentSelectID;
        }

        // The start and buy controls are mutually exclusive, and the lock overlay follows the buy
        // button.
        Bt_Start.SetActive(HasMoto);
        Bt_BuyMotos.SetActive(!HasMoto);
        MotoLock.SetActive(!HasMoto);
    }

    void MotoSelectFromLogo(int id)
    {
        // Takes id without a range check, so the caller must pass a valid index. At condition 2000
        // any id other than 0 is refused with a tip.
        if (id > 0 && Room.RoundPoindCondition == 2000)
        {
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("初级场只能选择第一辆摩托噢！");
            return;
        }
        CurrentSelectID = id;
        TargetPos = -ItemDistance * CurrentSelectID;
        Slide();
        ShowRightMotoLogo();
    }


    void ShowMotoInfo()
    {
       
       
        Moto moto = MotoGameManager.Instance.MotosConfig_Net[CurrentSelectID];
        // A lower Acceleration figure fills more of its slider, with 0 giving a full bar. MaxSpeed
        // is scaled against 270, so 135 fills half, and Manipulation is scaled against 35.
        AccelerationSlider.sliderValue = (12 - moto.Acceleration) / 12;
        AccelerationLabel.text = moto.Acceleration + " 秒";

        MaxSpeedSlider.sliderValue = moto.MaxSpeed / 270.0f;
        MaxSpeedLabel.text = moto.MaxSpeed + " km";

        ManipulationSlider.sliderValue = moto.Manipulation / 35;
        ManipulationLabel.text = moto.Manipulation.ToString();
        bool HasMoto = true;
        // Same ownership rule as ShowRightMotoLogo: the price label appears only for motorcycles
        // the player lacks.
        if (CurrentSelectID > 0)
        {
            HasMoto = (MotoGameManager.Instance.NetPlayerInfo.UserProps.Find(item => item.PropID == (10 + CurrentSelectID)) != null);
        }
        if (HasMoto)
        {
            TrainingMarkLabel.text = string.Empty;
        }
        else
        {
            TrainingMarkLabel.text = moto.TrainingMark.ToString() + "积分";
        }
        MotoName.text = moto.MotoName;
    }


    public void BuySelectMoto()
    {
        StartCoroutine(IEBuySelectMoto());
    }

    public IEnumerator IEBuySelectMoto()
    {

        // A motorcycle's prop ID is its index plus 10, and its price is the configuration's
        // TrainingMark.
        int propid = CurrentSelectID + 10;
        int price = MotoGameManager.Instance.MotosConfig_Net[CurrentSelectID].TrainingMark;

        // Checked against locally cached points. The server still decides and replies with text.
        if (MotoGameManager.Instance.NetPlayerInfo.UserPoints >= price)
        {
            RoomUIManager.Instance.ShowLoading(true, "正在发送购买请求,请稍候...");
            WWWForm form = new WWWForm();
            form.AddField("username", MotoGameManager.Instance.NetPlayerInfo.UserName);
            form.AddField("pass", MotoGameManager.Instance.NetPlayerInfo.UserPassWord);

            form.AddField("propid", propid);
            Debug.Log("propid:" + propid);
            form.AddField("num", 1);

            // Appends a random value from 0 to 999, for example &x=417, so repeated requests use
            // differing URLs.
            string url = PlayerInfoManager.Instance.ServerUrl + "buyprop&x=" + Random.Range(0, 1000);

            WWW result = new WWW(url, form);
            yield return result;

            if (result.error != null)
            {
                Debug.Log(result.error);
            }
            else
            {
                Debug.Log("result:" + result.text);
                MotoGameManager.Instance.mMotoJavaManager.ShowTips(result.text);
                switch (result.text)
                {
                    case "success":

                        MotoGameManager.Instance.mMotoJavaManager.ShowTips("恭喜你，摩托车购买成功！");
                        // Props reload before player info, so ownership is current when
                        // ShowRightMotoLogo rechecks it and swaps the buy button for start.
                        yield return StartCoroutine(MotoGameManager.Instance.GetPropInfo());

                        yield return StartCoroutine(MotoGameManager.Instance.GetPlayerInfo());
                        PlayerMoney.text = "积分:" + MotoGameManager.Instance.NetPlayerInfo.UserPoints + " 金币:" + MotoGameManager.Instance.NetPlayerInfo.UserCoins;
                        ShowRightMotoLogo();
                        break;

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

        // Runs on every path, including the not-enough-points one where the overlay was never
        // shown.
        RoomUIManager.Instance.ShowLoading(false, string.Empty);

    }
}
