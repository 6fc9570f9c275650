// Stands in for Unity's audio (AudioSource, AudioClip): nothing sounds; what would be heard is printed as "[audio] clipname".
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play()
		{
			if (clip == null || !enabled || !gameObject.activeInHierarchy)
			{
				return;
			}
			Heard(clip);
		}

		public void Pause()
		{
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null && enabled && gameObject.activeInHierarchy)
			{
				Heard(clip);
			}
		}

		void Heard(AudioClip sound)
		{
			PlayerLoop.Out.WriteLine("[audio] " + sound.name);
		}
	}
}
