/*
 * Game-facing sound wrapper over the shared Audio service, which is fetched from Services.audio in
 * Awake. Each sound-effect method plays one catalog clip, and the music methods address channels
 * by index, such as MUSIC_GAMEPLAY 0 or MUSIC_SUGAR_RUSH 1. The chopper sound runs in a coroutine
 * that shapes pitch and volume through animation curves. ChopperLanding can move that coroutine
 * forward through the shared chopperTime field.
 */
using System.Collections;
using UnityEngine;

namespace Cynevik
{
	public class AudioPlayer : MonoBehaviour
	{
		public const int MUSIC_GAMEPLAY = 0;
		public const int MUSIC_SUGAR_RUSH = 1;

		public AnimationCurve chopperFlyVolume;
		public AnimationCurve chopperFlyPitch;

		private Audio audio;
		private AudioClipCatalog catalog;

		// Channel for looped sounds.
		private AudioSource lastChewDonut;

		// For functions that adapt to new length.
		private float chopperTime;

		void Awake()
		{
			audio = Services.audio;
			catalog = audio.catalog;
		}

		public void DogExtend(float delay)
		{
			audio.Play(catalog.dogExtend);
		}

		public void ChewDonut()
		{
			// A previous chew is stopped only if its source still holds the chew clip; a new one
			// then plays at volume 0.3. The stored source can be null when no channel is free.
			StopLastAndPlay(ref lastChewDonut, catalog.chewDonut, 0.3f, false);
		}

		public void LickIceCream()
		{
			audio.Play(catalog.lickIceCream);
		}

		public void ChopperFly(float duration)
		{
			StartCoroutine(PlayChopperFly(duration));
		}

		public void ChopperLanding(float duration)
		{
			// This moves elapsed time forward, which shortens the remaining flight sound. For
			// example, a landing duration of 3 sets chopperTime to at least 1.98, leaving about 1
			// second of a 3-second flight. Each running chopper coroutine reads this one field.
			chopperTime = Mathf.Max(chopperTime, 0.66f * duration);
		}

		IEnumerator PlayChopperFly(float duration)
		{
			var src = audio.Play(catalog.chopperFly);

			// Every ChopperFly call resets the shared timer, which also restarts the progress of
			// any chopper coroutine already running.
			chopperTime = 0.0f;
			while (chopperTime < duration)
			{
				// t maps elapsed time to 0 to 1 for both curves; for example, 1.5 seconds into a
				// 3-second flight evaluates both curves at 0.5.
				float t = chopperTime / duration;
				src.pitch = chopperFlyPitch.Evaluate(t);
				src.volume = chopperFlyVolume.Evaluate(t);
                yield return null;
				chopperTime += Time.unscaledDeltaTime;
			}

			src.Stop();
			// The pooled source is left at neutral pitch and volume for whichever sound uses it
			// next.
			src.pitch = 1.0f;
			src.volume = 1.0f;
		}

		public void MenuStartGame()
		{
			audio.Play(catalog.menuStartGame);
		}

		public void MenuButtonPress()
		{
			audio.Play(catalog.menuButtonPress);
		}

		public void MenuBack()
		{
			audio.Play(catalog.menuBack);
		}

		public void DogCollision()
		{
			audio.Play(catalog.dogCollision);
		}

		public void ExitGame()
		{
			audio.Play(catalog.exitGame);
		}

		public void PlayMusicFromBeginningWithDefaultVolume(int musicIndex)
		{
			// The crossfade is cancelled first so it cannot overwrite the default volume. Stop
			// followed by Play restarts the track from the beginning.
			audio.StopMusicCrossfade();
			SetDefaultMusicVolume(musicIndex);
			StopMusic(musicIndex);
			PlayMusic(musicIndex);
		}

		public void PlayMusic(int musicIndex)
        {
            audio.PlayMusic(musicIndex);
        }

        public void StopMusic(int musicIndex)
        {
            audio.musicChannels[musicIndex].Stop();
        }

		public void PauseMusic(int musicIndex)
		{
			audio.PauseMusic(musicIndex);
		}

		public void CrossfadeMusic(int musicIndex, float duration)
		{
			audio.CrossfadeMusic(musicIndex, duration);
		}

		public void SetMusicVolume(int musicIndex, float volume)
		{
			audio.musicChannels[musicIndex].volume = volume;
		}

		public void MuteAllMusic()
		{
			for (int i = 0; i < audio.musicChannels.Length; ++i)
				audio.musicChannels[i].volume = 0.0f;
		}

		public void SetDefaultMusicVolume(int musicIndex)
		{
			audio.musicChannels[musicIndex].volume = catalog.musicVolumes[musicIndex];
		}

		void StopLastAndPlay(ref AudioSource last, AudioClip sound, float volume, bool loop)
		{
			StopIfPlaying(last, sound);
			last = audio.Play(sound, volume, loop);
		}

		void StopIfPlaying(AudioSource src, AudioClip clip)
		{
			// Pooled sources are reused for other clips, so a stale reference whose channel now
			// plays a different clip is left alone.
			if (src != null)
				if (src.clip == clip)
					src.Stop();
		}
	}
}
