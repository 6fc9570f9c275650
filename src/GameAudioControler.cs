/*
 * Controls background music and sound effects. AllSoundsControl toggles IsAllSoundsOn, pausing or
 * resuming the background source and setting NGUI's sound volume to 0 or 1. While it is off,
 * PauseBGM, PlayCountSound and PlayLastLabSound do nothing. PlayBGM and resuming also depend on
 * MotoSetting's music setting, and count sounds depend on its effects setting.
 */
using UnityEngine;

public class GameAudioControler : MonoBehaviour
{
		public AudioSource BackGroundSource;
		public AudioSource CountDownSource;
		public AudioSource PublicSource;
		public AudioClip[] CountDownClip;
		public AudioSource[] AllAudioSources;
		public bool IsAllSoundsOn = true;

		void Start ()
		{
		}

		public void AllSoundsControl ()
		{
				IsAllSoundsOn = !IsAllSoundsOn;
				if (IsAllSoundsOn) {
						BackGroundSource.Play ();
						NGUITools.soundVolume = 1f;
				} else {
						BackGroundSource.Pause ();
						NGUITools.soundVolume = 0f;
				}
		}

		public void PlayBGM (bool play)
		{
				if (!MotoSetting.GetIfBgmOn ()) {
						return;
				}
				if (play) {
						// Integer Random.Range excludes its upper bound, so one of bgmusic0 to
						// bgmusic2 is loaded.
						BackGroundSource.clip = Resources.Load ("Audios/bgmusic" + Random.Range (0, 3)) as AudioClip;
						BackGroundSource.Play ();
						Resources.UnloadUnusedAssets ();
				} else {
						BackGroundSource.Stop ();
				}
		}

		public void PauseBGM (bool pause)
		{
				if (!IsAllSoundsOn) {
						return;
				}
				if (pause) {
						BackGroundSource.Pause ();
				} else {
						if (MotoSetting.GetIfBgmOn ()) {
								BackGroundSource.Play ();
						}
				}
		
		}

		public void PlayCountSound (int id)
		{
				if (!IsAllSoundsOn) {
						return;
				}
				if (MotoSetting.GetIfSoundEffectOn ()) {
						CountDownSource.PlayOneShot (CountDownClip [id]);
				}
		}

		public void PlayLastLabSound ()
		{
				if (!IsAllSoundsOn) {
						return;
				}
				PublicSource.PlayOneShot ((Resources.Load ("Audios/LastLab")) as AudioClip);
		}

}
