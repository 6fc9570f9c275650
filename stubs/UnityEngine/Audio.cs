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
		public float volume = 1f;
		public bool mute;
		public bool loop;

		bool playing;

		public bool isPlaying
		{
			get { return playing && enabled && gameObject.activeInHierarchy; }
		}

		public void Play()
		{
			if (clip == null || !enabled || !gameObject.activeInHierarchy)
			{
				return;
			}
			playing = true;
			Heard(clip);
		}

		public void Pause()
		{
			playing = false;
		}

		public void Stop()
		{
			playing = false;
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
			if (volume > 0f && !mute)
			{
				PlayerLoop.Out.WriteLine("[audio] " + sound.name);
			}
		}
	}
}
