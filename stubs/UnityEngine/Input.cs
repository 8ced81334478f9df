// Part of the engine stand-in: device input, as the host sets it (Host.SetAcceleration, SetAxis, SetTouches, PressBack).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		private static Touch[] _touches = new Touch[0];
		private static bool _backPressed;
		private static bool _backDown;

		public static Vector3 acceleration { get; internal set; }

		public static int touchCount
		{
			get { return _touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return _touches[index];
		}

		// Unknown axes give 0.
		public static float GetAxis(string axisName)
		{
			float value;
			return _axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		// True for Escape during the one frame after Host.PressBack.
		public static bool GetKeyDown(KeyCode key)
		{
			return key == KeyCode.Escape && _backDown;
		}

		internal static void SetAxis(string pName, float pValue)
		{
			_axes[pName] = pValue;
		}

		internal static void SetTouches(Touch[] pTouches)
		{
			_touches = pTouches ?? new Touch[0];
		}

		internal static void PressBack()
		{
			_backPressed = true;
		}

		internal static void BeginFrame()
		{
			_backDown = _backPressed;
			_backPressed = false;
		}

		// As on a device: a touch is Began for one frame, then Stationary; an Ended or Canceled touch goes away.
		internal static void EndFrame()
		{
			_backDown = false;
			List<Touch> remaining = new List<Touch>();
			foreach (Touch touch in _touches)
			{
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					continue;
				Touch next = touch;
				next.phase = TouchPhase.Stationary;
				remaining.Add(next);
			}
			_touches = remaining.ToArray();
		}

		internal static void Reset()
		{
			_axes.Clear();
			_touches = new Touch[0];
			_backPressed = false;
			_backDown = false;
			acceleration = Vector3.zero;
		}
	}
}
