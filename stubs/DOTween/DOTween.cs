// Stand-in for DOTween's static entry point (plug-in not available here): creates, finds, kills and advances tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public delegate void TweenCallback();

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		internal static System.Random random = new System.Random(1);

		static DOTween()
		{
			Engine.Resetting += () => { tweens.Clear(); random = new System.Random(1); };
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Make(getter, setter, duration, null, Lerp(endValue, (a, b, e) => a + (b - a) * e));
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return Make(getter, setter, duration, null, Lerp(endValue, Vector2.LerpUnclamped));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Make(getter, setter, duration, null, Lerp(endValue, Vector3.LerpUnclamped));
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Make(getter, setter, duration, null, Lerp(endValue, Color.LerpUnclamped));
		}

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			tweens.Add(s);
			return s;
		}

		/// True while a playing tween (not inside a sequence) has this target.
		public static bool IsTweening(object target)
		{
			return tweens.Exists(t => !t.killed && !t.inSequence && t.playing && !t.complete && target != null && ReferenceEquals(t.target, target));
		}

		/// Kills every tween with this target, completing it first when asked; returns how many.
		public static int Kill(object target, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed || t.inSequence || target == null || !ReferenceEquals(t.target, target)) continue;
				t.DoKill(complete);
				n++;
			}
			return n;
		}

		/// Advances every playing tween by dt seconds; the engine calls it once a frame.
		public static void Step(float dt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed || t.inSequence) continue;
				if (t.Dead()) { t.killed = true; continue; }
				if (!t.playing || t.complete) continue;
				t.GoTo(t.elapsed + dt);
				if (t.complete && t.autoKill) t.killed = true;
			}
			tweens.RemoveAll(t => t.killed || t.inSequence);
		}

		// Value at eased progress e from the start value: the end value exactly when e is 1.
		internal static Func<T, float, T> Lerp<T>(T end, Func<T, T, float, T> lerp)
		{
			return (start, e) => e == 1f ? end : lerp(start, end, e);
		}

		internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, float duration, UnityEngine.Object target, Func<T, float, T> at)
		{
			Tweener t = new Tweener { duration = duration, target = target };
			T start = default(T);
			t.capture = () => Safe(() => start = getter());
			t.set = e => { if (!Safe(() => setter(at(start, e)))) t.killed = true; };
			tweens.Add(t);
			return t;
		}

		// Runs game code through the engine; false when it threw (a failing setter kills its tween).
		internal static bool Safe(Action a)
		{
			bool ok = false;
			Engine.Safe(() => { a(); ok = true; });
			return ok;
		}

		internal static void Fire(TweenCallback c)
		{
			if (c != null) Engine.Safe(() => c());
		}
	}
}
