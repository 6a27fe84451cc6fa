// Stand-in for DOTween's Ease (plug-in not available here): the ease curves, each computed from progress 0..1.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// Unlike DOTween's own Ease, this enum has no Quart, Quint, Circ or Flash curves, so only the
	/// eases listed here can be chosen.
	/// </summary>
	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack, InElastic, OutElastic, InOutElastic,
		InBounce, OutBounce, InOutBounce
	}

	static class Easing
	{
		const double PI = Math.PI, c1 = 1.70158, c2 = c1 * 1.525, c3 = c1 + 1, c4 = 2 * PI / 3, c5 = 2 * PI / 4.5;

		/// Eased value for linear progress p (0..1); Unset means OutQuad.
		internal static float Evaluate(Ease ease, float p)
		{
			if (p <= 0f) return 0f;
			if (p >= 1f) return 1f;
			return (float)Curve(ease, p);
		}

		static double Curve(Ease ease, double p)
		{
			switch (ease)
			{
				case Ease.Linear: return p;
				case Ease.InSine: return 1 - Math.Cos(p * PI / 2);
				case Ease.OutSine: return Math.Sin(p * PI / 2);
				case Ease.InOutSine: return -(Math.Cos(PI * p) - 1) / 2;
				case Ease.InQuad: return p * p;
				case Ease.InOutQuad: return p < 0.5 ? 2 * p * p : 1 - Math.Pow(-2 * p + 2, 2) / 2;
				case Ease.InCubic: return p * p * p;
				case Ease.OutCubic: return 1 - Math.Pow(1 - p, 3);
				case Ease.InOutCubic: return p < 0.5 ? 4 * p * p * p : 1 - Math.Pow(-2 * p + 2, 3) / 2;
				case Ease.InExpo: return Math.Pow(2, 10 * p - 10);
				case Ease.OutExpo: return 1 - Math.Pow(2, -10 * p);
				case Ease.InOutExpo: return p < 0.5 ? Math.Pow(2, 20 * p - 10) / 2 : (2 - Math.Pow(2, -20 * p + 10)) / 2;
				case Ease.InBack: return c3 * p * p * p - c1 * p * p;
				case Ease.OutBack: return 1 + c3 * Math.Pow(p - 1, 3) + c1 * Math.Pow(p - 1, 2);
				case Ease.InOutBack:
					return p < 0.5 ? Math.Pow(2 * p, 2) * ((c2 + 1) * 2 * p - c2) / 2
						: (Math.Pow(2 * p - 2, 2) * ((c2 + 1) * (p * 2 - 2) + c2) + 2) / 2;
				case Ease.InElastic: return -Math.Pow(2, 10 * p - 10) * Math.Sin((p * 10 - 10.75) * c4);
				case Ease.OutElastic: return Math.Pow(2, -10 * p) * Math.Sin((p * 10 - 0.75) * c4) + 1;
				case Ease.InOutElastic:
					return p < 0.5 ? -(Math.Pow(2, 20 * p - 10) * Math.Sin((20 * p - 11.125) * c5)) / 2
						: Math.Pow(2, -20 * p + 10) * Math.Sin((20 * p - 11.125) * c5) / 2 + 1;
				case Ease.InBounce: return 1 - Bounce(1 - p);
				case Ease.OutBounce: return Bounce(p);
				case Ease.InOutBounce: return p < 0.5 ? (1 - Bounce(1 - 2 * p)) / 2 : (1 + Bounce(2 * p - 1)) / 2;
				default: return 1 - (1 - p) * (1 - p);
			}
		}

		static double Bounce(double p)
		{
			const double n = 7.5625, d = 2.75;
			if (p < 1 / d) return n * p * p;
			if (p < 2 / d) return n * (p -= 1.5 / d) * p + 0.75;
			if (p < 2.5 / d) return n * (p -= 2.25 / d) * p + 0.9375;
			return n * (p -= 2.625 / d) * p + 0.984375;
		}
	}
}
