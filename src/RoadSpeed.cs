/*
 * When a racer enters this trigger, calls HitRoadSpeed on its AIController, or on its
 * BikeController if it has no AIController.
 */
using UnityEngine;

public class RoadSpeed : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnTriggerEnter (Collider other)
	{
		AIController control = other.gameObject.GetComponent<AIController>();
		BikeController bike = other.gameObject.GetComponent<BikeController>();
		
		int propId = Random.Range(1, 5);
		
		if ( control != null)
		{
			control.HitRoadSpeed();
		}
		else if ( bike != null)
		{
			bike.HitRoadSpeed();
		}
	}
}
