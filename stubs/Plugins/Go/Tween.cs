// Stand-in for GoKit's Tween: moves one Transform's local position, rotation and scale over time.
using System;
using UnityEngine;

public class Tween : AbstractTween
{
	private readonly Transform _target;
	private readonly float _duration;
	private readonly float _delay;
	private readonly EaseType _easeType;
	private readonly TweenConfig.Property[] _properties;
	private readonly Vector3[] _startValues;
	private readonly Vector3[] _endValues;
	private readonly Action<AbstractTween> _onStart;
	private readonly Action<AbstractTween> _onComplete;
	private float _elapsed;
	private bool _started;

	/// <summary>
	/// The config is copied, so the caller may change and reuse it for the next tween.
	/// </summary>
	internal Tween(Transform pTarget, float pDuration, TweenConfig pConfig)
	{
		_target = pTarget;
		_duration = pDuration;
		_delay = pConfig.delay;
		_easeType = pConfig.easeType;
		IgnoresTimeScale = pConfig.propertyUpdateType == UpdateType.TimeScaleIndependentUpdate;
		_properties = pConfig.Properties.ToArray();
		_startValues = new Vector3[_properties.Length];
		_endValues = new Vector3[_properties.Length];
		_onStart = pConfig.OnStartHandler;
		_onComplete = pConfig.OnCompleteHandler;
	}

	internal Transform Target
	{
		get { return _target; }
	}

	internal bool IgnoresTimeScale { get; private set; }

	/// <summary>
	/// Set once the tween is finished or killed; it then never steps again.
	/// </summary>
	internal bool IsDone { get; set; }

	/// <summary>
	/// Advances the tween; returns true when it has finished or its target is gone.
	/// </summary>
	internal bool Step(float pDeltaTime)
	{
		if (IsDone || _target == null)
		{
			return true;
		}
		_elapsed += pDeltaTime * timeScale;
		if (_elapsed < _delay)
		{
			return false;
		}
		if (!_started)
		{
			_started = true;
			for (int i = 0; i < _properties.Length; i++)
			{
				_startValues[i] = GetValue(_properties[i].Kind);
				_endValues[i] = _properties[i].IsRelative ? _startValues[i] + _properties[i].EndValue : _properties[i].EndValue;
			}
			if (_onStart != null)
			{
				_onStart(this);
			}
			if (IsDone || _target == null)
			{
				return true;
			}
		}
		float t = _duration > 0f ? (_elapsed - _delay) / _duration : 1f;
		if (t < 1f)
		{
			float eased = GoEasing.Evaluate(_easeType, t);
			for (int i = 0; i < _properties.Length; i++)
			{
				SetValue(_properties[i].Kind, _startValues[i] + (_endValues[i] - _startValues[i]) * eased);
			}
			return false;
		}
		for (int i = 0; i < _properties.Length; i++)
		{
			SetValue(_properties[i].Kind, _endValues[i]);
		}
		IsDone = true;
		if (_onComplete != null)
		{
			_onComplete(this);
		}
		return true;
	}

	private Vector3 GetValue(TweenConfig.PropertyKind pKind)
	{
		switch (pKind)
		{
			case TweenConfig.PropertyKind.LocalPosition:
				return _target.localPosition;
			case TweenConfig.PropertyKind.LocalEulerAngles:
				return _target.localEulerAngles;
			default:
				return _target.localScale;
		}
	}

	private void SetValue(TweenConfig.PropertyKind pKind, Vector3 pValue)
	{
		switch (pKind)
		{
			case TweenConfig.PropertyKind.LocalPosition:
				_target.localPosition = pValue;
				break;
			case TweenConfig.PropertyKind.LocalEulerAngles:
				_target.localEulerAngles = pValue;
				break;
			default:
				_target.localScale = pValue;
				break;
		}
	}
}
