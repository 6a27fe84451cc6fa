// Stand-in for Unity's AudioSource (engine not available here): Play prints what plays; isPlaying
// stays true for the clip's length, counted in frames.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing, paused;
		float remaining;

		public bool isPlaying { get { return playing && !paused; } }

		public void Play()
		{
			if (clip == null) return;
			clip.LoadAudioData();
			playing = clip.length > 0f || loop;
			paused = false;
			remaining = clip.length;
			Debug.Log("Audio: " + clip.name + " on " + gameObject.name + " at volume " + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		}

		public void Stop() { playing = paused = false; }
		public void Pause() { if (playing) paused = true; }
		public void UnPause() { paused = false; }

		void Update()
		{
			if (!playing || paused) return;
			remaining -= Time.deltaTime;
			if (remaining > 0f) return;
			if (loop && clip != null && clip.length > 0f) remaining += clip.length;
			else if (!loop) playing = false;
		}

		void OnDisable() { Stop(); }
	}
}
