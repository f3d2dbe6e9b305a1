// Stands in for the HOTween tween library (Holoville.HOTween): tweens members of any target by reflection in game time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween
{
	/// <summary>
	/// Only three of HOTween's ease types exist here.
	/// </summary>
	public enum EaseType { EaseOutQuad, EaseOutSine, EaseOutBack }

	public class TweenParms
	{
		internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string propName, object endValue) { props.Add(new KeyValuePair<string, object>(propName, endValue)); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Delay(float delay) { this.delay = delay; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}

	public class Tweener
	{
		internal object target;
		internal TweenParms parms;
		float duration, elapsed;
		object[] starts;

		internal Tweener(object target, float duration, TweenParms parms) { this.target = target; this.duration = duration; this.parms = parms; }

		// Advances by dt; true when finished.
		internal bool update(float dt)
		{
			elapsed += dt;
			if (elapsed < parms.delay)
				return false;
			if (starts == null)
			{
				starts = new object[parms.props.Count];
				for (int i = 0; i < starts.Length; i++)
					starts[i] = get(parms.props[i].Key);
			}
			float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - parms.delay) / duration);
			float e = ease(t);
			for (int i = 0; i < starts.Length; i++)
				set(parms.props[i].Key, lerp(starts[i], parms.props[i].Value, e));
			return t >= 1;
		}

		float ease(float t)
		{
			switch (parms.ease)
			{
				case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
				case EaseType.EaseOutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
				default: return -t * (t - 2);
			}
		}

		static object lerp(object a, object b, float t)
		{
			if (b is Vector3) { Vector3 v = (Vector3)a; return v + ((Vector3)b - v) * t; }
			if (b is Color) { Color c = (Color)a, d = (Color)b; return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t); }
			if (b is int) return (int)Math.Round((int)a + ((int)b - (int)a) * t);
			// Only Vector3, Color, int and values that Convert.ToSingle accepts are tweened here,
			// while HOTween also tweens other types, such as Vector2, Quaternion and string,
			// through its plugins.
			float f = Convert.ToSingle(a);
			return f + (Convert.ToSingle(b) - f) * t;
		}

		object get(string name)
		{
			PropertyInfo p = target.GetType().GetProperty(name);
			return p != null ? p.GetValue(target) : target.GetType().GetField(name).GetValue(target);
		}

		void set(string name, object value)
		{
			PropertyInfo p = target.GetType().GetProperty(name);
			if (p != null)
				p.SetValue(target, value);
			else
				target.GetType().GetField(name).SetValue(target, value);
		}
	}

	public static class HOTween
	{
		static List<Tweener> tweens = new List<Tweener>();
		static GameObject updater;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (updater == null)
			{
				updater = new GameObject("HOTween");
				updater.AddComponent<HOTweenUpdater>();
				UnityEngine.Object.DontDestroyOnLoad(updater);
			}
			Tweener tweener = new Tweener(target, duration, parms);
			tweens.Add(tweener);
			return tweener;
		}

		public static Tweener To(object target, float duration, string propName, object endValue)
		{
			return To(target, duration, new TweenParms().Prop(propName, endValue));
		}

		public static int Kill(object target)
		{
			return tweens.RemoveAll(t => t.target == target);
		}

		internal static void update(float dt)
		{
			foreach (Tweener t in tweens.ToArray())
			{
				if (!tweens.Contains(t))
					continue;
				if (t.target is UnityEngine.Object o && o == null)
				{
					tweens.Remove(t);
					continue;
				}
				if (t.update(dt))
				{
					tweens.Remove(t);
					if (t.parms.onComplete != null)
						t.parms.onComplete();
				}
			}
		}
	}

	class HOTweenUpdater : MonoBehaviour
	{
		void Update()
		{
			HOTween.update(Time.deltaTime);
		}
	}
}
