/*
 * Draws a radius-1 gizmo sphere at each descendant transform, leaving out this object's own
 * position.
 */
using UnityEngine;

public class DrawWaypoints : MonoBehaviour
{
		void OnDrawGizmos ()
		{
				Transform[] path = gameObject.GetComponentsInChildren<Transform> ();
				foreach (Transform t in path) {
						if (t.gameObject.Equals (this.gameObject))
								continue;
						Gizmos.DrawSphere (t.position, 1.0f);
				}
		}
}
