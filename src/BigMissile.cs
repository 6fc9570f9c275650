/*
 * Follows the track segments at Speed, and after 0.2 s locks on to the first rider ahead within
 * range, then flies straight at it. It explodes when DestroyTime runs out or when its trigger
 * touches an AI or player bike, whose HitTime it sets. WayPoitList must be non-empty and
 * WayPointIndex in range before the first Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigMissile : MonoBehaviour
{
	[HideInInspector]
	public int WayPointIndex;

	private Transform m_TargetTrans;
	
	[HideInInspector]
	public float DestroyTime = 3f;

	[HideInInspector]
	public float Speed = 350;

	[HideInInspector]
	public List<Vector3> WayPoitList = new List<Vector3>();
	
	[HideInInspector]
	public List<Transform> AllPlayerTrans = new List<Transform>();
	
	Vector3 directRoad = Vector3.zero;

	float m_GOTime = 0.2f;

	void Start ()
	{
		if (audio != null && MotoGameManager.Instance.mGameAudioControler.IsAllSoundsOn)
		{	
			AudioClip audioClip = Resources.Load("Audios/Missile") as AudioClip;
			audio.clip = audioClip;
			audio.Play();
		}
	}
	
	void Update ()
	{
		if (DestroyTime > 0)
		{
			DestroyTime -= Time.deltaTime;
		}

		// On timeout, spawns Pre_Boom for 1.5 s; unlike a hit, this plays no explosion sound.
		if (DestroyTime <= 0)
		{
			GameObject obj = Instantiate(MotoGameManager.Instance.Pre_Boom) as GameObject;
			obj.transform.position = transform.position;

			Destroy(obj,1.5f);

			Destroy(gameObject);
		}


		if (m_TargetTrans == null)
		{
			if (WayPointIndex == 0)
			{
				// The heading follows the segment direction, not the target point, so the missile
				// flies parallel to the track.
				directRoad = WayPoitList[0] - WayPoitList[WayPoitList.Count-1];
			}
			else
			{
				directRoad = WayPoitList[WayPointIndex] - WayPoitList[WayPointIndex-1];
			}

			Vector3 destRoad = new Vector3(WayPoitList[WayPointIndex].x, transform.position.y, WayPoitList[WayPointIndex].z) - transform.position;

			Vector3 tempDir = directRoad.normalized;

			transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(tempDir),Time.deltaTime * 10f);

			float Dot = Vector3.Dot(destRoad,directRoad);

			// This is a dot product with the unnormalized segment vector, so it drops below 3 only
			// once the waypoint is nearly reached or passed.
			if (Dot < 3.0f)
			{
				WayPointIndex ++;
				if (WayPointIndex >= WayPoitList.Count)
				{
					WayPointIndex = 0;
				}
			}

			transform.Translate(tempDir * Time.deltaTime * Speed,Space.World);

			// No lock-on happens during the first 0.2 s.
			if (m_GOTime> 0)
			{
				m_GOTime -= Time.deltaTime;
			}
			else
			{
				for (int i = 0; i < AllPlayerTrans.Count; i++)
				{
					Vector3 destRoad2 = AllPlayerTrans[i].position - transform.position;
					
					// A positive dot with forward means the rider is ahead.
					if (Vector3.Dot(transform.forward, destRoad2) > 0)
					{
						// A squared distance of 14000 or less is about 118.3 units. The first
						// match in list order wins, not the nearest rider.
						if (destRoad2.sqrMagnitude <= 14000)
						{
							m_TargetTrans = AllPlayerTrans[i];
							break;
						}
					}
				}
			}
		}
		else
		{
			// Homing moves straight at the target without turning the missile. If the target is
			// destroyed, Unity's null check sends the missile back to following the track.
			Vector3 tempDir = m_TargetTrans.position - transform.position;
			transform.Translate(tempDir.normalized * Time.deltaTime * Speed,Space.World);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// The AI check comes first. Colliders with neither component are ignored, and the missile
		// flies on.
		AIController aiController = other.gameObject.GetComponent<AIController>();
		BikeController bikeController = other.gameObject.GetComponent<BikeController>();

		bool isHit = false;

		if (aiController != null)
		{
			Debug.Log("大火箭撞到AI了！！！！！！");
			
			aiController.HitTime = 0.1f;

			isHit = true;
		}
		else if (bikeController != null)
		{
			Debug.Log("大火箭撞到玩家了！！！！！！");
			
			bikeController.HitTime = 0.1f;

			isHit = true;

			// Only the player's bike triggers vibration.
			if (MotoGameManager.Instance.IsVibrate)
			{
				Handheld.Vibrate();
			}
		}

		if (isHit)
		{
			GameObject obj = Instantiate(MotoGameManager.Instance.Pre_Boom) as GameObject;
			obj.transform.position = transform.position;
			
			if (obj.audio != null && MotoGameManager.Instance.mGameAudioControler.IsAllSoundsOn)
			{	
				AudioClip audioClip = Resources.Load("Audios/MissileExplosion") as AudioClip;
				
				obj.audio.clip = audioClip;
				
				obj.audio.Play();
			}
			
			Destroy(obj,1.5f);
			
			Destroy(gameObject);
		}
	}
}
