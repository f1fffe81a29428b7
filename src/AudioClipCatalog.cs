/*
 * ScriptableObject asset holding the game's sound clips by role, a music track array and per-track
 * volumes. Audio loads it from Resources, and both Audio and AudioPlayer index musicVolumes with
 * the same index as music.
 */
using UnityEngine;

namespace Cynevik
{
	/// ScriptableObject for holding all audio clips
	public class AudioClipCatalog : ScriptableObject
	{
		public AudioClip chewDonut;
		public AudioClip chopperFly;
		public AudioClip dogCollision;
		public AudioClip dogExtend;
		public AudioClip pant;
        public AudioClip pant2;
        public AudioClip pant3;
        public AudioClip lickIceCream;
		public AudioClip openGate;
		public AudioClip menuStartGame;
		public AudioClip menuBack;
		public AudioClip menuButtonPress;
		public AudioClip exitGame;
		/// <summary>
		/// The order of this array sets the music channel indices, for example
		/// AudioPlayer.MUSIC_GAMEPLAY 0.
		/// </summary>
		public AudioClip[] music;
		public float[] musicVolumes;
	}
}
