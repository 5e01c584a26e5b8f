// Stand-in for the Unity engine: AudioSource and AudioClip (plain; no sound is made, play time follows the clip length).
using System;

namespace UnityEngine
{
	public enum AudioDataLoadState
	{
		Unloaded = 0,
		Loading = 1,
		Loaded = 2,
		Failed = 3,
	}

	public class AudioClip : Object
	{
		// seconds; set by whoever supplies the clip
		public float length { get; set; }
		public AudioDataLoadState loadState { get; set; } = AudioDataLoadState.Loaded;

		public void UnloadAudioData() { loadState = AudioDataLoadState.Unloaded; }
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float startTime;

		public AudioClip clip { get; set; }
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		float vol = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float spatialBlend { get; set; }

		// Playing until the clip's length has passed in real time (always, when looping).
		public bool isPlaying
		{
			get {
				if (!playing || clip == null) return false;
				if (loop) return true;
				float p = Math.Abs(pitch);
				return p > 0f && Time.realtimeSinceStartup - startTime < clip.length / p;
			}
		}

		public void Play()
		{
			playing = true;
			startTime = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip) { }
	}
}
