/*
 * Drives a computer rider along its own sideways-shifted copy of the track waypoints, picking an
 * acceleration step from its current speed. It records lap progress and takes a rank when its last
 * lap completes. CreateRandomWayPoints must fill WayPoitList before Update calls
 * GetMoveDirectionByWayPoints, which indexes that list by WayPointIndex. In multiplayer, Start
 * schedules InvokeCreateProp, which keeps rescheduling itself with a delay range chosen by
 * Room.RoundPoindCondition. Speeds, timers and UserData are shared with BikeBase and
 * MotoGameManager.
 */
using UnityEngine;

public class AIController : BikeBase
{
	public UILabel PlayerName;
	
	// Use this for initialization
	public void Start ()
	{
		base.Start();

		// Any condition value other than 2000, 5000 or 20000 schedules nothing, so this rider
		// never uses props.
		if (!MotoGameManager.Instance.isSingleMode)
		{
			if (Room.RoundPoindCondition == 2000)
			{
				Invoke("InvokeCreateProp", Random.Range(10f,15f));
			}
			else if (Room.RoundPoindCondition == 5000)
			{
				Invoke("InvokeCreateProp", Random.Range(6f,10f));
			}
			else if (Room.RoundPoindCondition == 20000)
			{
				Invoke("InvokeCreateProp", Random.Range(3f,5f));
			}
		}
	}

	/// <summary>
	/// 使用道具
	/// </summary>
	void InvokeCreateProp()
	{
		if (!GameIsEnd && m_GameManager.IsGameStarted)
		{
			// The integer overload excludes the upper bound, so Index is 1 to 4.
			int Index = Random.Range(1, 5);

			//道具的使用
			UseProp(Index);
		}
		
		// Rescheduling happens even before the start or after the finish, so the loop never stops
		// by itself.
		if (Room.RoundPoindCondition == 2000)
		{
			Invoke("InvokeCreateProp", Random.Range(10f,15f));
		}
		else if (Room.RoundPoindCondition == 5000)
		{
			Invoke("InvokeCreateProp", Random.Range(6f,10f));
		}
		else if (Room.RoundPoindCondition == 20000)
		{
			Invoke("InvokeCreateProp", Random.Range(3f,5f));
		}
	}
	
	/// <summary>
	/// 根据总圈道数创建随机路线
	/// </summary>
	/// <param name="createIndex"></param>
	/// <param name="isLeft"></param>
	public void CreateRandomWayPoints(int createIndex, bool isLeft)
	{
		WayPoitList.Clear();

		m_GameManager = MotoGameManager.Instance;

		// Each createIndex shifts the lane by 2.5 units, negative toward the left. For example,
		// createIndex 2 with isLeft gives -5.
		float tempXPos = isLeft?(-createIndex * 2.5f):(createIndex * 2.5f);

		for(int i = 0; i < m_GameManager.RoadManager.WayPoints.Length; i++) 
		{
			Vector3 tempVector = Vector3.zero;
			// The last waypoint uses the direction back to the first one, which closes the loop.
			if (i == m_GameManager.RoadManager.WayPoints.Length-1)
			{
				tempVector = m_GameManager.RoadManager.WayPoints[0].position - m_GameManager.RoadManager.WayPoints[m_GameManager.RoadManager.WayPoints.Length-1].position;
			}
			else
			{
				tempVector = m_GameManager.RoadManager.WayPoints[i+1].position - m_GameManager.RoadManager.WayPoints[i].position;
			}
			
			// A 90-degree turn about up gives the segment's right-hand normal, so a positive
			// offset lies right of travel.
			tempVector = Quaternion.AngleAxis (90, Vector3.up) * tempVector.normalized;

			tempVector = m_GameManager.RoadManager.WayPoints[i].position + tempVector * (tempXPos);

			WayPoitList.Add(tempVector);
		}
	}

	// Update is called once per frame
	private void Update()
	{
		// While paused, neither movement nor UseTime advances.
		if (m_GameManager.IsGamePause)
		{
			return;
		}
		
		if (!GameIsEnd && m_GameManager.IsGameStarted)
		{
			ApplyGravity();
			
			CurrentSpeed = m_Controller.velocity.magnitude;

			GetMoveDirectionByWayPoints();
			
			UserData.UseTime += Time.deltaTime;
			
			// Finds the first of five steps above the current speed and takes the step before it.
			// TempBikeSpeed resets only when the step changes. If the speed exceeds all five
			// steps, nothing changes.
			for (int i = 0; i < 5; i++)
			{
				if (CurrentSpeed < m_Steps[i])
				{
					if (i == 0 )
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


					// The stage floors m_Steps[2] and [3] select m_SpeedSteps[2] and [3]; every other
					// floor uses [0].
					if( CurrentStep == m_Steps[2] )
					{
						CurrentSpeedStep = m_SpeedSteps[2];
					}
					else if( CurrentStep == m_Steps[3] )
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
			
			// Acceleration is CurrentSpeedStep per second and may overshoot MaxSpeed by one frame.
			if (TempBikeSpeed < MaxSpeed)
			{
				TempBikeSpeed +=  Time.deltaTime * CurrentSpeedStep;
			}
			
			// A hit pins the speed to 10 and cancels any boost for HitTime seconds.
			if (HitTime > 0)
			{
				HitTime -= Time.deltaTime;
				TempBikeSpeed = 10f;
				AccelerateTime = 0;
			}
			
			// A boost holds the speed at CurrentMaxSpeed while that cap decays at DecelerateRate
			// per second.
			if (AccelerateTime > 0)
			{
				TempBikeSpeed = CurrentMaxSpeed ;
				AccelerateTime -= Time.deltaTime;
				
				CurrentMaxSpeed -= Time.deltaTime * DecelerateRate;
				
				if (Effect_SpeedObj != null)
				{
					if (!Effect_SpeedObj.active)
					{
						Effect_SpeedObj.active = true;
					}
				}
			}
			else
			{
				if (Effect_SpeedObj != null)
				{
					if (Effect_SpeedObj.active)
					{
						Effect_SpeedObj.active = false;
					}
				}
			}
			
			m_MoveDirection = m_MoveDirection * TempBikeSpeed + new Vector3(0, VerticalSpeed, 0) * 100f;
			
			m_CollisionFlags = m_Controller.Move(m_MoveDirection * Time.deltaTime);
		}
		else if (GameIsEnd)
		{
			// After finishing, the rider coasts along EndDirection at 35 for EndTime seconds.
			if (EndTime > 0)
			{
				EndTime -= Time.deltaTime;
				
				m_Controller.SimpleMove(EndDirection * 35f);

				transform.rotation = Quaternion.LookRotation(EndDirection);
			}

			if (Effect_SpeedObj != null)
			{
				if (Effect_SpeedObj.active)
				{
					Effect_SpeedObj.active = false;
				}
			}
		}
	}

	void GetMoveDirectionByWayPoints()
	{
		// The target is flattened to the rider's own height so the heading stays horizontal.
		Vector3 destRoad = new Vector3(WayPoitList[WayPointIndex].x, transform.position.y, WayPoitList[WayPointIndex].z) - transform.position;
		
		
		//		移动方向
		m_MoveDirection = destRoad.normalized;

		transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(m_MoveDirection),Time.deltaTime * 1.5f);

		Vector3 localDirection = transform.InverseTransformPoint(WayPoitList[WayPointIndex].x,transform.position.y,WayPoitList[WayPointIndex].z);
		
		// Local x over distance is the sine of the bearing to the target, giving up to 60 degrees
		// of roll. A target 45 degrees to the right gives about -42.4.
		float targetRoll = -(localDirection.x / localDirection.magnitude) * 60f;
		
		transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x,transform.rotation.eulerAngles.y,
		                                    Mathf.LerpAngle(transform.rotation.eulerAngles.z, targetRoll , Time.deltaTime * 15));

		//		与点的开始箭头的位置的距离
		Vector3 segmentDir = Vector3.zero;
		Vector3 fromPrevWaypoint = Vector3.zero;

		// Progress is measured from the previous unshifted road waypoint, projected onto the
		// current offset segment. At index 0, the previous waypoint is the last one.
		if (WayPointIndex == 0)
		{
			fromPrevWaypoint = transform.position - new Vector3(m_GameManager.RoadManager.WayPoints[m_GameManager.RoadManager.WayPoints.Length - 1].position.x,transform.position.y, 
			                                               m_GameManager.RoadManager.WayPoints[m_GameManager.RoadManager.WayPoints.Length - 1].position.z);
			
			segmentDir = new Vector3(WayPoitList[0].x,transform.position.y ,WayPoitList[0].z) - 
				new Vector3(WayPoitList[WayPoitList.Count - 1].x,transform.position.y,WayPoitList[WayPoitList.Count - 1].z);
		}
		else
		{
			fromPrevWaypoint = transform.position - new Vector3(m_GameManager.RoadManager.WayPoints[WayPointIndex - 1].position.x,transform.position.y, m_GameManager.RoadManager.WayPoints[WayPointIndex - 1].position.z);
			
			segmentDir = new Vector3(WayPoitList[WayPointIndex].x,transform.position.y,WayPoitList[WayPointIndex].z) - 
				new Vector3(WayPoitList[WayPointIndex - 1].x, transform.position.y, WayPoitList[WayPointIndex - 1].z);
		}
		
		//		玩家距圈终点的距离长度
		Vector3 alongSegment = Vector3.Project(fromPrevWaypoint,segmentDir.normalized);
		
		TmpDistance = alongSegment.magnitude;
		
		// Adds the lengths of completed segments to the progress made along the current one.
		UserData.TotalDistance = PointDistance + TmpDistance;
		
		//		判断距离
		float Dot = Vector3.Dot(destRoad,segmentDir);
		
		// The segment vector is not normalized, so the threshold scales with its length. On a
		// 30-unit segment, the rider advances within 10 units of the target.
		if (Dot < 300f)
		{
			PointDistance += TmpDistance;
			WayPointIndex ++;
			
			if (WayPointIndex >= m_GameManager.RoadManager.WayPoints.Length)
			{
				UserData.Circle ++;
				WayPointIndex = 0;
				
				//**********电脑结束（名次）
				if (UserData.Circle == m_GameManager.TotalCircle)
				{
					// RankNum is shared, so finishing order sets the rank. EndTime is 3.1 s for
					// rank 1 and 2.6 s for rank 2; rank 8 gets a negative time, so it does not
					// coast.
					m_GameManager.RankNum ++;
					CurrentRankIndex = m_GameManager.RankNum;
					GameIsEnd = true;
					UserData.IsFinish = true;
					EndTime = 3.6f - CurrentRankIndex / 2f;

					// The rider coasts along the closing segment, from the last waypoint to the
					// first.
					Vector3 dir = new Vector3(WayPoitList[0].x, transform.position.y, WayPoitList[0].z) - 
						new Vector3(WayPoitList[WayPoitList.Count - 1].x,transform.position.y,WayPoitList[WayPoitList.Count - 1].z);
					EndDirection = dir.normalized;
				}
			}
		}
			
		UserData.WayIndex = WayPointIndex;
		UserData.DotDistance = Dot;	
	}
}
