/*
 * Builds the ordered waypoint array in Awake from children named Waypoint_0 up to Waypoint_{n-1},
 * where n is the child count, and tags each child with its index through a WayPoint component.
 */
using UnityEngine;

public class Road : MonoBehaviour
{
    [HideInInspector]
    public Transform[] WayPoints;
    public Transform WayPointParent;

    void Awake()
    {
        int childCount = WayPointParent.GetChildCount();
        WayPoints = new Transform[childCount];

        for (int i = 0; i < childCount; i++)
        {
            Transform point = WayPointParent.FindChild("Waypoint_" + i);
            WayPoints[i] = point;
            point.gameObject.AddComponent<WayPoint>().Index = i;
        }
    }
}
