using System;

namespace Helper {
	public enum EASING {
		LINEAR,
		CUBICOUT,
		QUINT,
		ELASTICOUT
	}

	/// <summary>
	/// Easing curves: t the time so far, b the start value, c the change, d the duration.
	/// Each gives b at t = 0 and b + c at t = d.
	/// </summary>
	public static class Easer {
		public static float getCurrent(EASING easing, float t, float b, float c, float d) {
			switch(easing) {
			case EASING.CUBICOUT: return cubicOut(t, b, c, d);
			case EASING.QUINT: return quint(t, b, c, d);
			case EASING.ELASTICOUT: return ElasticOut(t, b, c, d);
			default: return linear(t, b, c, d);
			}
		}

		public static float linear(float t, float b, float c, float d) {
			return c * t / d + b;
		}

		public static float cubicOut(float t, float b, float c, float d) {
			t = t / d - 1;
			return c * (t * t * t + 1) + b;
		}

		// Quintic, slowing down towards the end.
		public static float quint(float t, float b, float c, float d) {
			t = t / d - 1;
			return c * (t * t * t * t * t + 1) + b;
		}

		// Overshoots the end and settles on it in damped swings.
		public static float ElasticOut(float t, float b, float c, float d) {
			if(t <= 0) return b;
			t /= d;
			if(t >= 1) return b + c;
			float p = d * 0.3f;
			float s = p / 4;
			return (float)(c * Math.Pow(2, -10 * t) * Math.Sin((t * d - s) * (2 * Math.PI) / p)) + c + b;
		}
	}
}
