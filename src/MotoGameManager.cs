/*
 * Runs one motorbike race session as a scene singleton. Awake reads map configs from XML in
 * Resources, and Start downloads bike, prop, version and message configs over HTTP before it
 * fetches GUIManager. GameStart builds each race: it instantiates the road, the AI riders and the
 * player's bike at fixed start poses, and fills AllRankList and PlayerList. QuitRacingAction
 * empties that state, so restart, next level and the menu exits call it first. Progress (unlocked
 * maps, stars, best marks and times, bought bikes, prop counts and player mark) is stored through
 * PlayerPrefsX as one-element arrays under config keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Text;
public class MotoGameManager : MonoBehaviour {
	public int GameVersion = 1;
	public string NewGameURL;
	/// <summary>
	/// Cached by the Instance getter on its first call; later calls reuse it without searching the
	/// scene again.
	/// </summary>
	private static MotoGameManager myInstance;
	#region SerializeField
	[HideInInspector]
	public GameGUIManager GUIManager;
	[SerializeField]
	public GameAudioControler  mGameAudioControler;
	[SerializeField]
	public MotoJavaManager mMotoJavaManager;
	#endregion
	public string ServerURL = "203.0.113.10";
	#region HideInInspector
	[HideInInspector]
	public UILabel PlayerMarkLabel;
	[SerializeField]
	public PlayerInfoManager MotoPlayerInfoManager;
	/// <summary>
	/// Points per finishing place, read at index (type-1)*3+place, so three room types need nine
	/// entries; for example type 2 and second place read index 4.
	/// </summary>
	public int[] NetResultPoints;
	[HideInInspector]
	public NetPlayer NetPlayerInfo;
	[HideInInspector]
	public List<int> PropPrices;
	/// <summary>
	/// PlayerPrefs keys for single-mode prop counts, indexed by prop ID in GetPropNum and
	/// SetPropNum.
	/// </summary>
	public string[] SinglePropKeys;
	#endregion
	#region VariendInInspectors
	public bool isSingleMode = true;
	public bool IsGamePause = false;
	public int FailCount = 0;
	public bool IsFinishTryMoto = false;
	public GameObject CurrentInstancedRoad;
	#endregion
	#region HideInInspector
	[HideInInspector]
	public GameObject Player;
	public GameObject Pre_Boom;
	public GameObject Pre_SmallDaoDan;
	public GameObject Pre_BigDaoDan;
	public GameObject Pre_LandMine;
	#endregion
	public Road RoadManager;
	public SmoothFollow SmoothFollowControl;
	[HideInInspector]
	public bool IsGameStarted = false;
	public int RankNum = 0;
	[HideInInspector]
	public int TotalCircle = 2;
	[HideInInspector]
	public float GameDistance;

	public List<PlayerInfo> AllRankList = new List<PlayerInfo>();
	/// <summary>
	/// In network mode GameStart reads entries 0 to 5, so this list needs at least six players
	/// before a race starts.
	/// </summary>
	public List<NetPlayer> AIPlayerInfoList;

	public List<Map> MapsConfig;
	public int CurrentMapConfigID = 0;
	public int CurrentMotoConfigID = 0;
	public Camera LittleMapCam;
	public List<Moto> MotosConfig;
	public List<Moto> MotosConfig_Single;
	public List<Moto> MotosConfig_Net;
	#region HideInInspector
	[HideInInspector]
	public bool IsGravityType = true;
	[HideInInspector]
	public bool IsCamaraBehind = true;
	[HideInInspector]
	public bool IsVibrate = true;
	[HideInInspector]
	public GameStyles GameStyle = GameStyles.超越对手赛;
			
	[HideInInspector]
	public List<GameObject> PlayerList = new List<GameObject>();
	#endregion


	/// <summary>
	/// Falls back to FindObjectOfType only while the cached reference is null, for example before
	/// this component has been found or after it was destroyed.
	/// </summary>
	public static MotoGameManager Instance {
		get {
			if(myInstance==null){
				myInstance = FindObjectOfType(typeof(MotoGameManager)) as MotoGameManager;
			}
			return myInstance;
		}
	}
	/// <summary>
	/// MapsConfig must load before SetRoadEnable(0), because that call looks up the map key by list
	/// position; map 0 is unlocked on every launch.
	/// </summary>
	void Awake(){
		Debug.Log("length is "+GetTextLength("中华人民共和国"));
		NetPlayerInfo=new NetPlayer();
		MapsConfig=GetMapsConfig("MapConfig");

		SetRoadEnable(0);

		IsVibrate=MotoSetting.GetIfShaveOn();
		IsGravityType=MotoSetting.GetGameControl();
		IsCamaraBehind=MotoSetting.GetIfGameViewBack();
		NGUITools.soundVolume=MotoSetting.GetIfSoundEffectOn()?1:0;

		// A new install starts with a mark of 5000; an existing mark is left alone.
		if (!PlayerPrefs.HasKey(GlobalVariables.PlayerMarkKey)){
			SetPlayerMark(5000);
		}
	}
	/// <summary>
	/// Until IELoadConfigs finishes, which includes its retries after failed downloads, GUIManager
	/// stays null and the bike lists may be empty, so GameStart must not run before this point.
	/// </summary>
	IEnumerator Start () {
		yield return StartCoroutine(IELoadConfigs());
		GUIManager=gameObject.GetComponent<GameGUIManager>();
		// Stops prop objects on the Prop layer from colliding with each other.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Prop"),LayerMask.NameToLayer("Prop"), true);
	}
		
			
	/// <summary>
	/// In network mode the map is picked from the room's point condition: 5000 picks map 16 or 17,
	/// 20000 picks 18 or 19 (Random.Range with ints excludes the upper bound), and any other value
	/// keeps 15. The AI config is then loaded from the XML resource named after that map ID.
	/// </summary>
	public void GameStart() {

		if (!isSingleMode){
			int type =15;
			if (Room.RoundPoindCondition==5000){
				type=UnityEngine.Random.Range(16,18);
			}else if (Room.RoundPoindCondition==20000){
				type=UnityEngine.Random.Range(18,20);
			}
			Debug.Log("type is "+type);
			CurrentMapConfigID=type;
			MotosConfig=MotosConfig_Net;
		}else{
			MotosConfig=MotosConfig_Single;
		}
		// GameStyles.前三名赛 removes one entry per AI rider, so that style needs at least six entries
		// here; the other spawning branch reads entry 0.
		List<AIMoto> aimotosconfigs=GetAIMotosConfig("AIMotoConfig"+CurrentMapConfigID);
		Debug.Log("取得AI摩托配置个数："+aimotosconfigs.Count);

		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		Instance.LittleMapCam.enabled=true;
		RenderSettings.skybox=Resources.Load("SkyBox/"+MapsConfig[CurrentMapConfigID].SkyBoxName) as Material;
		if(isSingleMode){
			// Single mode takes the style from the map's type attribute, cast straight to
			// GameStyles; network races always use GameStyles.前三名赛.
			GameStyle=(GameStyles)MapsConfig[CurrentMapConfigID].MapType;
		}else{
			GameStyle=GameStyles.前三名赛;
		}
		Debug.Log(GameStyle);
		Debug.Log("CurrentMapConfigID:"+CurrentMapConfigID+" prefab Name :"+MapsConfig[CurrentMapConfigID].PrefabName);
		// The returned road's Road component becomes RoadManager, and QuitRacingAction destroys
		// this instance later.
		CurrentInstancedRoad=Instantiate(Resources.Load("Roads/"+MapsConfig[CurrentMapConfigID].PrefabName))as GameObject;

		RoadManager=CurrentInstancedRoad.GetComponent<Road>();

		RankNum=0;
		TotalCircle=MapsConfig[CurrentMapConfigID].CircleCount;
		AllRankList=new List<PlayerInfo>();
		PlayerList.Clear();

		// Picks one of five hard-coded start layouts for every rider; for example PrefabID 7 gives
		// layout 2. The rotation and position branches below all key off this value.
		int num=MapsConfig[CurrentMapConfigID].PrefabID%5;
		Debug.Log("num is "+num);
		if (GameStyle==GameStyles.前三名赛){
			// Two rows (i = 0 left, i = 1 right) of three riders (j = 1 to 3), six AI bikes in
			// all, placed along the row by offsets that grow with j.
			for(int i=0;i<2;i++){
				for(int j=1;j<=3;j++){

					int index=UnityEngine.Random.Range(0,aimotosconfigs.Count);
					AIMoto currentconfig=aimotosconfigs[index];
					UnityEngine.Object aiMotopre=Resources.Load("Motos/"+currentconfig.MotoName);
					GameObject ai=(GameObject)Instantiate(aiMotopre);
					AIController aiControl=ai.GetComponent<AIController>();
					aiControl.MaxSpeed=currentconfig.Speed;
					// Removing the chosen config means no two AI riders share one.
					aimotosconfigs.RemoveAt(index);
					if (!isSingleMode){
						Debug.Log(AIPlayerInfoList);

						Debug.Log(AIPlayerInfoList.Count);
						int id=i*3+j-1;
						aiControl.PlayerName.text=AIPlayerInfoList[id].UserNickName;
						aiControl.UserData.UserID=AIPlayerInfoList[id].UserID;
						aiControl.UserData.UserName=AIPlayerInfoList[id].UserName;
						aiControl.UserData.UserNickName=AIPlayerInfoList[id].UserNickName;

					}		

					if (num==0){
						ai.transform.eulerAngles=new Vector3(0,-78,0);
					}else if (num==1){
						ai.transform.eulerAngles=new Vector3(0,-78,0);
					}else if (num==2){
						ai.transform.eulerAngles=new Vector3(0,-74,0);
					}else if (num==3){
						ai.transform.eulerAngles=new Vector3(0,-71.6f,0);
					}else if (num==4){
						ai.transform.eulerAngles=new Vector3(0,-74,0);
					}
					if(i==0){
						ai.name="AILeft"+j;

						if (num==0){
							ai.transform.position=new Vector3(657-8*(j-1),22.3f,314+(j-1)*3);
						}else if (num==1){
							ai.transform.position=new Vector3(657-8*(j-1),22.27f,314+(j-1)*3);
						}else if (num==2){
							ai.transform.position=new Vector3(673-10*(j-1),23f,306.5f+(j-1)*3);
						}else if (num==3){
							ai.transform.position=new Vector3(672.7f-10*(j-1) ,24f,306.8f+(j-1)*3);
						}else if (num==4){
							ai.transform.position=new Vector3(672.7f-10*(j-1) ,24f,306.8f+(j-1)*3);
						}

						// The row number j and the left or right flag select this rider's random
						// waypoint path.
						aiControl.CreateRandomWayPoints(j,true);			
					}else{
						ai.name="AIRight"+j;

						if (num==0){
							ai.transform.position=new Vector3(661-8*(j-1),23f,324+(j-1)*3);
						}else if (num==1){
							ai.transform.position=new Vector3(661-8*(j-1),22.69f,324+(j-1)*3);
						}else if (num==2){
							ai.transform.position=new Vector3(676.8f-10*(j-1),23f,326+(j-1)*3);
						}else if (num==3){
							ai.transform.position=new Vector3(675.2f-10*(j-1),24.3f,326.5f+(j-1)*3);
						}else if (num==4){
							ai.transform.position=new Vector3(675.2f-10*(j-1),25.3f,326.5f+(j-1)*3);
						}

						aiControl.CreateRandomWayPoints(j,false);			
					}

					// Gives local IDs 1 to 6 in spawn order and names the rank entry after the
					// GameObject, such as AILeft2.
					aiControl.UserData.UserID=i*3+j;
					aiControl.UserData.UserName=ai.name;
					AllRankList.Add(aiControl.UserData);
					PlayerList.Add(ai);
				}
			}

			// netCount is taken before the player's entry is added, so only the six AI entries, in
			// spawn order, receive the server identities.
			if (!isSingleMode){
				int netCount=AllRankList.Count;

				Debug.Log("@@@@@@@@@ AllRankList.Count "+AllRankList.Count);
				for (int i=0;i<netCount;i++){
					AllRankList[i].UserID=AIPlayerInfoList[i].UserID;
					AllRankList[i].UserName=AIPlayerInfoList[i].UserName;
					AllRankList[i].UserNickName=AIPlayerInfoList[i].UserNickName;
				}
			}

		}else if (GameStyle==GameStyles.无损赛){
			// This style spawns no AI; only the race distance is set.
			GameDistance=MapsConfig[CurrentMapConfigID].Disance;
		}else{
			GameDistance=MapsConfig[CurrentMapConfigID].Disance;
			// Every other style races one AI bike built from the first AI config, at the fourth
			// start slot (index 4) with UserID 4, on waypoint path 2 of the left side.
			UnityEngine.Object physicalPre=Resources.Load("Motos/"+aimotosconfigs[0].MotoName);
			GameObject physicalEnemy=(GameObject)Instantiate(physicalPre);
			AIController physicalAIControl=physicalEnemy.GetComponent<AIController>();
			physicalAIControl.MaxSpeed=aimotosconfigs[0].Speed;
			int index=4;

			if (num==0){
				physicalEnemy.transform.eulerAngles=new Vector3(0,-78,0);
				physicalEnemy.transform.position=new Vector3(657-8*(index-1),20.7f,314+(index-1)*3);
			}else if (num==1){
				physicalEnemy.transform.eulerAngles=new Vector3(0,-78,0);
				physicalEnemy.transform.position=new Vector3(657-8*(index-1),20.7f,314+(index-1)*3);
			}else if (num==2){
				physicalEnemy.transform.eulerAngles=new Vector3(0,-74,0);
				physicalEnemy.transform.position=new Vector3(673-10*(index-1),22f,306.5f+(index-1)*3);
			}else if (num==3){
				physicalEnemy.transform.eulerAngles=new Vector3(0,-71.6f,0);
				physicalEnemy.transform.position=new Vector3(672.7f-10*(index-1) ,23f,306.8f+(index-1)*3);
			}else if (num==4){
				physicalEnemy.transform.eulerAngles=new Vector3(0,-74,0);
				physicalEnemy.transform.position=new Vector3(672.7f-10*(index-1) ,23f,306.8f+(index-1)*3);
			}

			physicalAIControl.UserData.UserID=index;
			physicalAIControl.UserData.UserName=physicalEnemy.name;
			AllRankList.Add(physicalAIControl.UserData);
			PlayerList.Add(physicalEnemy);
			physicalAIControl.CreateRandomWayPoints(2,true);
		}
		// InstantiateMotocyle also appends the player's UserData to AllRankList, so the player's
		// rank entry comes after all AI entries.
		Player=InstantiateMotocyle();

		if (num==0){
			Player.transform.eulerAngles=new Vector3(0,-78,0);
		}else if (num==1){
			Player.transform.eulerAngles=new Vector3(0,-78,0);
		}else if (num==2){
			Player.transform.eulerAngles=new Vector3(0,-74,0);
		}else if (num==3){
			Player.transform.eulerAngles=new Vector3(0,-71.6f,0);
		}else if (num==4){
			Player.transform.eulerAngles=new Vector3(0,-74,0);
		}


		// Added last, so DestroyAllPlayers removes the player's bike together with the AI bikes.
		PlayerList.Add(Player);

		Debug.Log("@@@@@@@@@ AllRankList.Count "+AllRankList.Count);


		// IsGameStarted stays false until SetGameStart's countdown ends.
		GUIManager.ShowPlaying();
		StartCoroutine(SetGameStart());
	}
	/// <summary>
	/// Plays four count sounds one second apart, so IsGameStarted turns true about four seconds
	/// after GameStart.
	/// </summary>
	IEnumerator SetGameStart(){

		mGameAudioControler.PlayBGM(true);
		for (int i=0;i<4;i++){
			mGameAudioControler.PlayCountSound(i);
			yield return new WaitForSeconds(1);
		}
		IsGameStarted=true;
	}
	/// <summary>
	/// Spawns the bike at MotosConfig[CurrentMotoConfigID], the list GameStart has just chosen for
	/// the mode, names it PlayerCar, and points the scene's SmoothFollow camera at it.
	/// </summary>
	GameObject InstantiateMotocyle(){
		int selectedmotoID=0;
		if(PlayerPrefs.HasKey(GlobalVariables.MotoSelectedID)){
			selectedmotoID=PlayerPrefsX.GetIntArray(GlobalVariables.MotoSelectedID)[0];
		}

		GameObject go=Instantiate(Resources.Load("Motos/"+MotosConfig[CurrentMotoConfigID].MotoPrefabName))as GameObject;

		go.name ="PlayerCar";

		SmoothFollowControl=FindObjectOfType(typeof(SmoothFollow))as SmoothFollow;
		SmoothFollowControl.target=go.transform;
		BikeController control=go.GetComponent<BikeController>();
		control.UserData.UserID= Instance.NetPlayerInfo.UserID;
		control.UserData.UserNickName=Instance.NetPlayerInfo.UserNickName;

		// Appended here rather than by the caller, so calling this outside GameStart would add a
		// second player entry to AllRankList.
		AllRankList.Add(control.UserData);

		// Same layout rule as GameStart, so the player's position matches the AI rows laid out for
		// that map.
		int num=MapsConfig[CurrentMapConfigID].PrefabID%5;
		if (num==0){
			go.transform.position=new Vector3(666f,23.6f,317);
		}else if (num==1){
			go.transform.position=new Vector3(666f,23.69f,317);
		}else if (num==2){
			go.transform.position=new Vector3(676.2f,24.34f,315.2f);
		}else if (num==3){
			go.transform.position=new Vector3(675.2f,24.1f,315.2f);
		}else if (num==4){
			go.transform.position=new Vector3(675.3f,24.1f,315.2f);
		}
			
		// With the camera not behind, the camera sits at distance 5 and the bike and rider skins
		// are hidden.
		if(IsCamaraBehind){
			SmoothFollowControl.distance=20;
		}else{
			SmoothFollowControl.distance=5;
			control.BikeSkinObj.SetActive(false);
			control.PlayerSkinObj.SetActive(false);
		}

		// Trims the nickname one character at a time from the end until GetTextLength is at most
		// 15; a nickname whose characters all count 2 keeps at most seven of them.
		if (!isSingleMode){
			string username=Instance.NetPlayerInfo.UserNickName.Trim();
			Debug.Log("username byte count is "+Encoding.UTF8.GetByteCount(username));
			while(Instance.GetTextLength(username)>15){
				Debug.Log(Instance.GetTextLength(username));
				username=username.Substring(0,username.Length-1);
			}
			control.PlayerName.text=username;
		}
		

		return go;
	
	}
	
	/// <summary>
	/// The 60-second sleep timeout applies in both modes, but the pause flag and BGM pause only
	/// take effect in single mode.
	/// </summary>
	public void GamePause() {
		Screen.sleepTimeout=60;
		
		if (isSingleMode){
			IsGamePause=true;
			mGameAudioControler.PauseBGM(true);
		}
	}
	
	public void GameResume() {
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		if (isSingleMode){
			IsGamePause=false;
			mGameAudioControler.PauseBGM(false);
		}
	}
			
	/// <summary>
	/// Tears down a race: destroys every bike in PlayerList and the road, and resets rank and race
	/// flags. PlayerList keeps its destroyed entries until the next GameStart clears it.
	/// </summary>
	public void QuitRacingAction() {
		Screen.sleepTimeout=60;
		IsGamePause=false;
		IsGameStarted=false;
		DestroyAllPlayers();
		Destroy (CurrentInstancedRoad);
		RoadManager=null;
		RankNum=0;
		
		AllRankList=new List<PlayerInfo> ();
		Player=null;
		mGameAudioControler.PauseBGM(true);
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// Ends the race first, then opens the car selection screen that matches the mode.
	/// </summary>
	public void ShowMotoSelect(){
		QuitRacingAction();
		if(isSingleMode){
			GUIManager.ShowSingleCarSelect();
		}else{
			GUIManager.ShowNetworkCarSelect();
		}

	}
	
			
	/// <summary>
	/// Requires Player to still exist, so this must run before QuitRacingAction.
	/// </summary>
	public void ShowSingleGameResult() {
		Screen.sleepTimeout=60;
		Instance.LittleMapCam.enabled=false;
		BikeController control=Player.GetComponent<BikeController>();
		// In GameStyles.前三名赛 the bike's final rank is used; other styles count a finish as rank 1
		// and a non-finish as rank 4, which falls into the losing branch below.
		int finalRank=GameStyle==GameStyles.前三名赛?control.FinalRankIndex:(control.UserData.IsFinish?1:4);
		float myusedTime=control.UserData.UseTime;
		
		GameObject go=GUIManager.ShowSingleGameResult();
		SingleGameResult sgresult=go.GetComponent<SingleGameResult>();
		Debug.Log("CurrentMapConfigID:"+CurrentMapConfigID);
		Debug.Log("MotoGameManager.Instance.GetRoadIfEnable(CurrentMapConfigID):"+Instance.GetRoadIfEnable(CurrentMapConfigID));
		// Maps 14 and above hide the next-level button.
		if (CurrentMapConfigID>=14){
			sgresult.NextLevel.SetActive(false);
		}
		// Rounds the time up to whole seconds and shows it as mm:ss; for example 125.3 s becomes
		// 126, shown as 02:06.
		int temp=Mathf.CeilToInt(myusedTime);
		sgresult.UsedTime.text=Mathf.Floor(temp/60).ToString().PadLeft( 2, '0')+":"+(temp%60).ToString().PadLeft(2, '0');

		// GetRoadBestTime returns 1000 when nothing is stored, so the first finish under 1000
		// seconds is saved.
		int roadbesttime=GetRoadBestTime(CurrentMapConfigID);
		if (temp<roadbesttime){
			SetRoadBestTime(CurrentMapConfigID,temp);
		}

		Debug.Log("排名:"+finalRank);
		if (finalRank<=3){


			// Rank 1 gives 1, rank 2 gives 0.666 and rank 3 gives 0.333. The stored value is only
			// raised, never lowered.
			float gotstars=1;
			if (finalRank==2 || finalRank==3){
				gotstars=finalRank==2?0.666f:0.333f;
			}
			sgresult.RankID.sliderValue=gotstars;
			
			float star=GetRoadStars(CurrentMapConfigID);

			Debug.Log("star is "+star);
			Debug.Log("gotstars is "+gotstars);

			if (star<gotstars){
				SetRoadStars(CurrentMapConfigID,gotstars);
			}

			// The map's TrainMark has one value per place, so rank 2 adds TrainMark[1] to the
			// stored player mark.
			int eranTrainMark=MapsConfig[CurrentMapConfigID].TrainMark[finalRank-1];
			sgresult.TraniMark.text=eranTrainMark.ToString();
			int playerMark=GetPlayerMark();
			int currentTrainMark=playerMark+eranTrainMark;
			SetPlayerMark(currentTrainMark);
		}else{
			sgresult.GotMark.spriteName="UI_JS_Lose";

			// Losses are counted only on map 0.
			if (CurrentMapConfigID==0){
				FailCount+=1;
			}
		}
		// The best mark is only replaced by a higher score, and the label re-reads the stored
		// value.
		int currentMark=Mathf.CeilToInt(control.UserData.GameScore);
		
		int mybestscore=GetRoadBestMark(CurrentMapConfigID);
		if (currentMark>mybestscore){
			SetRoadBestMark(CurrentMapConfigID,currentMark);
		}
		sgresult.BestMark.text=GetRoadBestMark(CurrentMapConfigID).ToString();
		sgresult.CurrentMark.text=currentMark.ToString();
	}
	/// <summary>
	/// Copies every rank entry into NetPlayerRankInfo objects and sorts them with that type's own
	/// comparison. It then fills seven result rows, posts the top three and refetches player info.
	/// </summary>
	public IEnumerator ShowNetGameResult(){
		Screen.sleepTimeout=60;
		Instance.LittleMapCam.enabled=false;
		List<NetPlayerRankInfo> netPlayerRankList=new List<NetPlayerRankInfo>();
		for (int i=0;i<AllRankList.Count;i++){
			NetPlayerRankInfo n=new NetPlayerRankInfo();
			n.TotalDistance=AllRankList[i].TotalDistance;
			n.Circle=AllRankList[i].Circle;
			n.DotDistance=AllRankList[i].DotDistance;
			n.UserID=AllRankList[i].UserID;
			n.UserName=AllRankList[i].UserName;
			n.UserNickName=AllRankList[i].UserNickName;
			n.UseTime=AllRankList[i].UseTime;
			n.WayIndex=AllRankList[i].WayIndex;
			netPlayerRankList.Add(n);
		}
		netPlayerRankList.Sort();
		// Room type 1, 2 or 3 from the point condition (5000 gives 2, 20000 gives 3); it selects
		// the NetResultPoints block and is sent as gametype.
		int type=1;
		if (Room.RoundPoindCondition==5000){
			type=2;
		}else if (Room.RoundPoindCondition==20000){
			type=3;
		}

		GameObject resultObject=GUIManager.ShowNetGameResult();
		NetGameResult ngr=resultObject.GetComponent<NetGameResult>();

		List<float> usedTimeList=new List<float>();
		// Exactly seven rows are filled, so the sorted list needs at least seven entries, which
		// are the six AI riders plus the player; only the first three places earn points.
		for (int i=0;i<7;i++){
			ngr.PlayerNickName[i].text=netPlayerRankList[i].UserNickName;
			int points=0;
			if (i==0 || i==1 || i==2){
				points=NetResultPoints[(type-1)*3+i];
			}
			ngr.PlayerGotPoints[i].text=points.ToString();
			usedTimeList.Add(netPlayerRankList[i].UseTime);
		}
		ngr.StartCountTime(Player.GetComponent<BikeController>().UserData.UseTime,usedTimeList);


		int count=netPlayerRankList.Count;
		string log=string.Empty;
		// Builds userID,place,milliseconds entries joined by '|' for places 1 to 3; for example
		// UseTime 83.456 s becomes 83456.
		for (int i=0;i<3;i++){
			log+=netPlayerRankList[i].UserID+","+(i+1)+","+Mathf.FloorToInt(netPlayerRankList[i].UseTime*1000)+(i<2?"|":string.Empty);
		}
		Debug.Log(log);
		WWWForm form=new WWWForm();
		form.AddField("gamelog",log);
		form.AddField("gametype",type);
		Debug.Log("gametype is "+type);
		// The game log is posted first, and GetPlayerInfo then refreshes NetPlayerInfo, so points
		// and coins reflect this race.
		yield return StartCoroutine(PlayerInfoManager.Instance.ChangeInfoAction("updategamelog",form,String.Empty));
		yield return StartCoroutine(Instance.GetPlayerInfo());
	}
			
	public void GameReStart() {
		QuitRacingAction();
		GameStart();
	}
	
			
	/// <summary>
	/// Leaving is blocked until map 2's key is unlocked; otherwise the race is torn down and the
	/// map ID advances, up to 21 at most.
	/// </summary>
	public void NextLevel() {

		if(!Instance.GetRoadIfEnable(2)){
			mMotoJavaManager.ShowBuyRoals();
			return;
		}
		QuitRacingAction();
		if (CurrentMapConfigID<21){
			CurrentMapConfigID++;
		}
		GameStart();
	}
	
			
			
	public void BackToMapSelect() {
		QuitRacingAction();
		GUIManager.ShowMap();
	}
			
	/// <summary>
	/// Only destroys the objects; the list itself is cleared by GameStart.
	/// </summary>
	public void DestroyAllPlayers() {
		int count=PlayerList.Count;
		for(int i=0;i<count;i++){
			Destroy(PlayerList[i]);
		}
	}
			
	/// <summary>
	/// Returns 0 when no mark is stored; Awake stores 5000 on first launch.
	/// </summary>
	public int GetPlayerMark() {
		int temp=0;
		if (PlayerPrefs.HasKey(GlobalVariables.PlayerMarkKey)){
			temp=PlayerPrefsX.GetIntArray(GlobalVariables.PlayerMarkKey)[0];
		}
		return temp;
	}
			
	/// <summary>
	/// Also refreshes PlayerMarkLabel when one is assigned.
	/// </summary>
	public void SetPlayerMark(int value) {
		PlayerPrefsX.SetIntArray(GlobalVariables.PlayerMarkKey,new int[]{value});
		if (PlayerMarkLabel!=null){
			PlayerMarkLabel.text=value.ToString();
		}
	}

	#region map
	/// <summary>
	/// roadid is a position in MapsConfig, not a MapID. A map with no stored key counts as locked.
	/// </summary>
	public bool GetRoadIfEnable(int roadid) {
		bool isEnabled=false;
		string roadkey=MapsConfig[roadid].MapKey;
		if (PlayerPrefs.HasKey(roadkey)){
			isEnabled=PlayerPrefsX.GetBoolArray(roadkey)[0];
		}
		return isEnabled;
	}
	

	public void SetRoadEnable(int roadid) {
		string roadkey=MapsConfig[roadid].MapKey;
		PlayerPrefsX.SetBoolArray(roadkey,new bool[]{true});
	}
	/// <summary>
	/// Passes each MapID to SetRoadEnable, which uses it as a list position, so this unlocks every
	/// map only when MapIDs match their positions.
	/// </summary>
	public void SetAllRoadsEnable(){
		int count=MapsConfig.Count;
		for (int i=0;i<count;i++){
			SetRoadEnable (MapsConfig[i].MapID);
		}
	}
	

	/// <summary>
	/// Stars are stored under the map key plus "star" as a fraction from 0 to 1; 0 when absent.
	/// </summary>
	public float GetRoadStars(int roadid) {
		float star=0;
		string roadkey=MapsConfig[roadid].MapKey;
		if (PlayerPrefs.HasKey(roadkey+"star")){
			star=PlayerPrefsX.GetFloatArray(roadkey+"star")[0];
		}
		return star;
	}
	public void SetRoadStars(int roadid,float star) {
		string roadkey=MapsConfig[roadid].MapKey;
		PlayerPrefsX.SetFloatArray(roadkey+"star",new float[]{star});
	}
	



	/// <summary>
	/// Stored under the map key plus "bestmark"; 0 when absent, so any positive score beats it.
	/// </summary>
	public int GetRoadBestMark(int roadid) {
		int mark=0;
		string roadkey=MapsConfig[roadid].MapKey;
		if (PlayerPrefs.HasKey(roadkey+"bestmark")){
			mark=PlayerPrefsX.GetIntArray(roadkey+"bestmark")[0];
		}
		return mark;
	}
	
			
	public void SetRoadBestMark(int roadid,int bestMark) {
		string roadkey=MapsConfig[roadid].MapKey;
		PlayerPrefsX.SetIntArray(roadkey+"bestmark",new int[]{bestMark});
	}


	/// <summary>
	/// Stored under the map key plus "besttime" in whole seconds; 1000 stands in when nothing is
	/// stored.
	/// </summary>
	public int GetRoadBestTime(int roadid) {
		int time=1000;
		string roadkey=MapsConfig[roadid].MapKey;
		if (PlayerPrefs.HasKey(roadkey+"besttime")){
			time=PlayerPrefsX.GetIntArray(roadkey+"besttime")[0];
		}
		return time;
	}
	
	
	public void SetRoadBestTime(int roadid,int bestTime) {
		string roadkey=MapsConfig[roadid].MapKey;
		PlayerPrefsX.SetIntArray(roadkey+"besttime",new int[]{bestTime});
	}
	#endregion



	/// <summary>
	/// Only the key's presence is checked, so the stored boolean value is not read.
	/// </summary>
	public bool GetIfMotoBaught(int motoID) {
		bool isBaught=false;
		Debug.Log("GetIfMotoBaught:"+MotosConfig_Single[motoID].MotoKey);
		if (PlayerPrefs.HasKey(MotosConfig_Single[motoID].MotoKey)){
			isBaught=true;
			Debug.Log("GetIfMotoBaught:"+isBaught);
		}
		return isBaught;
	}
	public void SetMotoBaught(int motoID) {
		PlayerPrefsX.SetBoolArray(MotosConfig_Single[motoID].MotoKey,new bool[]{true});
	}

	/// <summary>
	/// Returns 0 when the prop's key is absent; propID indexes SinglePropKeys.
	/// </summary>
	public int GetPropNum(int propID) {
		int num=0;
		if (PlayerPrefs.HasKey(SinglePropKeys[propID])){
			num=PlayerPrefsX.GetIntArray(SinglePropKeys[propID])[0];
		}
		return num;
	}
	public void SetPropNum(int propID,int num) {

		PlayerPrefsX.SetIntArray(SinglePropKeys[propID],new int[]{num});
	}

	#region Configs
	/// <summary>
	/// Builds one Map per child element of the XML root in document order, so list position is what
	/// callers use as the map ID. A missing attribute or a non-numeric value throws.
	/// </summary>
	public List<Map> GetMapsConfig(string xml) {
		List<Map> mapconfig=new List<Map>();
		TextAsset configText =new TextAsset();
		configText =(TextAsset)Resources.Load("XML/"+xml,typeof(TextAsset));
		
		XmlDocument xmlDoc= new XmlDocument();
		xmlDoc.LoadXml(configText.text);
		
		foreach(XmlElement node in xmlDoc.DocumentElement){
			
			Map m=new Map();
			
			m.MapID=int.Parse(node.Attributes["mapid"].Value);
			m.PrefabID=int.Parse(node.Attributes["prefabid"].Value);
			m.MapType=int.Parse(node.Attributes["type"].Value);
			m.Disance=int.Parse(node.Attributes["disance"].Value);
			m.MapName=node.Attributes["name"].Value;
			m.SkyBoxName=node.Attributes["skybox"].Value;
			m.MapKey=node.Attributes["key"].Value;
			m.Gold=int.Parse(node.Attributes["gold"].Value);
			m.Silver=int.Parse(node.Attributes["silver"].Value);
			m.Copper=int.Parse(node.Attributes["copper"].Value);
			m.Mission=node.Attributes["mission"].Value;
			m.PrefabName=node.Attributes["prefab"].Value;
			m.CircleCount=int.Parse(node.Attributes["circle"].Value);
			
			// trainmark holds three '|'-separated values, for places 1 to 3; fewer than three
			// throws.
			string[] trainmarks=node.Attributes["trainmark"].Value.Split('|');
			m.TrainMark=new int[3];
			for (int i=0;i<3;i++){
				m.TrainMark[i]=int.Parse(trainmarks[i]);
			}
			mapconfig.Add(m);
		}
		return mapconfig;
	}
	
	/// <summary>
	/// Parses XML text already downloaded by IELoadConfigs rather than a Resources asset; one Moto
	/// per child element of the root.
	/// </summary>
	public List<Moto> GetMotosConfig(string text) {
		List<Moto> motoConfig =new List<Moto>();
		
		XmlDocument xmlDoc= new XmlDocument();
		xmlDoc.LoadXml(text);
		
		foreach(XmlElement node in xmlDoc.DocumentElement){
			Moto m=new Moto();
			m.MotoKey=node.Attributes["key"].Value;			
			m.Acceleration=float.Parse(node.Attributes["acceleration"].Value);
			m.MaxSpeed=float.Parse(node.Attributes["maxspeed"].Value);
			m.Manipulation=float.Parse(node.Attributes["manipulation"].Value);
			m.TrainingMark=int.Parse(node.Attributes["trainingmark"].Value);
			m.MotoName=node.Attributes["name"].Value;
			m.MotoPrefabName=node.Attributes["prefab"].Value;
			
			motoConfig.Add(m);

		}
		
		return motoConfig;
	}

	/// <summary>
	/// Loads the AI bike list for one map from Resources/XML, as one name and speed pair per child
	/// element.
	/// </summary>
	public List<AIMoto> GetAIMotosConfig(string xml) {
		List<AIMoto> motoConfig =new List<AIMoto>();
		TextAsset configText =new TextAsset();
		configText =(TextAsset)Resources.Load("XML/"+xml,typeof(TextAsset));
		XmlDocument xmlDoc= new XmlDocument();
		xmlDoc.LoadXml(configText.text);
		foreach(XmlElement node in xmlDoc.DocumentElement){
			AIMoto m=new AIMoto();		
			
			m.MotoName=node.Attributes["name"].Value;
			m.Speed=float.Parse(node.Attributes["speed"].Value);
			motoConfig.Add(m);
		}
		return motoConfig;
	}
	/// <summary>
	/// Prices are kept in element order, so a list index is the prop ID.
	/// </summary>
	public List<int> GetPropsConfig(string text) {
		List<int> propPrices =new List<int>();
		
		XmlDocument xmlDoc= new XmlDocument();
		xmlDoc.LoadXml(text);
		foreach(XmlElement node in xmlDoc.DocumentElement){
			propPrices.Add(int.Parse(node.Attributes["price"].Value));
		}
		
		return propPrices;
	}
	/// <summary>
	/// Parses the version from each child element, so the last element wins; it also sets
	/// NewGameURL as a side effect.
	/// </summary>
	public int GetGameVersion(string text) {
		int version=0;
		XmlDocument xmlDoc= new XmlDocument();
		xmlDoc.LoadXml(text);
		foreach(XmlElement node in xmlDoc.DocumentElement){
			version=int.Parse(node.Attributes["versioncode"].Value);
			NewGameURL=node.Attributes["url"].Value;
		}
		
		return version;
	}
	/// <summary>
	/// Each child element overwrites the fields, so the last element decides the message; show is
	/// compared case-sensitively with "true".
	/// </summary>
	public SystemMessage GetSystemMessage(string text) {
		SystemMessage message=new SystemMessage();
		XmlDocument xmlDoc= new XmlDocument();
		xmlDoc.LoadXml(text);
		foreach(XmlElement node in xmlDoc.DocumentElement){
			message.ShowMessage=node.Attributes["show"].Value.Equals("true");
			message.Title=node.Attributes["title"].Value;
			message.MainMessage=node.Attributes["message"].Value;
			message.SureText=node.Attributes["sure"].Value;
		}
		
		return message;
	}
	/// <summary>
	/// Downloads the two bike lists and the prop prices one after another. If any of them is still
	/// null, it waits three seconds and runs again from the start, and the loading screen stays up
	/// until all three exist.
	/// </summary>
	IEnumerator IELoadConfigs(){
			
		RoomUIManager.Instance.ShowLoading(true,"正在加载配置文件,请稍候...");
		WWW www = new WWW("http://"+Instance.ServerURL+"/MotoConfigs/MotoConfig_Single.xml");
		Debug.Log("http://"+Instance.ServerURL+"/MotoConfigs/MotoConfig_Single.xml");
		yield return www;
		
		if(www.error != null){
			Debug.LogError(www.error);
		}else{
			Debug.Log(www.text);
			MotosConfig_Single = GetMotosConfig(www.text);
		}
		
		www = new WWW("http://"+Instance.ServerURL+"/MotoConfigs/MotoConfig_Net.xml");
		yield return www;
		
		if(www.error != null){
			Debug.LogError(www.error);
		}else{
			Debug.Log(www.text);
			MotosConfig_Net = GetMotosConfig(www.text);
		}
		
		www = new WWW("http://"+Instance.ServerURL+"/MotoConfigs/PropsConfig.xml");
		yield return www;
		
		if(www.error != null){
			Debug.LogError(www.error);
		}else{
			Debug.Log(www.text);
			PropPrices = GetPropsConfig(www.text);
		}
		// The game can't run without these lists: after a failed download they are fetched again.
		if (MotosConfig_Single==null || MotosConfig_Net==null || PropPrices==null){
			yield return new WaitForSeconds(3);
			yield return StartCoroutine(IELoadConfigs());
			yield break;
		}
		RoomUIManager.Instance.ShowLoading(false,String.Empty);

		// The version and system-message downloads run once after the required lists exist, and a
		// failure there only logs an error.
		www = new WWW("http://"+Instance.ServerURL+"/MotoConfigs/GameVersion.xml");
		yield return www;
		
		if(www.error != null){
			Debug.LogError(www.error);
		}else{
			Debug.Log(www.text);
			Debug.Log("server version is " +GetGameVersion(www.text)+" and local version is "+GameVersion +" download url is "+NewGameURL);
			// GetGameVersion is parsed twice here; the update prompt appears only when the server
			// version is strictly greater.
			if (GetGameVersion(www.text)>GameVersion){
				mMotoJavaManager.ShowGameUpdate();
			}
		}


		www = new WWW("http://"+Instance.ServerURL+"/MotoConfigs/SystemMessage.xml");
		yield return www;
		
		if(www.error != null){
			Debug.LogError(www.error);
		}else{
			Debug.Log(www.text);
			SystemMessage sm=GetSystemMessage(www.text);
			if (sm.ShowMessage){
				mMotoJavaManager.ShowPublicWindow(sm.Title,sm.MainMessage,sm.SureText);
			}
		}
	}
	#endregion

	#region NetWorkAction
	/// <summary>
	/// Posts the username and expects a '|'-separated reply with eight fields in fixed order: ID,
	/// nickname, coins, points, sex flag ("1"), lottery tickets, head ID and virtual user ID. A
	/// shorter or non-numeric reply throws.
	/// </summary>
	public IEnumerator GetPlayerInfo(){
		string url=PlayerInfoManager.Instance.ServerUrl+"getuserinfo"+"&x="+UnityEngine.Random.Range(0,1000);
		WWWForm form=new WWWForm();
		Debug.Log(NetPlayerInfo.UserName);
		form.AddField("username",NetPlayerInfo.UserName);
		WWW result=new WWW(url,form);
		yield return result;
		if (result.error!=null){
			Debug.Log(result.error);
		}else{
			Debug.Log("result:"+result.text);
			string[] results=result.text.Split('|');
			// The random x parameter makes the request URL differ between calls.
			NetPlayerInfo.UserID=int.Parse(results[0]);
			NetPlayerInfo.UserNickName=results[1];
			NetPlayerInfo.UserCoins=int.Parse(results[2]);
			NetPlayerInfo.UserPoints=int.Parse(results[3]);
			NetPlayerInfo.UserSex=results[4].Equals("1");
			NetPlayerInfo.UserLotterytickets=int.Parse(results[5]);
			NetPlayerInfo.HeadID=int.Parse(results[6]);
			NetPlayerInfo.VirtualUserID=int.Parse(results[7]);
		}
	}
	/// <summary>
	/// Replaces UserProps with pairs parsed from a reply such as "3,2|5,1", which gives prop 3 with
	/// count 2 and prop 5 with count 1.
	/// </summary>
	public IEnumerator GetPropInfo(){

				string url=PlayerInfoManager.Instance.ServerUrl+"getpropinfo"+"&x="+UnityEngine.Random.Range(0,1000);
				WWWForm form=new WWWForm();
				form.AddField("userid",NetPlayerInfo.UserID);

				WWW result=new WWW(url,form);
				yield return result;
				if (result.error!=null){
						Debug.Log(result.error);
				}else{
					Debug.Log("result:"+result.text);
					NetPlayerInfo.UserProps=new List<MotoProp>();
					string[] results=result.text.Trim().Split('|');
					if (!String.IsNullOrEmpty(result.text)){
						int count=results.Length;
						for (int i=0;i<count;i++){
							string[] props=results[i].Split(',');
							// Pieces without a comma, such as an empty trailing entry, are
							// skipped.
							if (props.Length>1){
								MotoProp mp=new MotoProp();
								mp.PropID=int.Parse(props[0]);
								mp.PropCount=int.Parse(props[1]);
								NetPlayerInfo.UserProps.Add(mp);
							}
							
						}
						Debug.Log("道具共有："+NetPlayerInfo.UserProps.Count);
					}
				}
	}

	/// <summary>
	/// Counts a character as 2 when the platform's default encoding gives it more than one byte,
	/// else as 1; for example "ab" has length 2. The nickname truncation in InstantiateMotocyle
	/// relies on this count.
	/// </summary>
	public  int  GetTextLength(string text)  
	{   
		int length=0;
		for (int i=0;i<text.Length;i++){
			byte[] temp=System.Text.Encoding.Default.GetBytes(text.Substring(i,1));
			if(temp.Length>1){
				length+=2;
			}else{
				length+=1;
			}

		}
		
		return length;  
	} 
	#endregion

}
