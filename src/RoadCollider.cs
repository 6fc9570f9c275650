/*
 * Logs wall contacts: the collision enter, collision stay, controller hit and trigger enter
 * callbacks each write a debug message, most with the other object's name, while Start and Update
 * do nothing.
 */
using UnityEngine;

public class RoadCollider : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnCollisionEnter (Collision collision)
	{
		Debug.Log ("撞到墙壁了！！！  111 gameObject:" + collision.gameObject.name);
	}

	void OnCollisionStay(Collision collision)
	{
		Debug.Log ("撞到墙壁了！！！ 22222  gameObject:" + collision.gameObject.name);
	}

	void OnControllerColliderHit (ControllerColliderHit hit)
	{
		Debug.Log ("撞到墙壁了！！！ 3333  gameObject:");
	}

	void OnTriggerEnter (Collider other)
	{
		Debug.Log ("撞到墙壁了！！！ 4444  gameObject:" + other.gameObject.name);
	}

}
