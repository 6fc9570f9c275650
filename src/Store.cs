/*
 * Runs the shop's two flows: exchanging coins for points and buying props. CurrentDHCoins is set
 * by the plus and minus buttons or a preset and shown as coins times 1000 points; CurrentPropID
 * and PropCount fill the StoreBox that DJSelect opens, with price equal to count times PropPrices.
 * Each exchange or purchase posts the player's credentials to the server in a coroutine, shows a
 * loading overlay while waiting, and reports the reply through the tips call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Store : MonoBehaviour 
{
	#region 给金币系统
	public UILabel DHPoints;
	[HideInInspector]
	public int CurrentDHCoins = 1;
	public UILabel DHNeedPoints;
	#endregion
	#region 道具系统
	public int PropCount = 5;//当前道具数量
	[HideInInspector]
	public int CurrentPropID = 1;//当前道具ID
	
	private StoreBox mStoreBox;
	public string[] PropNames;
	#endregion
	private static Store myInstance;
	/// <summary>
	/// Finds the Store once with FindObjectOfType and caches it; the result is null if the scene
	/// has none.
	/// </summary>
	public static Store Instance
	{
		get
		{
			if(myInstance==null)
			{
			myInstance=((Store)FindObjectOfType(typeof(Store)));
			}
			return myInstance;
		}
	}
	
	void Awake ()
	{
		
	}
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		// Refreshes the labels every frame once DJSelect has opened the box, so count changes from
		// any source show up.
		if(mStoreBox )
		{
			mStoreBox.PropCountShow.text = PropCount.ToString();
			mStoreBox.PropPriceShow.text = PropCount * MotoGameManager.Instance.PropPrices[CurrentPropID -1] + "积分";
			
		}
	}
	
	public void AddCoinsToPoints()
	{
		CurrentDHCoins++;
		DHPoints.text = CurrentDHCoins*1000 + "积分";
		DHNeedPoints.text = "所需金币:" + CurrentDHCoins + "金币";
	}
	public void MinusCoinsToPoints()
	{
		// Coins never drop below 1, so the smallest exchange is 1000 points.
		if(CurrentDHCoins>1)
		{
			CurrentDHCoins--;
		}
		DHPoints.text = CurrentDHCoins*1000 + "积分";
		DHNeedPoints.text = "所需金币:" + CurrentDHCoins + "金币";
	}
	
	/// <summary>
	/// Reached by name through SendMessage from StoreDHSelect, which passes its ID as the coin
	/// amount.
	/// </summary>
	private void DhSelect(int id)
	{
		CurrentDHCoins = id;
		DHPoints.text = CurrentDHCoins*1000 + "积分";
		DHNeedPoints.text = "所需金币:" + CurrentDHCoins + "金币";
	}
	
	private void DuiHuanSure()
	{
		StartCoroutine(IEDuiHuanSure());
	}
	
	private IEnumerator IEDuiHuanSure()
	{
		if(MotoGameManager.Instance.NetPlayerInfo.UserCoins >=10)
		{
			RoomUIManager.Instance.ShowLoading(true,"正在请求兑换积分,请稍候...");
			
			WWWForm form = new WWWForm();
			form.AddField("username", MotoGameManager.Instance.NetPlayerInfo.UserName);
			form.AddField("pass", MotoGameManager.Instance.NetPlayerInfo.UserPassWord);
			form.AddField("money", CurrentDHCoins);
			
			// The random x value makes each request URL differ.
			string url = PlayerInfoManager.Instance.ServerUrl + "exchange"+"&x="+Random.Range(0,1000);
			
			WWW getData =new WWW(url,form);
			yield return getData;
			
			if(getData.error != null)
			{
				Debug.Log(getData.error);
			}else
			{
				Debug.Log("result:"+getData.text);
				
				switch(getData.text )
				{
					case "success"://兑换成功
						// On success the player info is fetched again and awaited before the tip,
						// so balances shown afterwards are current.
						yield return StartCoroutine(MotoGameManager.Instance.GetPlayerInfo());
						MotoGameManager.Instance.mMotoJavaManager.ShowTips("恭喜您，积分兑换成功！");
					break;
					default:
						MotoGameManager.Instance.mMotoJavaManager.ShowTips(getData.text);
					break;
				}
			}
			
			RoomUIManager.Instance.ShowLoading(false,string.Empty);
		}
	}
	#region 使用道具
	/// <summary>
	/// Called by name from StoreDJSelect with a 1-based id, so id 2 loads sprite UI_Skill_02,
	/// PropNames[1] and PropPrices[1]. The count resets to 5, so a price of 200 first shows 1000
	/// points.
	/// </summary>
	private void DJSelect(int id)
	{
		CurrentPropID = id;
		PropCount = 5;
		mStoreBox = RoomUIManager.Instance.ShowStoreBox();
		mStoreBox.PropTex.spriteName ="UI_Skill_0"+id;
		mStoreBox.PropNameShow.text = PropNames[id-1];
		mStoreBox.PropCountShow.text = PropCount.ToString();
		mStoreBox.PropPriceShow.text = PropCount * MotoGameManager.Instance.PropPrices[CurrentPropID -1] + "积分";
	}
	/// <summary>
	/// mStoreBox is assigned only in DJSelect, so a prop must be selected before these run.
	/// </summary>
	public void AddProp()
	{
		PropCount++;
		mStoreBox.PropCountShow.text = PropCount.ToString();
		mStoreBox.PropPriceShow.text = PropCount * MotoGameManager.Instance.PropPrices[CurrentPropID -1] + "积分";
		
	}
	public void MinusProp()
	{
		if(PropCount>1)
		{
			PropCount--;
		}
		mStoreBox.PropCountShow.text = PropCount.ToString();
		mStoreBox.PropPriceShow.text = PropCount * MotoGameManager.Instance.PropPrices[CurrentPropID -1] + "积分";
	}
	
	private void CancelBuyProp()
	{
	}
	
	
	private void BuyProp()
	{
		StartCoroutine(IEBuyProp());
	}
	
	private IEnumerator IEBuyProp()
	{
		RoomUIManager.Instance.ShowLoading(true,"正在发送购买道具请求,请稍候...");
		Debug.Log("IEBuyProp, propid "+CurrentPropID+" num is"+PropCount);
		
		int propid = CurrentPropID;
		// The points check happens locally before any request; for example, a price of 200 with 3
		// props needs 600 UserPoints.
		int price = MotoGameManager.Instance.PropPrices[CurrentPropID -1] *PropCount;
		
		if(MotoGameManager.Instance.NetPlayerInfo.UserPoints >= price)
		{
			WWWForm form = new WWWForm();
			form.AddField("username", MotoGameManager.Instance.NetPlayerInfo.UserName);
			form.AddField("pass", MotoGameManager.Instance.NetPlayerInfo.UserPassWord);
			form.AddField("propid", propid);
			form.AddField("num", PropCount);
			Debug.Log("propid:"+propid);
			string url = PlayerInfoManager.Instance.ServerUrl + "buyprop"+"&x="+Random.Range(0,1000);
			
			WWW getData =new WWW(url,form);
			yield return getData;
			
			if(getData.error != null)
			{
				Debug.Log(getData.error);
			}else
			{
				Debug.Log("result:"+getData.text);
				MotoGameManager.Instance.mMotoJavaManager.ShowTips(getData.text);
				switch(getData.text)
				{
					case "success":
						MotoGameManager.Instance.mMotoJavaManager.ShowTips("恭喜您，道具购买成功！");
						RoomUIManager.Instance.UIBack();
					break;
					default:
						MotoGameManager.Instance.mMotoJavaManager.ShowTips(getData.text);
					break;
				}
			}
		}else
		{
			Debug.Log("积分不足，请在商城内兑换足够积分！");
			MotoGameManager.Instance.mMotoJavaManager.ShowTips("积分不足，请在商城内兑换足够积分！");
		}
		// Hides the loading overlay on every path, including a failed request or too few points.
		RoomUIManager.Instance.ShowLoading(false,string.Empty);
	}
	#endregion
	
	#region 充值
	
	private void ShowBuyCoins(int coins)
	{
		
	}
	#endregion
}
