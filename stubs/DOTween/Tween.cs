// Stand-in for DOTween's Tween, Tweener and Sequence (plug-in not available here): timeline, delay, ease, callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal UnityEngine.Object target;
		internal float delay, duration, elapsed;
		internal Ease ease = Ease.Unset;
		internal bool playing = true, started, complete, killed, autoKill = true, inSequence;
		internal TweenCallback onStart, onComplete;

		internal float End { get { return delay + duration; } }
		internal abstract void Capture();
		internal abstract void Apply(float p);

		// A tween stops once its target has been destroyed.
		internal virtual bool Dead() { return (object)target != null && target == null; }

		internal virtual void Rewind() { elapsed = 0; started = complete = false; }

		// Moves to a time counted from the start of the delay.
		internal void GoTo(float time)
		{
			elapsed = time;
			if (killed || complete || time < delay) return;
			if (!started)
			{
				started = true;
				Capture();
				DOTween.Fire(onStart);
				if (killed) return;
			}
			float p = duration <= 0 || time >= End - 1e-5f ? 1f : (time - delay) / duration;
			Apply(p);
			if (p < 1f || killed) return;
			complete = true;
			DOTween.Fire(onComplete);
		}

		internal void DoKill(bool complete)
		{
			if (killed) return;
			if (complete && !this.complete) GoTo(End);
			killed = true;
		}
	}

	public class Tweener : Tween
	{
		internal Action capture;
		internal Action<float> set;
		bool captured;

		// The start value is read once, when the tween first starts after its delay.
		internal override void Capture()
		{
			if (captured) return;
			captured = true;
			capture();
		}

		internal override void Apply(float p) { set(Easing.Evaluate(ease, p)); }

		internal override void Rewind()
		{
			base.Rewind();
			if (captured) set(0f);
		}
	}

	public class Sequence : Tween
	{
		readonly List<Tween> items = new List<Tween>();
		readonly List<float> starts = new List<float>();
		float lastStart;

		/// Adds a tween after everything already in the sequence.
		public Sequence Append(Tween t) { return Add(t, false); }

		/// Adds a tween that starts with the one added before it.
		public Sequence Join(Tween t) { return Add(t, true); }

		Sequence Add(Tween t, bool join)
		{
			if (t == null || t.killed || t.inSequence || t == this) return this;
			t.inSequence = true;
			if (!join) lastStart = duration;
			items.Add(t);
			starts.Add(lastStart);
			duration = Math.Max(duration, lastStart + t.End);
			return this;
		}

		internal override void Capture() { }

		internal override void Apply(float p)
		{
			float time = p * duration;
			for (int i = 0; i < items.Count && !killed; i++)
				if (time >= starts[i]) items[i].GoTo(p >= 1f ? items[i].End : time - starts[i]);
		}

		internal override bool Dead() { return base.Dead() || items.Exists(t => t.Dead()); }

		// Back to the start values, latest first so each value ends as it was before the sequence.
		internal override void Rewind()
		{
			for (int i = items.Count - 1; i >= 0; i--) items[i].Rewind();
			base.Rewind();
		}
	}

	public static class TweenExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null) t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null && !t.started) t.delay = Math.Max(0f, delay);
			return t;
		}

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			if (t != null) t.autoKill = autoKillOnCompletion;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			if (t != null) t.target = target as UnityEngine.Object;
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null) t.onStart = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null) t.onComplete = action;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t != null) t.playing = false;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && !t.killed) t.playing = true;
			return t;
		}

		/// Rewinds to the start values and plays again (a kept tween can be replayed after completing).
		public static void Restart(this Tween t)
		{
			if (t == null || t.killed || t.inSequence) return;
			t.Rewind();
			t.playing = true;
		}

		/// Stops the tween for good; with complete it jumps to the end and fires OnComplete first.
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null) t.DoKill(complete);
		}

		public static bool IsPlaying(this Tween t)
		{
			return t != null && !t.killed && t.playing && !t.complete;
		}
	}
}
