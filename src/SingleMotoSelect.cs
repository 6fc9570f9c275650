/*
 * Runs the single-player bike picker. Bike panels sit side by side under MotoSelectParent,
 * ItemDistance apart, and the static CurrentSelectID picks the x offset. Swipes from
 * MoveController and logo taps change the index and tween the row. ShowRightMotoLogo highlights
 * the chosen logo, shows its stats and switches between the Start button and the buy button with
 * lock, depending on ownership. BuySelectMoto pays with locally stored points.
 */
using UnityEngine;

public class SingleMotoSelect : MonoBehaviour
{
    public Transform MotoSelectParent;
    public float CurrentPos;
    /// <summary>
    /// Static, so the last selection survives a return to this screen.
    /// </summary>
    public static int CurrentSelectID = 0;
    public int TargetPos;
    public UISprite[] MotoLogos;
    public UILabel AccelerationLabel;
    public UILabel MaxSpeedLabel;
    public UILabel ManipulationLabel;
    public UILabel TrainingMarkLabel;
    public UILabel PlayerMark;
    public UILabel MotoName;
    public UISlider AccelerationSlider;
    public UISlider MaxSpeedSlider;
    public UISlider ManipulationSlider;
    public GameObject Bt_Start;
    public GameObject Bt_BuyMotos;
    public GameObject MotoLock;
    public int ItemDistance = 800;

    [SerializeField]
    private MoveController m_MoveController;

    // Use this for initialization
    void Start()
    {
        // Removes any road left over from a previous race.
        if (MotoGameManager.Instance.CurrentInstancedRoad != null)
        {
            Destroy(MotoGameManager.Instance.CurrentInstancedRoad);
        }

        // Marks bike 0 as owned every time this screen starts.
        MotoGameManager.Instance.SetMotoBaught(0);

        // After three or more failures without a finished trial, preselects bike 1 for the trial
        // offered below.
        if (!MotoGameManager.Instance.IsFinishTryMoto && MotoGameManager.Instance.FailCount >= 3)
        {
            CurrentSelectID = 1;
        }

        Bt_BuyMotos.SetActive(false);
        MotoLock.SetActive(false);
        ShowRightMotoLogo();

        if (MotoGameManager.Instance.IsFinishTryMoto)
        {
            MotoGameManager.Instance.IsFinishTryMoto = false;
            MotoGameManager.Instance.mMotoJavaManager.ShowTryHighMotoFinishBuy();
        }
        else if (MotoGameManager.Instance.FailCount >= 3)
        {
            // Runs after ShowRightMotoLogo, so Start is shown and the lock and buy button are
            // hidden even if bike 1 is not owned; FailCount is reset, so the offer needs three new
            // failures.
            Bt_BuyMotos.SetActive(false);
            MotoLock.SetActive(false);
            Bt_Start.SetActive(true);
			
            MotoGameManager.Instance.FailCount = 0;
            MotoGameManager.Instance.mMotoJavaManager.ShowTryHighLevelMoto();
        }

        PlayerMark.text = MotoGameManager.Instance.GetPlayerMark().ToString();
        MotoGameManager.Instance.PlayerMarkLabel = PlayerMark;

        // Places the row without a tween; for example, selection 2 with ItemDistance 800 sits at x
        // = -1600.
        MotoSelectParent.transform.localPosition = new Vector3(-ItemDistance * CurrentSelectID, 0, 0);
    }

    void OnEnable()
    {
        // Swiping left moves to the next bike; unsubscribing in OnDisable keeps a disabled picker
        // from reacting.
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

        // Stops any running value tween on this object, so a quick second swipe starts from the
        // current position instead of fighting the first tween.
        iTween.Stop(gameObject, "value");

        // Tweens x over 0.8 seconds and calls ApplySlide with each intermediate value.
        iTween.ValueTo(gameObject, iTween.Hash("time", 0.8f, "from", CurrentPos, "to", TargetPos, "easetype", iTween.EaseType.easeInOutExpo, "onupdate", "ApplySlide"));
    }

    void ApplySlide(float position)
    {
        MotoSelectParent.transform.localPosition = new Vector3(position, 0, 0);
    }

    void PreviousMoto()
    {
        // Ignores the swipe at index 0; NextMoto likewise stops at the last configured bike.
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
        // MotoLogos needs at least as many entries as there are configured bikes.
        int MotoLogosNum = MotoGameManager.Instance.MotosConfig_Single.Count;

        for (int i = 0; i < MotoLogosNum; i++)
        {
            string SpriteName = MotoLogos[i].spriteName;
            // Replaces the last character of every logo sprite name with 0, then replaces that of
            // the selected logo with 1, so only the selected logo uses its 1 sprite.
            SpriteName = SpriteName.Substring(0, SpriteName.Length - 1);
            MotoLogos[i].spriteName = SpriteName + "0";
        }

        int k = CurrentSelectID;
        string spriteName = MotoLogos[k].spriteName;
        spriteName = spriteName.Substring(0, spriteName.Length - 1);
        MotoLogos[k].spriteName = spriteName + "1";

        ShowMotoInfo();

        bool bought = MotoGameManager.Instance.GetIfMotoBaught(CurrentSelectID);
        Debug.Log("bought is " + bought + " CurrentSelectID is " + CurrentSelectID);
        // CurrentMotoConfigID changes only for owned bikes, so browsing locked bikes keeps the
        // last owned choice for the race.
        if (bought)
        {
            MotoGameManager.Instance.CurrentMotoConfigID = CurrentSelectID;
        }

        Bt_Start.SetActive(bought);
        Bt_BuyMotos.SetActive(!bought);
        MotoLock.SetActive(!bought);
    }

    void MotoSelectFromLogo(int id)
    {
        CurrentSelectID = id;

        TargetPos = -ItemDistance * CurrentSelectID;
        Slide();
        ShowRightMotoLogo();
    }

    void ShowMotoInfo()
    {
        Moto newMoto = MotoGameManager.Instance.MotosConfig_Single[CurrentSelectID];

        // A shorter acceleration time fills more of the bar, relative to 12; top speed is scaled
        // against 270 and handling against 35.
        AccelerationSlider.sliderValue = (12 - newMoto.Acceleration) / 12;
        AccelerationLabel.text = newMoto.Acceleration + " 秒";

        MaxSpeedSlider.sliderValue = newMoto.MaxSpeed / 270;
        MaxSpeedLabel.text = newMoto.MaxSpeed + " km";

        ManipulationSlider.sliderValue = newMoto.Manipulation / 35;
        ManipulationLabel.text = newMoto.Manipulation.ToString();

        bool bought = MotoGameManager.Instance.GetIfMotoBaught(CurrentSelectID);

        // Owned bikes show no price.
        if (bought)
        {
            TrainingMarkLabel.text = string.Empty;
        }
        else
        {
            TrainingMarkLabel.text = newMoto.TrainingMark.ToString() + "荣誉分";
        }

        MotoName.text = newMoto.MotoName;
    }

    public void BuySelectMoto()
    {
        int price = MotoGameManager.Instance.MotosConfig_Single[CurrentSelectID].TrainingMark;
        int playerPoints = MotoGameManager.Instance.GetPlayerMark();

        // Pays from stored points; for example, price 500 with 300 points shows a tip with price
        // 500 and a shortfall of 200.
        if (playerPoints >= price)
        {
            playerPoints -= price;
            MotoGameManager.Instance.SetPlayerMark(playerPoints);
            MotoGameManager.Instance.SetMotoBaught(CurrentSelectID);
            // Redrawing unlocks the bike and makes it the race bike.
            ShowRightMotoLogo();
        }
        else
        {
            MotoGameManager.Instance.mMotoJavaManager.ShowCanntBuyMotoTips(price, price - playerPoints);
        }
    }
}
