// Stand-in for GoKit's TweenConfig: the fluent description of what a tween animates and how.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only local position, local Euler angles and local scale can be animated here, as the three kinds
/// below. GoKit's config offers more properties, such as world position, rotation and colours.
/// </summary>
public class TweenConfig
{
	internal enum PropertyKind
	{
		LocalPosition,
		LocalEulerAngles,
		Scale
	}

	internal struct Property
	{
		public PropertyKind Kind;
		public Vector3 EndValue;
		public bool IsRelative;
	}

	public float delay;
	public EaseType easeType = EaseType.Linear;
	public UpdateType propertyUpdateType = UpdateType.Update;

	internal readonly List<Property> Properties = new List<Property>();
	internal Action<AbstractTween> OnStartHandler;
	internal Action<AbstractTween> OnCompleteHandler;

	public TweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return AddProperty(PropertyKind.LocalPosition, endValue, isRelative);
	}

	public TweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false)
	{
		return AddProperty(PropertyKind.LocalEulerAngles, endValue, isRelative);
	}

	public TweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return AddProperty(PropertyKind.Scale, endValue, isRelative);
	}

	public TweenConfig scale(float endValue, bool isRelative = false)
	{
		return AddProperty(PropertyKind.Scale, new Vector3(endValue, endValue, endValue), isRelative);
	}

	public TweenConfig setEaseType(EaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public TweenConfig onStart(Action<AbstractTween> onStart)
	{
		OnStartHandler = onStart;
		return this;
	}

	public TweenConfig onComplete(Action<AbstractTween> onComplete)
	{
		OnCompleteHandler = onComplete;
		return this;
	}

	private TweenConfig AddProperty(PropertyKind pKind, Vector3 pEndValue, bool pIsRelative)
	{
		Properties.Add(new Property { Kind = pKind, EndValue = pEndValue, IsRelative = pIsRelative });
		return this;
	}
}
