// Stand-in for Unity's AudioSource (engine not available here): Play prints what plays; isPlaying
// stays true for the clip's length, counted in frames.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		bool playing;
		float remaining;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			if (clip == null) return;
			playing = clip.length > 0f;
			remaining = clip.length;
			Debug.Log("Audio: " + clip.name + " on " + gameObject.name + " at volume " + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		}

		public void Stop() { playing = false; }

		void Update()
		{
			if (!playing) return;
			remaining -= Time.deltaTime;
			if (remaining <= 0f) playing = false;
		}

		void OnDisable() { Stop(); }
	}
}
