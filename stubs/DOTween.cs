// Stand-in for DOTween (DG.Tweening), a small working replacement: tweens move their target over
// the frames that the engine loop runs. Only the calls that the scripts make.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<T>(T value);

	public enum RotateMode { Fast, WorldAxisAdd }

	public class Tween
	{
		internal float duration, delay, elapsed;
		internal int loops = 1, loop;
		internal bool ignoreTimeScale, started, killed;
		internal Action onStart;
		internal Action<float> onUpdate;
		internal TweenCallback onComplete;

		public void Kill() { killed = true; }

		/// <summary>Moves the tween on; true once it is complete.</summary>
		internal virtual bool Step(float delta)
		{
			if (delay > 0)
			{
				delay -= delta;
				return false;
			}
			if (!started)
			{
				started = true;
				onStart?.Invoke();
			}
			elapsed += delta;
			onUpdate?.Invoke(duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f);
			if (elapsed < duration) return false;
			if (++loop >= loops) return true;
			Restart();
			return false;
		}

		internal void Restart()
		{
			// Clearing started makes each loop run onStart again, where the shortcuts read their
			// start value. A looped DOIntensity, DOColor, DOFade or DOScale therefore begins each
			// later loop from where the last one ended, whereas DOTween fires OnStart only once.
			started = false;
			elapsed = 0;
		}
	}

	public class Sequence : Tween
	{
		readonly List<Tween> items = new List<Tween>();
		int index;

		public Sequence Append(Tween tween)
		{
			DOTween.tweens.Remove(tween);
			items.Add(tween);
			return this;
		}

		public Sequence AppendInterval(float interval) { return Append(new Tween { duration = interval }); }

		internal override bool Step(float delta)
		{
			for (; index < items.Count; index++, delta = 0)
			{
				if (!items[index].Step(delta)) return false;
				items[index].onComplete?.Invoke();
			}
			if (++loop < loops)
			{
				index = 0;
				foreach (Tween item in items)
				{
					item.loop = 0;
					item.Restart();
				}
				return false;
			}
			return true;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static T Add<T>(T tween) where T : Tween
		{
			tweens.Add(tween);
			return tween;
		}

		internal static Tween To(float duration, Action start, Action<float> update)
		{
			return Add(new Tween { duration = duration, onStart = start, onUpdate = update });
		}

		/// <summary>Each frame: scaled time, and unscaled time for those that ignore the time scale.</summary>
		internal static void Step(float scaled, float unscaled)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (!tween.killed && !tween.Step(tween.ignoreTimeScale ? unscaled : scaled)) continue;
				tweens.Remove(tween);
				if (!tween.killed) tween.onComplete?.Invoke();
			}
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return DOTween.Add(new Tween { duration = delay, onComplete = callback, ignoreTimeScale = ignoreTimeScale });
		}

		public static Tween Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			return DOTween.To(duration, null, t => onVirtualUpdate(from + (to - from) * t));
		}
	}

	public static class ShortcutExtensions
	{
		public static T SetDelay<T>(this T tween, float delay) where T : Tween { tween.delay = delay; return tween; }
		/// <summary>
		/// A loop count of -1 plays only once here, because the first loop already reaches it,
		/// whereas DOTween repeats such a tween without end.
		/// </summary>
		public static T SetLoops<T>(this T tween, int loops) where T : Tween { tween.loops = loops; return tween; }
		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween { tween.onComplete = action; return tween; }

		public static Tween DOIntensity(this Light light, float endValue, float duration)
		{
			float from = 0;
			return DOTween.To(duration, () => from = light.intensity, t => light.intensity = from + (endValue - from) * t);
		}

		public static Tween DOColor(this SpriteRenderer renderer, Color endValue, float duration)
		{
			Color from = default(Color);
			return DOTween.To(duration, () => from = renderer.color, t => renderer.color = Color.Lerp(from, endValue, t));
		}

		public static Tween DOFade(this SpriteRenderer renderer, float endValue, float duration)
		{
			float from = 0;
			return DOTween.To(duration, () => from = renderer.color.a, t => renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, from + (endValue - from) * t));
		}

		public static Tween DOScale(this Transform transform, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return DOTween.To(duration, () => from = transform.localScale, t => transform.localScale = Vector3.Lerp(from, endValue, t));
		}

		public static Tween DORotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			float from = 0;
			return DOTween.To(duration, () => from = transform.angle,
				t => transform.angle = from + ((mode == RotateMode.WorldAxisAdd ? from + endValue.z : endValue.z) - from) * t);
		}

		/// <summary>Swings about the start angle, fading out, and ends where it began.</summary>
		public static Tween DOPunchRotation(this Transform transform, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			// The elasticity argument is never read here, whereas in DOTween it sets how far the
			// swing goes back past the start angle.
			float from = 0;
			return DOTween.To(duration, () => from = transform.angle,
				t => transform.angle = from + punch.z * Mathf.Sin(t * vibrato * Mathf.PI) * (1 - t));
		}
	}
}
