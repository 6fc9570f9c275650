/*
 * A persistent singleton component that turns purchase result strings into fixed coin or nitrogen
 * amounts. Awake publishes the instance and keeps its object alive across scene loads. The
 * Buy...Result methods take a result string, compare it with specific "success" keys and pass the
 * matching amount to AddPlayerCoin or AddPlayerNitrogen. "fail" and any unmatched string pass
 * nothing on.
 */
using UnityEngine;

public class MobileMmPayManager :  MonoBehaviour {

	private static MobileMmPayManager mMobileMmPayManager;

    public static MobileMmPayManager Instance
    {
        get
        {
            return mMobileMmPayManager;
        }
    }
 
    void Awake()
    {
        // Every Awake overwrites the static field, so Instance returns the most recently awakened
        // component, or null before any Awake has run.
        mMobileMmPayManager = this;
        // DontDestroyOnLoad keeps this GameObject, and so the Instance reference, valid after a
        // scene change.
        DontDestroyOnLoad(gameObject);
    }

	void Start () {
	
	}
	
    #region myfunction
    public void BuyNitrogenSenven()
    {
    }

    public void BuyNitrogenFourteen()
    {
    }

    public void BuyONETHOUSANDCOIN()
    {
    }
    public void BuyTWOTHOUSANDFIVECOIN()
    {
    }
    public void BuyFIVETHOUSANDCOIN()
    {
    }
    public void BuyTENTHOUSANDCOIN()
    {
    }
    public void BuyFIVEHUNDREDTHOUSANDCOIN()
    {
    }
    public void BuyTWOHUNDREDTHOUSANDCOIN()
    {
    }
    
    #endregion

    #region addcoinnitrogen
    void BuyZombieCarResult(string success)
    {
        // Equals is called on the argument itself, so a null string throws instead of counting as
        // a failure.
        if (success.Equals("success2") || success.Equals("success3") || success.Equals("success4"))
        {
            GameObject selectgui =GameObject.Find("Shop_Group");

            if (selectgui != null)
            {
            }
        }
        else if (success.Equals("fail"))
        {}
    }

    #region zisupay

    void BuyNitrogenResult(string success)
    {
        // "success1" passes 7 and "success2" passes 15, so the keys map to fixed amounts rather
        // than being parsed as numbers.
        if (success.Equals("success1"))
        {
            AddPlayerNitrogen(7);
        }
        else if(success.Equals("success2"))
        {
            AddPlayerNitrogen(15);
        }
        else if (success.Equals("fail"))
        {}
    }

    void BuyBuyCoinResult(string success)
    {
        // The keys skip values: "success4" matches no branch and adds nothing, while "success5"
        // gives 10000 and "success20" gives 200000.
        if (success.Equals("success1"))
        {
            AddPlayerCoin(1000);
        }
        else if(success.Equals("success2"))
        {
            AddPlayerCoin(2500);
        }
        else if (success.Equals("success3"))
        {
            AddPlayerCoin(5000);
        }
        else if (success.Equals("success5"))
        {
            AddPlayerCoin(10000);
        }
        else if (success.Equals("success10"))
        {
            AddPlayerCoin(50000);
        }
        else if (success.Equals("success20"))
        {
            AddPlayerCoin(200000);
        }
        else if (success.Equals("fail"))
        {}
    }
    #endregion

    #region add
    void AddPlayerCoin(int coin)
    {

    }

    void AddPlayerNitrogen(int nt)
    {

    }
    #endregion
    #endregion
}
