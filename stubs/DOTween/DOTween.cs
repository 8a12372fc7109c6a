// Stand-in for DOTween (DG.Tweening): a small replacement that really tweens on the engine
// stand-in's frame clock. A tween starts from the value its target has when it starts, and stops
// quietly when its target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum LoopType { Restart, Yoyo }
	public enum Ease { Linear, OutQuad }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Full3D, Sidescroller2D }

	public abstract class Tween
	{
		internal float duration;
		internal float elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool playing = true;
		internal bool killed;

		internal abstract bool TargetGone { get; }
		internal abstract void Render(float time);

		public void Pause() { playing = false; }

		/// <summary>
		/// includeDelay and changeDelayTo are ignored in this stub, which has no delays at all;
		/// DOTween uses them to replay or change a tween's delay.
		/// </summary>
		public void Restart(bool includeDelay = true, float changeDelayTo = -1)
		{
			elapsed = 0;
			playing = true;
			OnRestart();
			Render(0);
		}

		internal virtual void OnRestart() { }

		/// <summary>Advances the tween; returns false once it has completed.</summary>
		internal bool Step(float dt)
		{
			if (!playing)
				return true;
			elapsed += dt;
			if (duration <= 0)
			{
				Render(0);
				return false;
			}
			int loop = (int)(elapsed / duration);
			if (loops >= 0 && loop >= loops)
			{
				bool backwards = loopType == LoopType.Yoyo && loops % 2 == 0;
				Render(backwards ? 0 : duration);
				return false;
			}
			float local = elapsed - loop * duration;
			Render(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local);
			return true;
		}

		internal float Eased(float t)
		{
			return ease == Ease.OutQuad ? -t * (t - 2) : t;
		}
	}

	public sealed class Tweener : Tween
	{
		private readonly UnityEngine.Object target;
		private readonly Action begin;
		private readonly Action<float> apply;
		private bool begun;

		internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.begin = begin;
			this.apply = apply;
		}

		internal override bool TargetGone { get { return target == null; } }

		internal override void Render(float time)
		{
			if (TargetGone)
				return;
			if (!begun)
			{
				begun = true;
				begin();
			}
			apply(Eased(duration <= 0 ? 1 : Math.Min(1, time / duration)));
		}
	}

	public sealed class Sequence : Tween
	{
		private readonly List<KeyValuePair<float, Tween>> tweens = new List<KeyValuePair<float, Tween>>();
		private readonly List<KeyValuePair<float, Action>> callbacks = new List<KeyValuePair<float, Action>>();
		private float end;
		private float rendered = -1;

		internal Sequence() { ease = Ease.Linear; }

		internal override bool TargetGone { get { return false; } }

		public Sequence Append(Tween t) { return Insert(end, t); }

		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.active.Remove(t);
			tweens.Add(new KeyValuePair<float, Tween>(atPosition, t));
			end = Math.Max(end, atPosition + t.duration);
			duration = end;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			end += interval;
			duration = end;
			return this;
		}

		public Sequence AppendCallback(Action callback)
		{
			callbacks.Add(new KeyValuePair<float, Action>(end, callback));
			return this;
		}

		/// <summary>
		/// Time goes to children without Eased, so SetEase on a Sequence has no effect in this
		/// stub, whereas DOTween applies a Sequence's ease across its whole timeline.
		/// </summary>
		internal override void Render(float time)
		{
			foreach (var t in tweens)
				if (time >= t.Key && !t.Value.TargetGone)
					t.Value.Render(time - t.Key);
			foreach (var c in callbacks)
				if (c.Key <= time && c.Key > rendered)
					c.Value();
			rendered = time;
		}

		internal override void OnRestart() { rendered = -1; }
	}

	public static class DOTween
	{
		internal static readonly List<Tween> active = new List<Tween>();

		public static Sequence Sequence()
		{
			var s = new Sequence();
			active.Add(s);
			return s;
		}

		internal static Tweener To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			T start = default(T);
			var t = new Tweener(target, duration, () => start = get(), f => set(lerp(start, endValue, f)));
			active.Add(t);
			return t;
		}

		internal static void Step(float dt)
		{
			foreach (var t in active.ToArray())
			{
				if (!active.Contains(t))
					continue;
				if (t.TargetGone || !t.Step(dt))
					active.Remove(t);
			}
		}

		internal static void KillAll() { active.Clear(); }
	}

	public static class TweenExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		private static Color WithAlpha(Color c, float a) { return new Color(c.r, c.g, c.b, a); }

		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
		{
			return DOTween.To(r, () => r.color.a, a => r.color = WithAlpha(r.color, a), endValue, duration, Lerp);
		}

		public static Tweener DOFade(this Graphic g, float endValue, float duration)
		{
			return DOTween.To(g, () => g.color.a, a => g.color = WithAlpha(g.color, a), endValue, duration, Lerp);
		}

		public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
		{
			return DOTween.To(r, () => r.color, c => r.color = c, endValue, duration, Color.Lerp);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.To(t, () => t.localPosition, p => t.localPosition = p, endValue, duration, Vector3.Lerp);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return DOTween.To(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue, duration, Lerp);
		}

		public static Tweener DOMoveX(this Transform t, float endValue, float duration)
		{
			return DOTween.To(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration, Lerp);
		}

		public static Tweener DOMoveY(this Transform t, float endValue, float duration)
		{
			return DOTween.To(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, duration, Lerp);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.To(t, () => t.localScale, s => t.localScale = s, endValue, duration, Vector3.Lerp);
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration)
		{
			return t.DOScale(Vector3.one * endValue, duration);
		}

		/// <summary>Moves along the straight segments from the start through each waypoint, at even speed per segment.</summary>
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			// pathType, pathMode, resolution and gizmoColor are ignored in this stub, so
			// CatmullRom still moves along straight segments, whereas DOTween bends such a path
			// into a curve.
			return DOTween.To(t, () => t.position, p => t.position = p, path[path.Length - 1], duration, (start, end, f) =>
			{
				var points = new List<Vector3> { start };
				points.AddRange(path);
				float scaled = f * (points.Count - 1);
				int segment = Math.Min((int)scaled, points.Count - 2);
				return Vector3.Lerp(points[segment], points[segment + 1], scaled - segment);
			});
		}

		public static Tweener DOValue(this Slider s, float endValue, float duration)
		{
			return DOTween.To(s, () => s.value, v => s.value = v, endValue, duration, Lerp);
		}

		private static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
	}
}
