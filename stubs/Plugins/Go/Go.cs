// Stand-in for GoKit's Go: starts and kills tweens and drives them once a frame through a hidden updater.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	private static readonly List<Tween> _tweens = new List<Tween>();
	private static GoUpdater _updater;

	/// <summary>
	/// Starts a tween on a Transform, or on the Transform of a Component or GameObject.
	/// </summary>
	public static Tween to(object target, float duration, TweenConfig config)
	{
		if (config == null)
		{
			throw new ArgumentNullException("config");
		}
		Transform transform = GetTransform(target);
		if (transform == null)
		{
			throw new ArgumentException("Go.to needs a live Transform, Component or GameObject", "target");
		}
		EnsureUpdater();
		Tween tween = new Tween(transform, duration, config);
		_tweens.Add(tween);
		return tween;
	}

	/// <summary>
	/// Removes every tween on the target's Transform without completing it.
	/// </summary>
	public static void killAllTweensWithTarget(object target)
	{
		// A destroyed Transform is still matched by reference.
		Transform transform = target as Transform ?? GetTransform(target);
		for (int i = _tweens.Count - 1; i >= 0; i--)
		{
			if ((object)_tweens[i].Target == (object)transform)
			{
				_tweens[i].IsDone = true;
				_tweens.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Called by the updater each frame with the scaled and the unscaled frame time.
	/// </summary>
	internal static void Advance(float pDeltaTime, float pRealDeltaTime)
	{
		// Callbacks may start or kill tweens, so step a copy of the list.
		foreach (Tween tween in _tweens.ToArray())
		{
			if (tween.Step(tween.IgnoresTimeScale ? pRealDeltaTime : pDeltaTime))
			{
				tween.IsDone = true;
				_tweens.Remove(tween);
			}
		}
	}

	private static Transform GetTransform(object pTarget)
	{
		if (pTarget is GameObject gameObject)
		{
			return gameObject != null ? gameObject.transform : null;
		}
		Component component = pTarget as Component;
		return component != null ? component.transform : null;
	}

	private static void EnsureUpdater()
	{
		// The updater is gone when the world was reset; the tweens of that world go with it.
		if (_updater == null)
		{
			_tweens.Clear();
			GameObject host = new GameObject("GoUpdater");
			UnityEngine.Object.DontDestroyOnLoad(host);
			_updater = host.AddComponent<GoUpdater>();
		}
	}
}
