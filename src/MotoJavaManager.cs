/*
 * Connects the game to native Android dialogs, tips and payment calls through MotoUnionIns. Awake
 * registers this object's name before any other use. Each Show method opens a dialog and passes
 * the name of one of this component's handlers together with a token. That handler acts only when
 * its string argument equals the token, or, for input and point dialogs, when it is not "cancel".
 * Purchases run in this order: a dialog handler, then MMIAPPays with a result-handler name, then a
 * ...ResultFromMMIAP method that awards points, props or a server refresh. Dialogs that pause the
 * game are matched by handlers that resume it or leave the race.
 */
using UnityEngine;
using System.Collections;
//android 显示 与 获取
public class MotoJavaManager : MonoBehaviour
{
	[SerializeField] private GameGUIManager mGameGUIManager;

	[SerializeField] private MotoGameManager mMotoGameManager;
	
	/// <summary>
	/// Set only by ShowChangeControlType and read by ChangeControlType, so confirming a control
	/// change requires that ShowChangeControlType ran first; until then the field is null.
	/// </summary>
	private GameObject mReceiver;

	public UILabel DebugText;//调试文字


	void Awake()
	{
        // This must run before any Show call, because every MotoUnionIns dialog method uses the
        // activity object that InitMotoUnionIns fetches.
        MotoUnionIns.Instance.InitMotoUnionIns(gameObject.name);
	}
	void Start()
	{
		
	}
	//显示小提示框
	public void ShowTips(string tips)
	{
        MotoUnionIns.Instance.ShowTips(tips);
	}
	//显示公共的窗口
	public void ShowPublicWindow(string title,string message,string sure)
	{
        MotoUnionIns.Instance.ShowDialog(title, message, sure);
	}
	//退出游戏窗口
	public void ShowExitWindow()
	{
        // Six-argument form: title, message, handler name, confirm label, cancel label, and the
        // token "exit" that ExitGame checks for.
        MotoUnionIns.Instance.ShowDialog("退出游戏？", "确定要立即退出游戏吗？", "ExitGame", "确定", "取消", "exit");
	}
	//离开单机窗口
	public void ShowLeaveFromSingle()
	{
        MotoUnionIns.Instance.ShowDialog("离开单机模式？", "是否离开单机模式？", "LeaveFromSingle", "退出", "取消", "leave");
	}
	//离开联网模式
	public void ShowLeaveFromNet()
	{
        MotoUnionIns.Instance.ShowDialog("退出比赛？", "确定退出联网模式，并重新登录吗？", "LeaveFromNet", "确定", "取消", "leave");
	}
	//游戏暂停是否退出窗口
	public void ShowGamePause()
	{
		// The game is paused before the dialog; ExitRacing later either leaves the race or
		// resumes, so the pause is always answered.
		mMotoGameManager.GamePause();
        MotoUnionIns.Instance.ShowDialog("退出比赛？", "游戏暂停中，是否退出比赛？", "ExitRacing", "确定退出", "继续比赛", "quitgame");
	}
    //游戏暂停是否退出窗口
    public void ShowGamePauseNet()
    {
        mMotoGameManager.GamePause();
        MotoUnionIns.Instance.ShowDialog("退出比赛？", "游戏进行中，是否退出比赛？", "ExitRacing", "确定退出", "继续比赛", "quitgame");
    }
	//切换操作方式☆☆☆
	public void ShowChangeControlType(GameObject receiver)
	{
		mReceiver=receiver;
		mMotoGameManager.GamePause();
		// True means gravity sensing is current (the labels read gravity sensing versus touch), so
		// the dialog offers switching to the other mode.
		bool control =MotoSetting.GetGameControl();
		string currenttype=control?"重力感应":"触屏";
		string changedtype=control?"触屏":"重力感应";

        MotoUnionIns.Instance.ShowDialog("切换操作方式", "您当前的操作方式是[" + currenttype + "],是否立即切换成[" + changedtype + "]操作方式?", "ChangeControlType", "切换", "不切换", "changetype");
	}
	//更改昵称
	public void ShowChangeNickName()
	{
        MotoUnionIns.Instance.ShowInputDialog("更改昵称", "请输入昵称", "请输入昵称", "ChangeNickName", "确定", "取消");
	}
	//兑换码
	public void ShowExchangeCodeInput()
	{
        MotoUnionIns.Instance.ShowInputDialog("金币或激活码兑换", "请输入您获得的正确的游戏兑换码并点击兑换即可获得相应的道具功能.(温馨提示：参加渠道活动、为游戏评5星、提出改进建议等都有可能获得游戏兑换码)",
            "请输入兑换码", "SetExchangeCode", "兑换", "取消");
	}

    //显示是否进行网络设置
    //网络断开不能进行游戏；
    public void ShowNetSettingTips()
    {
        MotoUnionIns.Instance.ShowDialog("通知", "您的终端没有开启网络连接，您将不能登陆游戏，是否立即开启网络连接？"
            , "SetNetworkStateSetting", "是", "否", "networkset");
    }

    //网络检查连接的结果
    public void NetOn(string data)
    {
        Debug.Log("NetOn check and data is " + data);
        // Only the exact string "true" counts as online; "True" or any other text is treated as
        // offline.
        bool isnet = data.Equals("true");

		//主界面自动登陆
		mMotoGameManager.GUIManager.CurrentGUIObject.GetComponent<MainMenu>().AutoLoginAction(isnet);
    }

	//试驾相关操作
	public void ShowTryHighLevelMoto()
	{
        MotoUnionIns.Instance.ShowDialog("试驾", "恭喜您获取试驾<<幽魂DX-450>>的机会，是否立即试驾？", "TryHighLevelMoto", "立即试驾","下次吧", "tryhighlevelmoto");
	}
	public void ShowTryHighMotoFinishBuy()
	{
        MotoUnionIns.Instance.ShowDialog("试驾结束", "试驾<<幽魂DX-450>>结束,感觉不错吧,是否立即购买？", "TryHighMotoFinishBuy", "立即购买", "取消", "tryhightfinishbuy");
	}
	
	//游戏更新
	public void ShowGameUpdate()
	{
        MotoUnionIns.Instance.ShowDialog("游戏更新", "检测到有新版本，是否立即更新？", "GameUpdate", "立即更新", "取消", "update");
	}
	public void GameUpdate(string update)
	{
		if(update.Equals("update"))
		{
			Application.OpenURL(mMotoGameManager.NewGameURL);
		}
	}
	public void TryHighMotoFinishBuy(string tryhightfinishbuy)
	{
		if(tryhightfinishbuy.Equals("tryhightfinishbuy"))
		{
			// GameObject.Find returns null when the group is absent or inactive, so this path
			// requires ChangeCar_Single_Group to be active.
			GameObject singlemotoselect=GameObject.Find("ChangeCar_Single_Group");
			singlemotoselect.GetComponent<SingleMotoSelect>().BuySelectMoto();
		}
	}
	public void TryHighLevelMoto( string tryhighlevelmoto)
	{
		if(tryhighlevelmoto.Equals("tryhighlevelmoto"))
		{
			// The trial flag and the config ID are set before GameStart so that the started race
			// uses the selected motorbike in trial mode.
			mMotoGameManager.IsFinishTryMoto=true;
			mMotoGameManager.CurrentMotoConfigID=SingleMotoSelect.CurrentSelectID;
			
			mMotoGameManager.GameStart();
		}
	}
	//确定退出游戏
	void ExitGame(string exit)
	{
		if(exit.Equals("exit"))
		{
			Application.Quit();
		}
	}
	//确定离开单机模式
	public void LeaveFromSingle(string leave)
	{
		if(leave.Equals("leave"))
		{
			mGameGUIManager.ShowStart();
		}
	}
	//确定离开联网模式
	public void LeaveFromNet(string leave)
	{
		if(leave.Equals("leave"))
		{
			mGameGUIManager.ShowStart();
		}
	}
	//单机游戏退出比赛
	public void ExitRacing(string quitgame)
	{
		if(quitgame.Equals("quitgame"))
		{
			mMotoGameManager.ShowMotoSelect();
		}
		else
		{
			mMotoGameManager.GameResume();
		}
	}
	//赠送10块钱激活码
	public void BuyTenYuanCoins(string tenyuan)
	{
		if(tenyuan.Equals("tenyuan"))
		{
			// Adds a flat 100000 marks to the stored total.
			int playermark=mMotoGameManager.GetPlayerMark();
			playermark+=100000 ;
			mMotoGameManager.SetPlayerMark(playermark);
			
		}
	}
	//显示切换操作方式
	public void ChangeControlType(string changetype)
	{
		if(changetype.Equals("changetype"))
		{
			// The inverted setting is saved as a one-element bool array under ControlKey, mirrored
			// into IsGravityType, then announced to the receiver.
			bool tempcontrol =!MotoSetting.GetGameControl();
			PlayerPrefsX.SetBoolArray(GlobalVariables.ControlKey, new bool[]{tempcontrol});
			mMotoGameManager.IsGravityType =tempcontrol;
			mReceiver.SendMessage("ChangeControlTypeShow", SendMessageOptions.DontRequireReceiver);
		}
		// Resume runs whether or not the switch was confirmed, undoing the pause from
		// ShowChangeControlType.
		mMotoGameManager.GameResume();
	}
	//更改昵称
	public void ChangeNickName(string nickname)
	{
		if(nickname.Equals("cancel"))
		{
			return;
		}
		else
		{
			// Removes one character from the end at a time until GetTextLength reports 15 or less.
			while (MotoGameManager.Instance.GetTextLength(nickname) > 15)
			{
				Debug.Log(MotoGameManager.Instance.GetTextLength(nickname));
				nickname = nickname.Substring(0, nickname.Length - 1);
			}
			WWWForm changenickform=new WWWForm();
			changenickform.AddField("username",MotoGameManager.Instance.NetPlayerInfo.UserName);
			changenickform.AddField("newnick",nickname);
			changenickform.AddField("pass",MotoGameManager.Instance.NetPlayerInfo.UserPassWord);

			// Posts username, new nickname and password as "editnick"; the current GUI object and
			// "UpdateNickName" are handed to PlayerInfoManager along with the success message.
			StartCoroutine(PlayerInfoManager.Instance.ChangeInfoAction("editnick",changenickform, MotoGameManager.Instance.GUIManager.CurrentGUIObject,
				"UpdateNickName","恭喜您，昵称更改成功！"));
		}
	}
	//设置兑换码本地化兑换码
	public void SetExchangeCode(string code)
	{
		if(code.Equals("cancel"))
		{return;}
		else
		{
			Debug.Log("成功输入兑换码，开始验证!");
			StartCoroutine(IESetExchangeCode(code));
		}
	}
    //设置网络连接
    public void SetNetworkStateSetting(string code)
    {
        //需要进行网络判断；
        if (code.Equals("networkset"))
        {
            MotoUnionIns.Instance.SetNetWorkState();
        }
        else
        {
        }
    }
	//验证兑换码
	public IEnumerator IESetExchangeCode(string code)
	{


		RoomUIManager.Instance.ShowLoading(true,"正在确认兑换码,请稍候...");
		// The random x parameter (0 to 999) usually makes consecutive request URLs differ.
		string url=PlayerInfoManager.Instance.ServerUrl+"verifycode"+"&x="+Random.Range(0,1000);
		Debug.Log(url);
		WWWForm form =new WWWForm();
		form.AddField("code",code);
		WWW result=new WWW(url,form);
		// The coroutine waits here until the WWW request finishes or fails.
		yield return result;
		
		// A network error is only logged; the loading overlay is still hidden at the end.
		if (result.error != null)
		{
			Debug.Log(result.error);
		}
		else
		{
			Debug.Log("result:" + result.text);
			
			// Only the exact text "success" grants a reward; any other server text is shown to the
			// player as a tip.
			if (result.text.Equals("success"))
			{
				// The integer Random.Range excludes its upper bound, so 0 to 5 each pick one case:
				// 0 to 3 add 3 of that prop index, 4 adds 5000 marks and 5 adds 50000.
				int randomResult = Random.Range(0, 6);
				int count = 0;
				int playermark=0;
				
				switch (randomResult)
				{
				case 0:
					count = mMotoGameManager.GetPropNum(0);
					count += 3;
					mMotoGameManager.SetPropNum(0, count);
					ShowTips("恭喜您获得3个极速飞驰道具！");
					break;
				case 1:
					count = mMotoGameManager.GetPropNum(1);
					count += 3;
					mMotoGameManager.SetPropNum(1, count);
					ShowTips("恭喜您获得3个烈火飞弹道具！");
					break;
				case 2:
					count = mMotoGameManager.GetPropNum(2);
					count += 3;
					mMotoGameManager.SetPropNum(2, count);
					ShowTips("恭喜您获得3个双雷飞弹道具！");
					
					break;
				case 3:
					count = mMotoGameManager.GetPropNum(3);
					count += 3;
					mMotoGameManager.SetPropNum(3, count);
					ShowTips("恭喜您获得3个暗影地雷道具！");
					break;
				case 4:
					playermark=mMotoGameManager.GetPlayerMark();
					playermark+=5000;
					mMotoGameManager.SetPlayerMark(playermark);
					ShowTips("恭喜您获得5000荣誉分！");
					break;
				case 5:
					playermark=mMotoGameManager.GetPlayerMark();
					playermark+=50000;
					mMotoGameManager.SetPlayerMark(playermark);
					ShowTips("恭喜您获得50000荣誉分！");
					break;
				}
			}
			else
			{
				ShowTips(result.text);
			}
		}
		// This runs after both the error and the success branches, so the overlay shown at the
		// start is always closed.
		RoomUIManager.Instance.ShowLoading(false,string.Empty);
	}
	
	
	#region 酒?收
	
	//首冲
	public void ShowFirstCharge()
	{
		// Single mode sends an empty user ID; online mode sends the player's UserID as text.
		string userid=mMotoGameManager.isSingleMode?string.Empty:mMotoGameManager.NetPlayerInfo.UserID.ToString();
		MMIAPPays(MobileMmUnionPayCode.FIRSTCHARGE, userid, "BuyFirstChargeResultFromMMIAP", "firstcharge");
	}
    //首冲结果
    public void BuyFirstChargeResultFromMMIAP(string result)
    {
        if (result.Equals("firstcharge"))
        {
            // Single mode grants the reward locally: 1000 marks plus 3 of each prop from index 0
            // to 3. Online mode instead reloads player info from the server.
            if (mMotoGameManager.isSingleMode)
            {
                int playermark = mMotoGameManager.GetPlayerMark();
                int addmark = 1000;
                mMotoGameManager.SetPlayerMark(playermark + addmark);
                //增加道具
                for (int i = 0; i < 4; i++)
                {
                    int currentnum = mMotoGameManager.GetPropNum(i);
                    currentnum += 3;
                    mMotoGameManager.SetPropNum(i, currentnum);
                }
            }
            else
            {
                StartCoroutine(IEUpdatePlayerInfo());
            }

            RoomUIManager.Instance.UIBack();
            // The first-charge flag is stored as true only after the reward path has been chosen.
            PlayerPrefsX.SetBoolArray(GlobalVariables.FirstChargeKey, new bool[] { true });
        }
    }
	//购买更多赛道
	public void ShowBuyRoals()
	{
        MotoUnionIns.Instance.ShowDialog("开启全部赛道", "该赛道还没有开启，开启所有赛道，需购买100金币兑换，是否立即购买100金币并兑换[开启所有赛道]道具，资费10元/次，感谢支持正版!有您的支持我们将开发更优秀的游戏", 
            "BuyAllRoads", "确定开启", "取消开启", "buyallroads");
	}
	//购买所有赛道前提问
	public void BuyAllRoads(string buyallroads)
	{
		Debug.Log("@@@@@ BuyAllRoads:"+buyallroads);
		if(buyallroads.Equals("buyallroads"))
		{
			BuyAllRoadsFromMMIAP();
		}
	}
	//开始购买所有赛道
	public void BuyAllRoadsFromMMIAP()
	{
		Debug.Log("@@@@@ BuyAllRoadsFromMMIAP");

		// The token "buyallroads" is what BuyAllRoadsResultFromMMIAP expects back.
		MMIAPPays(MobileMmUnionPayCode.ALLROADS,string.Empty,"BuyAllRoadsResultFromMMIAP","buyallroads");
	}
	//购买所有赛道结果
	public void BuyAllRoadsResultFromMMIAP(string result)
	{
		Debug.Log("@@@@@ BuyAllRoadsResultFromMMIAP:"+result);
		if(result.Equals("buyallroads"))
		{
			mMotoGameManager.SetAllRoadsEnable();
			GameObject mapgroup=GameObject.Find("Map_Group");
			if(mapgroup!=null)
			{
				MotoMap motomap=mapgroup.GetComponent<MotoMap>();
				if(motomap!=null)
				{
					// Re-selecting the current map after unlocking refreshes the map screen, but
					// only when Map_Group with a MotoMap component is found.
					motomap.OnSelectMap(mMotoGameManager.CurrentMapConfigID);
				}
			}
			ShowTips("恭喜您，所有地图已成功购买！");
		}
	}
	//购买车
	public void ShowCanntBuyMotoTips(int price,int points)
	{
        // The required points travel as the dialog token, so CantBuyMotoAction receives a number,
        // or "cancel".
        MotoUnionIns.Instance.ShowDialog("荣誉分不足？", "抱歉，您目前的荣誉分不足，此道具需要" + price + "荣誉分，暂时无法使用该道具，是否立即充值购买道具？",
            "CantBuyMotoAction", "购买荣誉分", "继续游戏", points.ToString());
	}
	//点击购买车辆
	public void CantBuyMotoAction(string buymoto)
	{
		Debug.Log("point is "+buymoto);
		if(!buymoto.Equals("cancel"))
		{
			int coins=PointsToCoins(int.Parse(buymoto));
			Debug.Log("coins is "+coins);
            Debug.Log("paycode is " + PointsToPayCode(coins));
            // PointsToCoins and PointsToPayCode share thresholds, so the pay code matches the coin
            // tier. For example, 45000 points gives 60 coins and COINS60, and the result token
            // "60" later adds 60000 points.
            MMIAPPays(PointsToPayCode(int.Parse(buymoto)), string.Empty, "BuyMotoResultFromMMIAP", coins.ToString());
		}
	}
	//点击购买车辆结果
	public void BuyMotoResultFromMMIAP(string result)
	{
        Debug.Log("BuyMotoResultFromMMIAP result is "+ result);
		if(!result.Equals("cancel"))
		{
			// The result must be the coin tier as digits: int.Parse throws on other text, and a
			// number that is not a tier adds 0 points.
			AddPointsFromCoins(int.Parse(result));
			mMotoGameManager.GUIManager.CurrentGUIObject.SendMessage("BuySelectMoto", SendMessageOptions.DontRequireReceiver);
		}
	}
	//道具光荣分数不足
	public void ShowCanntBuyPropTips(int price,int points)
	{
        MotoUnionIns.Instance.ShowDialog("荣誉分不足？", "抱歉，您目前的荣誉分不足，此道具需要" + price + "荣誉分，暂时无法使用该道具，是否立即充值购买道具？",
            "CantBuyPropAction", "购买荣誉分", "继续游戏", points.ToString());
	}
	//继续购买道具
	public void CantBuyPropAction(string buyprop)
	{
		if(!buyprop.Equals("cancel"))
		{
			int coins=PointsToCoins(int.Parse(buyprop));
			string paycode=PointsToPayCode(int.Parse(buyprop));
			MMIAPPays(paycode,string.Empty,"BuyPropResultFromMMIAP",coins.ToString());
		}
	}
	//道具购买结果
	public void BuyPropResultFromMMIAP(string result)
	{
		if(!result.Equals("cancel"))
		{
			AddPointsFromCoins(int.Parse(result));
			// Points are added first, so PlayingUIManager.BuyProp sees the new total.
			PlayingUIManager.Instance.BuyProp();
		}

	}
	//商城购买金币
	public void ShowBuyCoinsInShop(int coins,int price)
	{
        // The coin count is the token, and BuyCoinsInShop turns it back into a pay code.
        MotoUnionIns.Instance.ShowDialog("购买金币", price + "元可购得" + coins + "金币，可兑换" + price + "万积分，购买金币需" + price + "元,是否立即购买？",
            "BuyCoinsInShop", "购买", "取消", coins.ToString());
	}
	public void BuyCoinsInShop(string result)
	{
		if(!result.Equals("cancel"))
		{
			// Online UserID is read here; MotoUnionIns blanks it again in single mode.
			MMIAPPays(CoinsToPayCode(int.Parse(result)),MotoGameManager.Instance.NetPlayerInfo.UserID.ToString(),"BuyCoinsResultFromMMIAP",result);
		}
	}
	public void BuyCoinsResultFromMMIAP(string result)
	{
		if(!result.Equals("cancel"))
		{
			// Coins bought in the shop are not added locally; the player info is reloaded from the
			// server instead.
			StartCoroutine(IEUpdatePlayerInfo());
		}
	}
	public void MMIAPPays(string paycode,string userid,string resultfunction,string result)
	{
        MotoUnionIns.Instance.MMIAPPays(paycode, userid, resultfunction, result);
	}
	IEnumerator IEUpdatePlayerInfo()
	{
		// Player info is reloaded one second after the purchase result arrives.
		yield return new WaitForSeconds(1);
		StartCoroutine( MotoGameManager.Instance.GetPlayerInfo());
	}
	
	#endregion
	
	#region 工具方法
	//花钱购买积分的转换
	void AddPointsFromCoins (int coins)
	{
		int oldpoints = mMotoGameManager.GetPlayerMark ();
		int newpoints = 0;
		// Each coin tier yields coins times 1000 points (for example, 150 becomes 150000). Any
		// other value leaves newpoints at 0, so the stored mark is rewritten unchanged.
		switch (coins) {
		case 20:
			newpoints = 20000;
			break;
		case 40:
			newpoints = 40000;
			break;
		case 60:
			newpoints = 60000;
			break;
		case 80:
			newpoints = 80000;
			break;
		case 100:
			newpoints = 100000;
			break;
		case 150:
			newpoints = 150000;
			break;
		case 200:
			newpoints = 200000;
			break;
		case 300:
			newpoints = 300000;
			break;
		default:
			break;
		}
		mMotoGameManager.SetPlayerMark (oldpoints + newpoints);
	}
	
	//根据花费积分需求转化分数到人民币转化
	int PointsToCoins (int points)
	{
		int coins = 0;
		// The comparisons are strict: exactly 200000 gives 200 coins, and 20000 or less, including
		// zero or negative, gives 20. Up to 300000 points, coins times 1000 always covers the
		// requirement.
		if (points > 200000) {
			//30
			coins = 300;
		} else if (points > 150000) {
			//20
			coins = 200;
		} else if (points > 100000) {
			//15
			coins = 150;
		} else if (points > 80000) {
			//10
			coins = 100;
		} else if (points > 60000) {
			//8
			coins = 80;
		} else if (points > 40000) {
			//6
			coins = 60;
		} else if (points > 20000) {
			//4
			coins = 40;
		} else {
			//2
			coins = 20;
		}
		return coins;
	}
	//根据分数和价格获取Paycode
	string PointsToPayCode (int points)
	{
		string paycode = string.Empty;
		// The thresholds equal those in PointsToCoins, so each points value picks the pay code of
		// the same coin tier.
		if (points > 200000) {
			paycode = MobileMmUnionPayCode.COINS300;
		} else if (points > 150000) {
			paycode = MobileMmUnionPayCode.COINS200;
		} else if (points > 100000) {
			paycode = MobileMmUnionPayCode.COINS150;
		} else if (points > 80000) {
			paycode = MobileMmUnionPayCode.COINS100;
		} else if (points > 60000) {
			paycode = MobileMmUnionPayCode.COINS80;
		} else if (points > 40000) {
			paycode = MobileMmUnionPayCode.COINS60;
		} else if (points > 20000) {
			paycode = MobileMmUnionPayCode.COINS40;
		} else {
			paycode = MobileMmUnionPayCode.COINS20;
		}
		return paycode;
	}
	
	//金币等级转化为PAycode
	string CoinsToPayCode (int coins)
	{
		string paycode = string.Empty;
		// Only exact tier values match; anything else, such as 50, falls through to COINS20.
		if (coins == 300) {
			paycode = MobileMmUnionPayCode.COINS300;
		} else if (coins == 200) {
			paycode = MobileMmUnionPayCode.COINS200;
		} else if (coins == 150) {
			paycode = MobileMmUnionPayCode.COINS150;
		} else if (coins == 100) {
			paycode = MobileMmUnionPayCode.COINS100;
		} else if (coins == 80) {
			paycode = MobileMmUnionPayCode.COINS80;
		} else if (coins == 60) {
			paycode = MobileMmUnionPayCode.COINS60;
		} else if (coins == 40) {
			paycode = MobileMmUnionPayCode.COINS40;
		} else {
			paycode = MobileMmUnionPayCode.COINS20;
		}
		return paycode;
	}
	#endregion
}
