/*
 * Persistent audio service built from the "AudioCatalog" resource. Awake adds four pooled sound
 * AudioSources and one looping music source per catalog clip. Sound playback takes the first
 * source that is not playing and returns null when all four are busy; callers get the source back
 * so they can adjust it. Music channels are addressed by catalog index. CrossfadeMusic cancels any
 * earlier fade before starting its own, which ramps the chosen channel to its catalog volume and
 * every other channel to zero, using unscaled time.
 */
using System.Collections;
using UnityEngine;

namespace Cynevik
{
	public class Audio : MonoBehaviour
	{
		[System.NonSerialized]
		public AudioClipCatalog catalog;
		[System.NonSerialized]
		public AudioSource[] musicChannels;

		private const float MUSIC_MAX_VOLUME = 0.5f;

		private AudioSource[] soundChannels;
		private float[] musicVolumes;
        private Coroutine crossfade;

		public void Awake()
		{
			catalog = Resources.Load<AudioClipCatalog>("AudioCatalog");

			// So it's not destroyed when new scenes are loaded.
			DontDestroyOnLoad(gameObject);

			// For sound.
			soundChannels = new AudioSource[4];
			for (int i = 0; i < soundChannels.Length; ++i)
			{
				// With ignoreListenerPause, sounds keep playing while AudioListener.pause is set;
				// dopplerLevel 0 removes pitch shifts caused by motion.
				soundChannels[i] = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
                soundChannels[i].ignoreListenerPause = true;
                soundChannels[i].dopplerLevel = 0;
            }

			// For music.
			musicChannels = new AudioSource[catalog.music.Length];
			for (int i = 0; i < musicChannels.Length; ++i)
			{
				musicChannels[i] = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
				musicChannels[i].clip = catalog.music[i];
				// Every track starts at 0.5 until a crossfade or a caller applies its per-track
				// catalog volume.
				musicChannels[i].volume = MUSIC_MAX_VOLUME;
				musicChannels[i].loop = true;
			}
			// This shares the catalog's array rather than copying it, and it is indexed in step
			// with musicChannels, so it needs at least as many entries.
			musicVolumes = catalog.musicVolumes;
		}

		public AudioSource Play(AudioClip sound)
		{
			return Play(sound, 1.0f, false);
		}

		public AudioSource Play(AudioClip sound, float volume, bool loop)
		{
			var chanIndex = FindFreeChannelIndex();
			// When all channels are busy the sound is dropped and null is returned, so callers
			// must check the result.
			if (chanIndex < 0)
				return null;

			var channel = soundChannels[chanIndex];
			channel.clip = sound;
			channel.loop = loop;
			channel.volume = volume;
			channel.pitch = 1;
			channel.Play();
			return channel;
		}

		public AudioSource PlayDelayed(AudioClip sound, float delay, float volume, bool loop)
		{
			var chanIndex = FindFreeChannelIndex();
			if (chanIndex < 0)
				return null;

			var channel = soundChannels[chanIndex];
			channel.clip = sound;
			channel.loop = loop;
			channel.volume = volume;
			channel.pitch = 1;
			channel.PlayDelayed(delay);
			return channel;
		}

		public AudioSource PlayScheduled(AudioClip sound, double time, float volume)
		{
			var chanIndex = FindFreeChannelIndex();
			if (chanIndex < 0)
				return null;

            var channel = soundChannels[chanIndex];
			channel.clip = sound;
			channel.volume = volume;
            channel.pitch = 1;
            channel.loop = false;
			channel.PlayScheduled(time);
			return channel;
		}

		public AudioSource PlayMusic(int musicIndex)
		{
			// The index is not range-checked, so a value outside the catalog's music array throws.
			musicChannels[musicIndex].Play();
			return musicChannels[musicIndex];
		}

		public void PauseMusic(int musicIndex)
		{
			musicChannels[musicIndex].Pause();
		}

		public AudioSource PlayMusicAndStopOthers(int musicIndex)
		{
			AudioSource audioSource = null;
			// If musicIndex matches no channel, every channel stops and null is returned.
			for (int i = 0; i < musicChannels.Length; ++i)
			{
				var channel = musicChannels[i];
				if (i == musicIndex)
				{
					channel.Play();
					audioSource = channel;
				}
				else
				{
					channel.Stop();
				}
			}
			return audioSource;
		}

		public void CrossfadeMusic(int musicIndex, float duration)
		{
            // Any earlier fade is cancelled first, so the new fade starts from whatever volumes
            // the old one left.
            StopMusicCrossfade();
			crossfade = StartCoroutine(DoCrossfadeMusic(musicIndex, duration));
		}

        public void StopMusicCrossfade()
        {
			if (crossfade != null)
				StopCoroutine(crossfade);
        }

		IEnumerator DoCrossfadeMusic(int musicIndex, float duration)
		{
			// Get volumes.
			var currentVolumes = new float[musicChannels.Length];
			for (int i = 0; i < musicChannels.Length; ++i)
				currentVolumes[i] = musicChannels[i].volume;

			var time = 0.0f;
			while(time < duration)
			{
				for (int i = 0; i < musicChannels.Length; ++i)
				{
					var t = time / duration;
					var maxVolume = musicVolumes[i];
					var channel = musicChannels[i];
					if (i == musicIndex)
						channel.volume = Mathf.Lerp(currentVolumes[i], maxVolume, t);
					else
						channel.volume = Mathf.Lerp(currentVolumes[i], 0.0f, t);
				}
				yield return null;
				// Unscaled time keeps the fade running when Time.timeScale is 0. Time advances
				// after the yield, so the first frame applies t = 0.
				time += Time.unscaledDeltaTime;
			}

			// Set volumes.
			for (int i = 0; i < musicChannels.Length; ++i)
			{
				var channel = musicChannels[i];
				if (i == musicIndex)
					channel.volume = musicVolumes[i];
				else
					channel.volume = 0.0f;
			}

			// Clearing the handle lets StopMusicCrossfade skip StopCoroutine once the fade has
			// finished.
			crossfade = null;
		}

		int FindFreeChannelIndex()
		{
			for (int i = 0; i < soundChannels.Length; ++i)
			{
				var channel = soundChannels[i];
				if (!channel.isPlaying)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Counts the sound sources that are not currently playing; music channels are not
		/// included.
		/// </summary>
		public int FreeChannelsCount
		{
			get
			{
				int freeCount = 0;
				foreach (var channel in soundChannels)
					if (!channel.isPlaying)
						++freeCount;
				return freeCount;
			}
		}
	}
}
