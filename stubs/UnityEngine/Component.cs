// Stands in for Unity's Component and Behaviour: what is attached to a GameObject, and what can be switched on and off.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { m_GameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component => m_GameObject.GetComponent<T>();

		public AudioSource audio => m_GameObject.audio;
		public Collider collider => m_GameObject.collider;
		public Camera camera => m_GameObject.camera;
		public Animation animation => m_GameObject.animation;
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		// For a script on an active object, switching on or off calls OnEnable or OnDisable.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && m_GameObject.activeInHierarchy)
				{
					if (value)
						mb.Wake();
					else
						mb.Sleep();
				}
			}
		}
	}
}
