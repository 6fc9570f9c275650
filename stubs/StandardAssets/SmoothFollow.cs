// Stand-in for Unity's Standard Assets SmoothFollow: a camera that follows a target from behind and above.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	// How far behind the target, and how high above it, the camera stays.
	public float distance = 10f;
	public float height = 5f;
	// How quickly the camera catches up with the target's height and heading.
	public float heightDamping = 2f;
	public float rotationDamping = 3f;

	void LateUpdate ()
	{
		if (target == null) return;

		float wantedAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;

		float angle = Mathf.LerpAngle(transform.eulerAngles.y, wantedAngle, rotationDamping * Time.deltaTime);
		float y = Mathf.Lerp(transform.position.y, wantedHeight, heightDamping * Time.deltaTime);

		// Behind the target along the damped heading, at the damped height, looking at the target.
		Vector3 position = target.position - Quaternion.Euler(0f, angle, 0f) * Vector3.forward * distance;
		position.y = y;
		transform.position = position;

		Vector3 look = target.position - position;
		if (look != Vector3.zero) transform.rotation = Quaternion.LookRotation(look);
	}
}
