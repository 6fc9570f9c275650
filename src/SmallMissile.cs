/*
 * Flies a missile around a closed loop of waypoints, turning to face each segment and moving on to
 * the next point once it passes the current one. It explodes and destroys itself when DestroyTime
 * runs out or when it touches an AI rider or the player, setting that target's HitTime to 0.1. The
 * explosion prefab and the sound switch come from MotoGameManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmallMissile : MonoBehaviour
{
	#region 外部变量
	/// <summary>
	/// 当前导弹的目标点索引
	/// </summary>
	[HideInInspector]
	public int WayPointIndex = 0;
	#endregion
	
	#region 内部变量
	private Transform m_TargetTrans;
	public float DestroyTime = 3f;
	#endregion
	
	#region 其它
	[HideInInspector]
	public float Speed =350;
	#endregion
	
	
	[HideInInspector]
	public List<Vector3> WayPoitList=new List<Vector3>();
	void Start ()
	{
		if(audio!=null && MotoGameManager.Instance.mGameAudioControler.IsAllSoundsOn)
		{
			AudioClip ac = Resources.Load("Audios/Missile") as AudioClip;
			audio.clip = ac;
			audio.Play();
		}
	}
	private Vector3 directRoad=Vector3.zero;
	void Update () 
	{
		if(DestroyTime>0)
		{
			DestroyTime-=Time.deltaTime;
		}
		if(DestroyTime<=0)
		{
			GameObject m_Smoke = Instantiate(MotoGameManager.Instance.Pre_Boom) as GameObject;
			m_Smoke.transform.position = transform.position;
			Destroy(m_Smoke, 1.5f);
			Destroy(gameObject);
		}
		
		// WayPoitList must hold at least one point; the segment runs from the previous point to
		// the current one, and index 0 takes the last point as its previous, so the route loops.
		if(WayPointIndex==0)
		{
			directRoad=WayPoitList[0]-WayPoitList[WayPoitList.Count-1];
		}else
		{
			directRoad=WayPoitList[WayPointIndex]-WayPoitList[WayPointIndex-1];
		}
		// The target keeps the missile's own height, so only horizontal distance counts.
		Vector3 point=new Vector3(WayPoitList[WayPointIndex].x,transform.position.y,WayPoitList[WayPointIndex].z);
		Vector3 end=point-transform.position;
		Vector3 directRoadN=directRoad.normalized;
		transform.rotation=Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(directRoadN),Time.deltaTime*10);
		
		// The dot is positive while the point lies ahead along the segment; it is not normalized,
		// so on a segment 10 long a value below 3 means under 0.3 units remain, or the point is
		// already passed.
		float dotValue = Vector3.Dot(end, directRoad);
		
		if(dotValue<3)
		{
			WayPointIndex++;
			if(WayPointIndex >= WayPoitList.Count)
			{
				WayPointIndex = 0;
			}
		}
		transform.Translate(directRoadN * Time.deltaTime * Speed, Space.World); 
		
	}
	void OnTriggerEnter(Collider other) 
	{
		AIController mAIController= other.gameObject.GetComponent<AIController>();
		BikeController mBikeController = other.gameObject.GetComponent<BikeController>();
		bool IsHit = false;
		// An AI hit takes priority; the player branch runs only when no AIController is present.
		if(mAIController != null)
		{
			Debug.Log("小火箭撞到AI了！！！！！！");
			mAIController.HitTime=0.1f;
			IsHit = true;
		}
		else if(mBikeController != null)
		{
			Debug.Log("小火箭撞到玩家了！！！！！！");
			mBikeController.HitTime=0.1f;
			IsHit = true;
			if(MotoGameManager.Instance.IsVibrate)
			{
				Handheld.Vibrate();
			}
			
		}
		
		if(IsHit)
		{
			GameObject m_Smoke = Instantiate(MotoGameManager.Instance.Pre_Boom) as GameObject;
			m_Smoke.transform.position = transform.position;
			if(m_Smoke.audio!=null && MotoGameManager.Instance.mGameAudioControler.IsAllSoundsOn)
			{
				AudioClip ac = Resources.Load("Audios/MissileExplosion") as AudioClip;
				m_Smoke.audio.clip = ac;
				m_Smoke.audio.Play();
			}
			Destroy(m_Smoke, 1.5f);
			Destroy(gameObject);
		}
	}
}
