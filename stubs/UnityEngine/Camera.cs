// Stands in for Unity's Camera: nothing is rendered; it keeps its settings and projects world points onto the screen.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = o as Camera;
					if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				return null;
			}
		}

		Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
		}

		// Screen pixels from the bottom-left of the screen; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Quaternion q = transform.rotation;
			Vector3 local = new Quaternion(-q.x, -q.y, -q.z, q.w) * (position - transform.position);
			float halfHeight = orthographic
				? orthographicSize
				: (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0) * (Math.Abs(local.z) > 1e-6f ? local.z : 1e-6f);
			Rect p = pixelRect;
			float vx = 0.5f + local.x / (2f * halfHeight * aspect);
			float vy = 0.5f + local.y / (2f * halfHeight);
			return new Vector3(p.x + vx * p.width, p.y + vy * p.height, local.z);
		}
	}
}
