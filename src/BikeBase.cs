/*
 * Drives a racing motorcycle through a CharacterController. BikeBase builds speed stages from
 * MaxSpeed and handles gravity, boosts and the four prop types; BikeController runs the per-frame
 * loop for the rider. While the race runs, each Update picks a speed stage, ramps the target speed
 * or lets a hit or boost override it, and moves the controller. It then calls RotateControl, which
 * steers against the current waypoint segment, stores a sideways slide for the next frame,
 * measures distance and advances waypoints and laps. The race mode decides when the finish
 * triggers and how IsFinish, StarNum and GameScore are set; afterwards Update glides the bike
 * along the finish direction and shows the result once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Shared state and setup for a bike: speed stages, gravity, boosts and props, with the per-frame
/// driving added by BikeController.
/// </summary>
public class BikeBase : MonoBehaviour
{
    public GameObject Effect_SpeedObj;
    //骑行者胶囊体．
    protected CharacterController m_Controller;
    /// <summary>
    /// Set by the last m_Controller.Move call; IsGrounded reads it, so grounding reflects the
    /// previous frame's movement.
    /// </summary>
    protected CollisionFlags m_CollisionFlags;
    //摩托手当前移动方向．
    protected Vector3 m_MoveDirection = Vector3.zero;
    //垂直方向速度．
    protected float VerticalSpeed;   
    //摩托最大速度．
     public float MaxSpeed;
    [HideInInspector]
    public float TempBikeSpeed;
    [HideInInspector]//整个游戏过程中用户本次获取的信息．
    public PlayerInfo UserData = new PlayerInfo();
    protected MotoGameManager m_GameManager;
    [HideInInspector]
    public float CurrentSpeed;
    /// <summary>
    /// 加速和速度的比值．
    /// </summary>
    protected int[] m_Steps = new int[5];
    /// <summary>
    /// Per-second acceleration rates used while below MaxSpeed, built in Start as a quarter, a
    /// quarter, a seventh and a tenth of MaxSpeed.
    /// </summary>
    protected int[] m_SpeedSteps=new int[4];
    /// <summary>
    /// Holds a speed value taken from m_Steps (the lower edge of the current stage), not an index.
    /// </summary>
    protected int CurrentStep;
    protected int CurrentSpeedStep;
    /// <summary>
    /// Index of the waypoint the bike is heading toward in the road's WayPoints array; wraps to 0
    /// after the last one.
    /// </summary>
    protected int WayPointIndex;
    protected int CircleNum;
    //摩托目前所在的名次．
    [HideInInspector]
    public int CurrentRankIndex;
    //判断游戏是否结束．
    protected bool GameIsEnd;
    //保留游戏结束时刚开始的方向向量
    protected Vector3 EndDirection = Vector3.zero;
    //保留游戏结束后控制器移动时间
    protected float EndTime;
    //用户当前所持有的道具类型． 1--加速道具，该道具为系统默认提供．其余道具则者需要在游戏过程中获取．
    protected int CurrentPropType;
    //被撞时受伤时间．如果在一定的时间内收到伤害，不受任何影响．
    [HideInInspector]
    public float HitTime;
    //摩托手加速之后，最大可能上升到的速度．
    protected float CurrentMaxSpeed;
    //加速的持续时间．
    protected float AccelerateTime;
    //摩托处于加速状态之下，摩托手速度减小率．
    protected float DecelerateRate;
    //控制转弯速度的参数．
    public float MaxTurnSpeed;
    [HideInInspector]
    protected float DecelerateVitualSpeedRate;
    [HideInInspector]
    public float CurrentVirtualSpeed;
    //选手当前通过的路点之间的距离.
    protected float PointDistance;
    /// <summary>
    /// Progress along the current segment, measured in RotateControl and banked into PointDistance
    /// when the waypoint is passed.
    /// </summary>
    protected float TmpDistance;
    //是否为电脑控制的摩托．
    public bool IsAI = true;
    //所有路点
    protected List<Vector3> WayPoitList=new List<Vector3>();
  

    public virtual void Start()
    {
        //摩托手控制器．
        m_Controller = GetComponent<CharacterController>();
        //摩托手当前移动方向．
        m_MoveDirection = Vector3.forward;
        m_GameManager = MotoGameManager.Instance;       

        #region 速度变化．
        // Five equal stages up to MaxSpeed. Example: MaxSpeed 100 gives ms 20 and stages 20, 40,
        // 60, 80, 100; the int cast drops fractions, so MaxSpeed 104 still gives 20.
        int ms = (int)(MaxSpeed / 5);
        //速度变化的比例.
   
        for (int i = 0; i < 5; i++)
        {
            m_Steps[i] = ms * (i + 1);
            
        }

        #region 方便人眼观察的比例．
        // With MaxSpeed 100 the rates become 25, 25, 14 and 10 per second, the int cast truncating
        // 14.28.
        for (int i = 0; i < 4; i++)//试了好几次，自己得出觉得比较合适的比例
        {
            if (i < 2)
            {
                m_SpeedSteps[i] = (int)(MaxSpeed / 4);
            }
            else if (i == 2)
            {
                m_SpeedSteps[i] = (int)(MaxSpeed / 7);
            }
            else
            {
                m_SpeedSteps[i] = (int)(MaxSpeed / 10);
            }
        }
#endregion
       #endregion
        // Only a non-AI bike copies the waypoint positions; AI bikes leave the list empty, and
        // missiles are handed this list as it stands.
        if (!IsAI)
        {
            for (int i = 0; i < m_GameManager.RoadManager.WayPoints.Length; i++)
            {
                Vector3 tempWayPos = m_GameManager.RoadManager.WayPoints[i].position;
                WayPoitList.Add(tempWayPos);
            }
        }
        if (Effect_SpeedObj != null)
        {
            Effect_SpeedObj.active = false;
        }
        // Copied onto UserData, where it is later used to estimate finish times of trailing
        // riders.
        UserData.MaxSpeed = MaxSpeed;
    }
    
    //垂直方向重力计算．
    public void ApplyGravity()
    {
        // Not an accumulated fall: every airborne frame gets the same small downward speed, which
        // Update scales by 100 before moving.
        if (!IsGrounded())
        {
            VerticalSpeed = -20 * Time.deltaTime;
        }
        else
        {
            VerticalSpeed = 0;
        }
    }


    /// <summary>
    /// 摩托车手，脚是否接地．
    /// </summary>
    /// <returns></returns>
    public bool IsGrounded()
    {
        return (m_CollisionFlags & CollisionFlags.CollidedBelow) != 0;
    }

    /// <summary>
    /// 生成道具．
    /// </summary>
    /// <param name="propType"></param>
    public void CreateProp(int propType)
    {       
        // Only one prop is held; a new pickup overwrites the previous one.
        CurrentPropType = propType;
        if (!IsAI)
        {
            PlayingUIManager.Instance.PropObj.SetActive(true);
            PlayingUIManager.Instance.PropObj.transform.GetChild(0).GetComponent<UISlicedSprite>().spriteName = "UI_Skill_0" + propType;
        }
        else
        {
            
            // CancelInvoke without arguments drops every pending Invoke on this component, so a
            // second pickup restarts the timer rather than firing twice.
            CancelInvoke();
            Invoke("AIUseProp", UnityEngine.Random.Range(0.5f, 2.5f));
        }        
    }

    private void AIUseProp()
    {
        UseProp();
    }
    

    /// <summary>
    /// 撞到车道．
    /// </summary>
    public void HitRoadSpeed()
    {
        float boostBase;
        // The boost builds on whichever is higher, so a boost taken mid-boost stacks on the
        // remaining extra speed.
        if (CurrentMaxSpeed >= MaxSpeed)
        {
            boostBase = CurrentMaxSpeed;
        }
        else
        {
            boostBase = MaxSpeed;
        }
        // Sound plays only for the player and only when sounds are on; the clip is loaded from
        // Resources on every boost.
        if (!IsAI && audio != null && m_GameManager.mGameAudioControler.IsAllSoundsOn)
        {
            Debug.Log("播放加速声音！！！");
            AudioClip jiasuclip = Resources.Load("Audios/SpeedUp") as AudioClip;
            audio.clip = jiasuclip;
            audio.Play();
        }
        // Example with MaxSpeed 100: from rest the base 100 becomes 130; mid-boost at 120 it
        // becomes 156; the clamp keeps the peak between 130 and 160.
        CurrentMaxSpeed = (boostBase + boostBase * 0.3f);
        CurrentMaxSpeed = Mathf.Clamp(CurrentMaxSpeed, MaxSpeed + MaxSpeed * 0.3f, MaxSpeed + MaxSpeed * 0.6f);
        AccelerateTime = 3;
        // Linear decay: the peak falls back to MaxSpeed over exactly the 3 s boost time, e.g. 130
        // drops by 10 per second.
        DecelerateRate = (CurrentMaxSpeed - MaxSpeed) / AccelerateTime;
    }
    #region 下面是道具使用
    /// <summary>
    /// 长时间道具使用
    /// </summary>
    /// <param name="propType"></param>
    public void UseProp(int propType)
    {
        // 1 is a boost, 2 a small missile, 3 a big missile, 4 a mine; other values do nothing.
        if (propType == 1)
        {
           
            HitRoadSpeed();
        }
        //小导弹道具．
        else if (propType == 2)
        {
            GameObject wgt = Instantiate(m_GameManager.Pre_SmallDaoDan) as GameObject;
            SmallMissile gt = wgt.GetComponent<SmallMissile>();
            gt.WayPointIndex = this.WayPointIndex;
            // Mathf.Lerp clamps its factor, so missile speed runs from 250 to 400 as MaxSpeed goes
            // from 0 to 250 and stays 400 above that; MaxSpeed 125 gives 325.
            gt.Speed = Mathf.Lerp(250, 400, MaxSpeed / 250);
            gt.WayPoitList = this.WayPoitList;
            // Spawns at local (0, 1, 2): one unit up and two units ahead of the bike.
            wgt.transform.position = transform.TransformPoint(new Vector3(0, 0.5f, 1) * 2f);
            //忽略子弹的碰撞器和摩托碰撞器之间的碰撞
            Physics.IgnoreCollision(wgt.collider, collider);
        }
        //大导弹道具．
        else if (propType == 3)
        {
            GameObject wgt = Instantiate(m_GameManager.Pre_BigDaoDan) as GameObject;
            BigMissile gt = wgt.GetComponent<BigMissile>();
            List<Transform> MovementList = new List<Transform>();
            // Targets are every entry in the manager's PlayerList except this bike.
            for (int i = 0; i < this.m_GameManager.PlayerList.Count; i++)//有多少个玩家列表就有多少个
            {
                if (!m_GameManager.PlayerList[i].Equals(this.gameObject))//排除自己
                {
                //将被射击者的一连串的GameObject列入一个列表中
                         MovementList.Add(m_GameManager.PlayerList[i].transform);
                }
               
            }
 
            gt.AllPlayerTrans = MovementList;//可以得到被射击者的Movement的信息协助导弹找到自己的目标
           
            gt.WayPointIndex = this.WayPointIndex;
            gt.Speed = Mathf.Lerp(250, 400, MaxSpeed / 250);
            gt.WayPoitList = this.WayPoitList;
            wgt.transform.position = transform.TransformPoint(new Vector3(0, 0.5f, 1) * 2f);
            //忽略子弹的碰撞器和摩托碰撞器之间的碰撞
            Physics.IgnoreCollision(wgt.collider, collider);
        }
        //地雷道具．
        else if (propType == 4)
        {
            GameObject wgt = Instantiate(m_GameManager.Pre_LandMine) as GameObject;
            // Dropped 0.7 below the bike's pivot at its current spot.
            wgt.transform.position = new Vector3(transform.position.x, transform.position.y - 0.7f, transform.position.z);
            //忽略子弹的碰撞器和摩托碰撞器之间的碰撞
            Physics.IgnoreCollision(wgt.collider, collider);
        }
    }

    /// <summary>
    /// 短时间道具（crash）
    /// </summary>
    public void UseProp()
    {
        // Props can't be used before the start, or after a finish has cleared IsGameStarted.
        if (!m_GameManager.IsGameStarted)
        {
            return;
        }
        if (CurrentPropType <= 0)
        {
            Debug.Log("没有该道具可以使用！！！！！！！！！！！ ");
            return;
        }
        UseProp(CurrentPropType);
        // Cleared after use, so each pickup fires once.
        CurrentPropType = 0;
        
    }

    #endregion
}


/// <summary>
/// Per-frame driving for the rider: speed, steering, distance, laps, finish rules and results.
/// </summary>
public class BikeController : BikeBase
{
    /// <summary>
    /// 最终名次i．
    /// </summary>
    [HideInInspector]
    public int FinalRankIndex;
    /// <summary>
    /// 左右移动．
    /// </summary>
    [HideInInspector]
    public float Horizontal;  
    public GameObject BikeSkinObj;
    public GameObject PlayerSkinObj;
    /// <summary>
    /// 摩托左右移动速度．
    /// </summary>
   
    public float HoriziontalSpeed;
    /// <summary>
    /// 游戏是否结束．
    /// </summary>
    private bool mHasShowGamesult;
    //是否碰到边界．
    private bool IsHitHall;
    /// <summary>
    /// Sideways velocity computed in RotateControl and added to the next frame's move.
    /// </summary>
    protected Vector3 HoriziontalDirect = Vector3.zero;
   private PlayerInfo OtherPlayer;
   private float DistanceBetweenOther;
   public UILabel PlayerName;


    public override void Start()
    {
      
        base.Start();      
        // Catch-up mode: reads the other rider's UserData and seeds its TotalDistance with its
        // head start, the length of the offset projected on this bike's forward axis.
        if (m_GameManager.GameStyle == GameStyles.超越对手赛)
        {
            foreach (GameObject obj in  m_GameManager.PlayerList)//首先得到干扰者的信息
            {
                if (!obj.Equals(this.gameObject))
                {
                    // Every other player is expected to carry an AIController here.
                    OtherPlayer = obj.GetComponent<AIController>().UserData;
                    Vector3 vp = obj.transform.position - transform.position;//列出干扰者的坐标
                    Vector3 shadow = Vector3.Project(vp, transform.forward);//计算投影
                    OtherPlayer.TotalDistance = shadow.magnitude;                
                }
            }
    
        }
    }

    private void Update()
    {
        if (m_GameManager.IsGamePause)
        {
            return;
        }
        // The camera pulls back toward 30 while more than 1 s of boost remains, then eases back to
        // 20.
        if (m_GameManager.IsCamaraBehind)
        {           
            if (AccelerateTime - 1 > 0)
            {
                m_GameManager.SmoothFollowControl.distance = Mathf.Lerp(m_GameManager.SmoothFollowControl.distance, 30, Time.deltaTime * 7);
            }
            else if (m_GameManager.SmoothFollowControl.distance > 20)
            {
                m_GameManager.SmoothFollowControl.distance = Mathf.Lerp(m_GameManager.SmoothFollowControl.distance, 20, Time.deltaTime * 2.5f);
            }
        }
        //游戏没有结束，移动．
       
        if (!GameIsEnd && m_GameManager.IsGameStarted)
        {
            ApplyGravity();            
            //当前摩托速度．
            CurrentSpeed = m_Controller.velocity.magnitude;
           
            // Race time; GameScore is later 1000000 divided by its whole seconds.
            UserData.UseTime += Time.deltaTime;

            //获取当前摩托手的速度等级．
            for (int i = 0; i < 5; i++)
            {
                // Finds the first stage above the current speed and takes the one below it as the
                // stage floor; at or above m_Steps[4] nothing changes. Example with MaxSpeed 100
                // and speed 45: i is 2, CurrentStep becomes 40, and TempBikeSpeed snaps to 40 only
                // if the stage changed.
                if (CurrentSpeed < m_Steps[i])
                {
                    if (i == 0)
                    {
                        if (CurrentStep != m_Steps[0])
                        {
                            CurrentStep = m_Steps[0];
                            TempBikeSpeed = m_Steps[0];
                        }
                    }
                    else
                    {
                        if (CurrentStep != m_Steps[i - 1])
                        {
                            CurrentStep = m_Steps[i - 1];
                            TempBikeSpeed = m_Steps[i - 1];
                        }
                    }

                    if (CurrentStep == m_Steps[2])
                    {
                        CurrentSpeedStep = m_SpeedSteps[2];
                    }
                    else if (CurrentStep == m_Steps[3])
                    {
                        CurrentSpeedStep = m_SpeedSteps[3];
                    }
                    else
                    {
                        CurrentSpeedStep = m_SpeedSteps[0];
                    }
                    break;
                }
            }
           
            #region
           
            //如果采用重力感应．
            if (m_GameManager.IsGravityType)
            {
                // In tilt mode steering comes from the device's sideways tilt; otherwise
                // Horizontal keeps whatever value was last assigned to it.
                Horizontal = Input.acceleration.x;                
            }
            #endregion
            //当前摩托手的速度小于最大速度，则逐渐递增加速度．
            if (TempBikeSpeed < MaxSpeed)
            {
                // Ramps up by the stage's rate per second while under MaxSpeed.
                TempBikeSpeed += Time.deltaTime * CurrentSpeedStep;
            }
            //碰撞之后，速度为10．
            if (HitTime > 0f)
            {
                // A hit overrides everything: speed is pinned at 10 and any boost is cancelled
                // until HitTime runs out.
                HitTime -= Time.deltaTime;
                TempBikeSpeed = 10;
                AccelerateTime = 0;
            }
            //如果进入加速状态，则速度增加，当前更加最大速度计算，以及加速度的时间．
            if (AccelerateTime > 0f)
            {
                //根据加速的时间计算当前应该进行的速度．
                TempBikeSpeed = CurrentMaxSpeed;
                // During a boost the target speed is the decaying peak; this runs after the ramp,
                // so it replaces it.
                AccelerateTime -= Time.deltaTime;
                CurrentMaxSpeed -= Time.deltaTime * (DecelerateRate);

                if (Effect_SpeedObj != null)
                {
                    if (!Effect_SpeedObj.activeInHierarchy)
                    {
                        Effect_SpeedObj.SetActive(true);
                    }
                }
            }
            else
            {
                if (Effect_SpeedObj != null)
                {
                    if (Effect_SpeedObj.activeInHierarchy)
                    {
                        Effect_SpeedObj.SetActive(false);
                    }
                }
            }
            //　移动方向．
            m_MoveDirection = transform.TransformDirection(Vector3.forward) * TempBikeSpeed + new Vector3(0, VerticalSpeed, 0) * 100 + HoriziontalDirect;

            // The sideways slide comes from the previous frame's RotateControl, since
            // RotateControl runs after the move; the returned flags feed IsGrounded on the next
            // frame.
            m_CollisionFlags = m_Controller.Move(m_MoveDirection * Time.deltaTime);
            //摩托手左右移动 摩托手侧着方向移动．
            RotateControl(Horizontal);
            //处理排名．

            if (Time.frameCount % 10 == 0)
            {

                // Every tenth frame the shared list is sorted, and the rank is this rider's
                // 1-based position in it.
                m_GameManager.AllRankList.Sort();
                for (int i = 0; i < m_GameManager.AllRankList.Count; i++)
                {
                    if (UserData.Equals(m_GameManager.AllRankList[i]))
                    {
                        CurrentRankIndex = i + 1;
                    }

                }
            }

        }
        else if (GameIsEnd)//此时则游戏结束了
        {    
               
			// For 1.5 s after finishing, SimpleMove (which adds gravity and takes speed per
			// second) carries the bike at 35 units/s across the line while its roll levels out.
			if (EndTime>0f) {
                EndTime -= Time.deltaTime;
                m_Controller.SimpleMove(EndDirection * 35);
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0)), Time.deltaTime * 4);
            }


			// The flag keeps the results from being shown more than once.
			if(!mHasShowGamesult){
				if (m_GameManager.isSingleMode) {
					m_GameManager.ShowSingleGameResult ();
				} else {
					StartCoroutine(m_GameManager.ShowNetGameResult());
				}
				mHasShowGamesult=true;
			
			}
           
           
            if (Effect_SpeedObj != null)
            {
                if (Effect_SpeedObj.activeInHierarchy)
                {
                    Effect_SpeedObj.SetActive(false);
                }
            }
           
        }
    }

    //碰撞到物体之后的情况．
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Wall contact is remembered for the rest of the race, since nothing here clears it; it
        // denies the 无损赛 finish reward.
        if (hit.gameObject.layer == LayerMask.NameToLayer("RoadHall"))//碰撞到道路边界
        {
            IsHitHall = true;

            if (MotoGameManager.Instance.IsVibrate)
            {                
                Handheld.Vibrate();
            }
        }
        else if (hit.gameObject.layer==LayerMask.NameToLayer("Player"))
        {
            Debug.Log("撞到AI了！！！！！！！");
            if (MotoGameManager.Instance.IsVibrate)
            {
                Handheld.Vibrate();
            }
        }
    }

    //控制旋转．
    void RotateControl(float Horizontal)
    {
        //由于加载场景时，需要对其设置高度属性，因此下列方法只需要考虑前后位置值．
        Vector3 WayPointOne = new Vector3(m_GameManager.RoadManager.WayPoints[WayPointIndex].position.x, transform.position.y, m_GameManager.RoadManager.WayPoints[WayPointIndex].position.z) - transform.position;

        // All vectors are flattened to the bike's height. WayPointOne runs from the bike to the
        // target waypoint. WayPointTwo is the segment from the previous waypoint to the target,
        // wrapping to the last waypoint when the index is 0. WayPointOld runs from that previous
        // waypoint to the bike.
        Vector3 WayPointTwo = Vector3.zero;
        Vector3 WayPointOld = Vector3.zero;
        //当前两个路点连线向量．
        if (WayPointIndex == 0)
        {
            WayPointOld = transform.position - new Vector3(m_GameManager.RoadManager.WayPoints[m_GameManager.RoadManager.WayPoints.Length-1].position.x, transform.position.y, m_GameManager.RoadManager.WayPoints[m_GameManager.RoadManager.WayPoints.Length-1].position.z);
   
            WayPointTwo = new Vector3(m_GameManager.RoadManager.WayPoints[WayPointIndex].position.x, transform.position.y, m_GameManager.RoadManager.WayPoints[WayPointIndex].position.z) - new Vector3(m_GameManager.RoadManager.WayPoints[m_GameManager.RoadManager.WayPoints.Length - 1].position.x, transform.position.y, m_GameManager.RoadManager.WayPoints[m_GameManager.RoadManager.WayPoints.Length - 1].position.z);
           
        }
        else
        {
            WayPointOld = transform.position - new Vector3(m_GameManager.RoadManager.WayPoints[WayPointIndex-1].position.x, transform.position.y, m_GameManager.RoadManager.WayPoints[WayPointIndex-1].position.z);
            WayPointTwo = new Vector3(m_GameManager.RoadManager.WayPoints[WayPointIndex].position.x, transform.position.y, m_GameManager.RoadManager.WayPoints[WayPointIndex].position.z) - new Vector3(m_GameManager.RoadManager.WayPoints[WayPointIndex-1].position.x, transform.position.y, m_GameManager.RoadManager.WayPoints[WayPointIndex-1].position.z);
        }
        //当前驾驶方向．
        Vector3 CurrentDir = transform.TransformDirection(Vector3.forward);

        //d为转弯的基础角速度，g为车身倾斜的角度．
        float d,g;
        // Roll angle per unit of Horizontal: 100 degrees in tilt mode, 35 in touch mode.
        if (m_GameManager.IsGravityType)
        {
            g = 100f;//g就是转弯是角度
        }
        else
        {
            g = 35f;
        }
        //作用就是使行进中的摩托车向内侧倾斜以保证转弯时的稳定性
        transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, -Horizontal * g);
        
        //前后两个方向向量的角度．
        float WayPointDirectionValue = Vector3.Angle(WayPointTwo, CurrentDir);
        //其中一个方向向量选择和垂直方向夹角为90度的向量．
        Vector3 NewVector = Quaternion.AngleAxis(90, Vector3.up) * WayPointTwo;
        //当前方向和垂直于方向向量的方向的夹角
        float CompareDirInside = Vector3.Dot(NewVector, CurrentDir);
        //累计里程数：上一个路点到当前位置的向量投影到路段方向上．
        Vector3 alongSegment = Vector3.Project(WayPointOld, WayPointTwo.normalized);

        // NewVector is the segment turned 90° about up, so it points to the segment's right.
        // CompareDirInside is positive when the heading points right of the segment and negative
        // when left. TmpDistance is how far the bike has come along the segment from the previous
        // waypoint; the projection's magnitude drops the sign.
        TmpDistance = alongSegment.magnitude;
       
       
        // Total distance is the banked segments plus progress on this one.
        UserData.TotalDistance = PointDistance + TmpDistance;
        if (m_GameManager.GameStyle == GameStyles.无损赛)
        {
            // Lossless mode finishes on distance, and only a race with no wall contact gets the
            // finish, 3 stars and a score; e.g. 80.6 s gives 1000000/80 = 12500.
            if (UserData.TotalDistance >= m_GameManager.GameDistance)
            {
                GameIsEnd = true;
                m_GameManager.IsGameStarted = false;
                if (!IsHitHall)
                {
                    UserData.IsFinish = true;
                    UserData.StarNum = 3;
                    UserData.GameScore = 1000000 / (int)UserData.UseTime;
                }
            }
        }
        else if (m_GameManager.GameStyle == GameStyles.超越对手赛)
        {
            DistanceBetweenOther = UserData.TotalDistance - OtherPlayer.TotalDistance;
           
            // Catch-up mode is won once this bike's lead over OtherPlayer reaches GameDistance.
            if (DistanceBetweenOther >= m_GameManager.GameDistance)
            {
                GameIsEnd = true;
                m_GameManager.IsGameStarted = false;
                UserData.IsFinish = true;
                UserData.StarNum = 3;
                UserData.GameScore = 1000000 / (int)UserData.UseTime;
            }

            
        }
        // Once the heading is 60° or more off the segment, the bike is pulled back to the 60°
        // edge; e.g. at 75° right of the segment it is turned 15° left, lerped at rate 10 per
        // second. Steering further outward is cancelled and a 2 s wrong-way hint is shown.
        if (WayPointDirectionValue >= 60f)
        {
            if (CompareDirInside < 0f)
            {
                transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (new Vector3 (0f, WayPointDirectionValue - 60f, 0f)) * transform.rotation, Time.deltaTime * 10);
            }
            else if (CompareDirInside > 0f)
            {
                transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (new Vector3 (0, 60f - WayPointDirectionValue, 0)) * transform.rotation, Time.deltaTime * 10);
            }
            if (Horizontal < 0f && CompareDirInside < 0f)
            {
                Horizontal = 0f;
                PlayingUIManager.Instance.TishiLongDirectTime = 2f;
            }
            else if (Horizontal > 0f && CompareDirInside > 0f)
            {
                Horizontal = 0f;
                PlayingUIManager.Instance.TishiLongDirectTime = 2f;
            }
        }
        //旋转角速度
        float RotateSpeed;
        // Base turn rate d is 300 in tilt mode and 150 in touch mode.
        if (m_GameManager.IsGravityType)
        {
            d = 300f;
            RotateSpeed = MaxTurnSpeed;
        }
        else
        {
            d = 150f;
            RotateSpeed = Mathf.Lerp(250, 380, MaxSpeed / 250);
        }
        
        // Steering back toward the segment turns faster: the rate moves from d toward MaxTurnSpeed
        // as the angle grows, reaching it at 50° because Lerp clamps. For example, touch mode at
        // 25° with MaxTurnSpeed 250 gives 200. Otherwise the base rate applies, so the RotateSpeed
        // values picked just above are always replaced.
        if (CompareDirInside < 0 && Horizontal > 0 || CompareDirInside > 0 && Horizontal < 0)
        {
            
            RotateSpeed = Mathf.Lerp(d, MaxTurnSpeed, WayPointDirectionValue / 50);

        }
        else
        {
            RotateSpeed = d;
        }
        // Yaw in degrees per second, scaled by the steering input.
        transform.Rotate(Vector3.up * Horizontal * Time.deltaTime * RotateSpeed);



        Vector3 WayPointProject = Vector3.Project(WayPointOne, WayPointTwo);//斜边投影到前边的向量值越小说明越接近前边的向量方向
        // WayPointProjectTwo is the perpendicular offset from the bike to the segment's line; its
        // dot with NewVector tells which side the line lies on, negative meaning the line is to
        // the bike's left.
        Vector3 WayPointProjectTwo = WayPointOne - WayPointProject;
        float CompareDirOutSide = Vector3.Dot(WayPointProjectTwo, NewVector);
        Vector3 HoriziontalPos = Vector3.zero;
        // A sideways push happens only when steering toward the line, sized by the distance from
        // it: offset 20, HoriziontalSpeed 5 and full input give 10 units/s. Steering away gives
        // none.
        if (CompareDirOutSide < 0)
        {
            if (Horizontal < 0)
            {
                HoriziontalPos = -transform.TransformDirection(Vector3.right) * Mathf.Lerp(0f, WayPointProjectTwo.magnitude / 10 * HoriziontalSpeed, Mathf.Abs(Horizontal));
            }
            else if (Horizontal >= 0)
            {
                HoriziontalPos = Vector3.zero;
            }
        }
        else
        {
            if (Horizontal > 0)
            {
                HoriziontalPos = transform.TransformDirection(Vector3.right) * Mathf.Lerp(0f, WayPointProjectTwo.magnitude / 10 * HoriziontalSpeed, Mathf.Abs(Horizontal));
            }
            else if (Horizontal <= 0)
            {
                HoriziontalPos = Vector3.zero;
            }
        }

        // Scaled by speed over HoriziontalSpeed, with Lerp clamping, so a stopped bike doesn't
        // slide and the full push applies at HoriziontalSpeed and above.
        HoriziontalDirect = Vector3.Lerp(Vector3.zero, HoriziontalPos, CurrentSpeed / HoriziontalSpeed);

        // Dot product of the bike-to-waypoint vector and the segment: positive while the waypoint
        // is still ahead along the segment and negative once passed. It scales with segment
        // length, so the threshold of 300 on a 100-unit segment means 3 units short.
        float Distance = Vector3.Dot(WayPointOne, WayPointTwo);


        if (Distance < 300f)//保护当前路点和玩家的距离小于该距离时．
        {
            // Banks this segment's progress before moving on to the next waypoint.
            PointDistance += TmpDistance;
            //轮到选手到下一个路点，记住通过前一个路点时，两个路点之间的距离．
            WayPointIndex++;

            if (WayPointIndex >= m_GameManager.RoadManager.WayPoints.Length)
            {

                // Passing the last waypoint completes a lap and wraps the index.
                UserData.Circle++;

                WayPointIndex = 0;
                if (m_GameManager.GameStyle == GameStyles.前三名赛)
                {
                    // The last-lap hint and sound play when one lap remains.
                    if (UserData.Circle == m_GameManager.TotalCircle - 1)
                    {
                        PlayingUIManager.Instance.TishiLastCirleTime = 2;
                        m_GameManager.mGameAudioControler.PlayLastLabSound();
                    }
                }

                //如果选手通过所有路点，则从头重新通过路点，此时圈数为当前记录+1圈
                if (UserData.Circle == m_GameManager.TotalCircle)//已跑完全部圈数
                {

                    //只有冲刺赛时才有如下ＲＡＮＫ的操作
                    if (m_GameManager.GameStyle == GameStyles.前三名赛)
                    {
                        // RankNum counts riders who have finished so far, giving the finishing
                        // order; places 1 to 3 score, and later places get nothing.
                        m_GameManager.RankNum++;//判断有多少人已经冲刺到终点
                        
                        FinalRankIndex = m_GameManager.RankNum;
                        //一个冲刺动作判断完了

                        if (FinalRankIndex < 4)
                        {
                            UserData.GameScore = 1000000 / (int)UserData.UseTime;
                            UserData.IsFinish = true;
                            UserData.StarNum = 3;

                        }
                        else
                        {
                            UserData.IsFinish = false;
                            UserData.StarNum = 0;
                            UserData.GameScore = 0;
                        }
                    }
                    else if (m_GameManager.GameStyle == GameStyles.超越对手赛)
                    {
                        
                        // In catch-up mode, finishing all laps without the required lead counts as
                        // a loss.
                        UserData.IsFinish = false;
                        UserData.StarNum = 0;
                        UserData.GameScore = 0;
                    }
                    GameIsEnd = true;
                    m_GameManager.IsGameStarted = false;
                    // Estimates a time for the riders after this one in the sorted list: their
                    // distance gap divided by their MaxSpeed, added to this rider's time. For
                    // example, a gap of 50 at MaxSpeed 100 adds 0.5 s.
                    m_GameManager.AllRankList.Sort();
              
                    //下面为排在用户之后的选手估算所用的时间
                    bool begin = false;
                    for (int i = 0; i < m_GameManager.AllRankList.Count; i++)
                    {
                        if ( !begin)
                        {
                            if (UserData.Equals(m_GameManager.AllRankList[i]))
                            {
                                begin = true;
                            }                           
                        }
                        else if(begin)
                        {   //计算差值
                            float distanceGap = UserData.TotalDistance - m_GameManager.AllRankList[i].TotalDistance;
                            float timeGap = distanceGap / m_GameManager.AllRankList[i].MaxSpeed;

                            m_GameManager.AllRankList[i].UseTime = UserData.UseTime + timeGap;
                        }
                    }
                 
                    // The exit direction runs from the last waypoint to the first, flattened;
                    // Update uses it for the 1.5 s glide.
                    Vector3 EndDir = new Vector3(WayPoitList[0].x, transform.position.y, WayPoitList[0].z) - new Vector3(WayPoitList[WayPoitList.Count - 1].x, transform.position.y, WayPoitList[WayPoitList.Count - 1].z);
                    EndDirection = EndDir.normalized;

                    EndTime = 1.5f;
                }

            }
        }
        //记录目前所在的路点．
        UserData.WayIndex = (WayPointIndex);
        // Stored every frame alongside the waypoint index.
        UserData.DotDistance = Distance;
    }
}
