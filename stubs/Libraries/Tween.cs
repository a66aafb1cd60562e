// Replacement of DigitalRuby.Tween (not the library): only the members the game calls, written from its callers.
// Tweens advance on the engine stand-in's frames through one kept GameObject whose behaviour steps them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
	public enum TweenStopBehavior { DoNotModify, Complete }

	public interface ITween<T>
	{
		T CurrentValue { get; }
	}

	interface IRunningTween
	{
		object Key { get; }
		bool Step(float deltaTime);
		void Report(bool last);
	}

	public static class TweenScaleFunctions
	{
		public static readonly Func<float, float> Linear = t => t;
		public static readonly Func<float, float> QuadraticEaseOut = t => t * (2f - t);
		public static readonly Func<float, float> QuinticEaseOut = t => 1f - Mathf.Pow(1f - t, 5f);
	}

	public abstract class Tween<T> : ITween<T>, IRunningTween
	{
		object key;
		T start, end;
		float duration, elapsed;
		Func<float, float> scale;
		Action<ITween<T>> progress, completion;

		public T CurrentValue { get; private set; }

		protected abstract T Lerp(T a, T b, float t);

		internal void Setup(object key, T start, T end, float duration, Func<float, float> scale, Action<ITween<T>> progress, Action<ITween<T>> completion)
		{
			this.key = key;
			this.start = start;
			this.end = end;
			this.duration = duration;
			this.scale = scale;
			this.progress = progress;
			this.completion = completion;
			CurrentValue = start;
		}

		object IRunningTween.Key { get { return key; } }

		// Moves the value on; true on the last step, where the value is exactly the end.
		bool IRunningTween.Step(float deltaTime)
		{
			elapsed += deltaTime;
			if (elapsed >= duration)
			{
				CurrentValue = end;
				return true;
			}
			CurrentValue = Lerp(start, end, scale(elapsed / duration));
			return false;
		}

		void IRunningTween.Report(bool last)
		{
			if (progress != null) progress(this);
			if (last && completion != null) completion(this);
		}
	}

	public class FloatTween : Tween<float>
	{
		protected override float Lerp(float a, float b, float t) { return a + (b - a) * t; }
	}

	public class Vector3Tween : Tween<Vector3>
	{
		protected override Vector3 Lerp(Vector3 a, Vector3 b, float t) { return Vector3.Lerp(a, b, t); }
	}

	public class QuaternionTween : Tween<Quaternion>
	{
		protected override Quaternion Lerp(Quaternion a, Quaternion b, float t) { return Quaternion.Slerp(a, b, t); }
	}

	public static class TweenFactory
	{
		static readonly List<IRunningTween> tweens = new List<IRunningTween>();
		static GameObject host;

		class TweenHost : MonoBehaviour
		{
			void Update() { Advance(Time.deltaTime); }
		}

		public static FloatTween Tween(object key, float start, float end, float duration, Func<float, float> scaleFunc, Action<ITween<float>> progress, Action<ITween<float>> completion)
		{
			return Add(new FloatTween(), key, start, end, duration, scaleFunc, progress, completion);
		}

		public static Vector3Tween Tween(object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion)
		{
			return Add(new Vector3Tween(), key, start, end, duration, scaleFunc, progress, completion);
		}

		public static QuaternionTween Tween(object key, Quaternion start, Quaternion end, float duration, Func<float, float> scaleFunc, Action<ITween<Quaternion>> progress, Action<ITween<Quaternion>> completion)
		{
			return Add(new QuaternionTween(), key, start, end, duration, scaleFunc, progress, completion);
		}

		static W Add<W, T>(W tween, object key, T start, T end, float duration, Func<float, float> scaleFunc, Action<ITween<T>> progress, Action<ITween<T>> completion) where W : Tween<T>
		{
			if (host == null)
			{
				// First use, or the kept host was destroyed (with the tweens of that run).
				tweens.Clear();
				host = new GameObject("TweenFactory");
				host.AddComponent<TweenHost>();
				UnityEngine.Object.DontDestroyOnLoad(host);
			}
			if (key != null) RemoveTweenKey(key, TweenStopBehavior.DoNotModify);
			tween.Setup(key, start, end, duration, scaleFunc, progress, completion);
			tweens.Add(tween);
			return tween;
		}

		// Stops the tween with this key; Complete jumps it to its end value and calls progress and completion.
		public static void RemoveTweenKey(object key, TweenStopBehavior stopBehavior)
		{
			IRunningTween t = tweens.Find(x => x.Key != null && x.Key.Equals(key));
			if (t == null) return;
			tweens.Remove(t);
			if (stopBehavior == TweenStopBehavior.Complete)
			{
				t.Step(float.PositiveInfinity);
				t.Report(true);
			}
		}

		static void Advance(float deltaTime)
		{
			foreach (IRunningTween t in tweens.ToArray())
			{
				if (!tweens.Contains(t)) continue; // stopped by an earlier tween's callback
				try
				{
					bool last = t.Step(deltaTime);
					if (last) tweens.Remove(t);
					t.Report(last);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					tweens.Remove(t);
				}
			}
		}
	}
}
