// Stand-in for DOTween's shortcut methods (plug-in not available here): tweens of transforms, audio, colours, sprites.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static float R(float v, bool snap) { return snap ? (float)Math.Round(v) : v; }
		static Vector3 R(Vector3 v, bool snap) { return snap ? new Vector3(R(v.x, true), R(v.y, true), R(v.z, true)) : v; }

		static Tweener Float(float end, float duration, UnityEngine.Object target, DOGetter<float> get, DOSetter<float> set)
		{
			return DOTween.Make(get, set, duration, target, DOTween.Lerp(end, (a, b, e) => a + (b - a) * e));
		}

		static Tweener Vector(Vector3 end, float duration, UnityEngine.Object target, DOGetter<Vector3> get, DOSetter<Vector3> set)
		{
			return DOTween.Make(get, set, duration, target, DOTween.Lerp(end, Vector3.LerpUnclamped));
		}

		static Tweener Colour(Color end, float duration, UnityEngine.Object target, DOGetter<Color> get, DOSetter<Color> set)
		{
			return DOTween.Make(get, set, duration, target, DOTween.Lerp(end, Color.LerpUnclamped));
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration)
		{
			return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return Vector(endValue, duration, t, () => t.localScale, v => t.localScale = v);
		}

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(endValue, duration, t, () => t.position, v => t.position = R(v, snapping));
		}

		public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return Float(endValue, duration, t, () => t.position.x, x => { Vector3 p = t.position; p.x = R(x, snapping); t.position = p; });
		}

		public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return Float(endValue, duration, t, () => t.position.y, y => { Vector3 p = t.position; p.y = R(y, snapping); t.position = p; });
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return Float(endValue, duration, t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = R(y, snapping); t.localPosition = p; });
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
		{
			return Vector(endValue, duration, t, () => t.anchoredPosition, v => t.anchoredPosition = R(v, snapping));
		}

		// Shakes the local position with vibrato moves a second, each in a direction turned about
		// half a circle (± randomness degrees) from the last, fading out back to the start.
		public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false)
		{
			int n = Math.Max(2, (int)Math.Round(vibrato * duration));
			Vector3[] points = new Vector3[n + 1];
			// The shake angles come from DOTween.random, which is seeded with 1 and reseeded on
			// engine reset, so every run shakes the same way, while DOTween itself draws from
			// UnityEngine.Random. This stub also has no fadeOut option, so every shake fades out.
			double angle = DOTween.random.NextDouble() * 360;
			for (int i = 1; i < n; i++)
			{
				angle += 180 + (DOTween.random.NextDouble() * 2 - 1) * randomness;
				float fade = 1f - (float)i / n, a = (float)(angle * Math.PI / 180);
				points[i] = new Vector3(Mathf.Cos(a) * strength.x, Mathf.Sin(a) * strength.y, (i % 2 == 0 ? 1 : -1) * strength.z) * fade;
			}
			return DOTween.Make(() => t.localPosition, v => t.localPosition = v, duration, t, (start, e) =>
			{
				float f = Mathf.Clamp01(e) * n;
				int i = Math.Min((int)f, n - 1);
				return R(start + Vector3.LerpUnclamped(points[i], points[i + 1], f - i), snapping);
			});
		}

		/// Swings the local rotation towards start + punch, then back past the start (by elasticity) and settles.
		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			float swings = Math.Max(1f, vibrato * duration);
			return DOTween.Make(() => t.localRotation, q => t.localRotation = q, duration, t, (start, e) =>
			{
				e = Mathf.Clamp01(e);
				float s = (1f - e) * Mathf.Sin(e * Mathf.PI * swings);
				return start * Quaternion.Euler(punch * (s < 0 ? s * elasticity : s));
			});
		}

		public static Tweener DOFade(this AudioSource s, float endValue, float duration)
		{
			return Float(endValue, duration, s, () => s.volume, v => s.volume = v);
		}

		public static Tweener DOColor(this Material m, Color endValue, float duration)
		{
			return Colour(endValue, duration, m, () => m.color, c => m.color = c);
		}

		public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
		{
			return Colour(endValue, duration, r, () => r.color, c => r.color = c);
		}

		public static Tweener DOFade(this tk2dSprite s, float endValue, float duration)
		{
			return Float(endValue, duration, s, () => s.color.a, a => { Color c = s.color; c.a = a; s.color = c; });
		}
	}
}
