/*
 * Marks a scene object as a waypoint carrying an integer Index.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour 
{
	public int Index;//当前路点的索引
	void Start ()
	{
		
	}
}
