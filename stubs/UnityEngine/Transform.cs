// Part of the engine stand-in: position, rotation and scale of a GameObject, and its place in the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> Children = new List<Transform>();

		private Vector3 _localPosition = Vector3.zero;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;
		private Transform _parent;

		internal Transform()
		{
		}

		internal Transform ParentRaw
		{
			get { return _parent; }
		}

		internal Transform Root
		{
			get { return _parent == null ? this : _parent.Root; }
		}

		// Setting it keeps the world position, rotation and (roughly) scale.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (ReferenceEquals(value, _parent))
					return;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = LossyScale;
				bool wasLive = Scheduler.IsLive(gameObject);
				SetParentQuietly(value);
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = _parent == null ? Vector3.one : _parent.LossyScale;
				_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				Scheduler.OnLiveChanged(gameObject, wasLive);
			}
		}

		// Links the parent alone, keeping the local values (used while cloning).
		internal void SetParentQuietly(Transform pParent)
		{
			if (_parent != null)
				_parent.Children.Remove(this);
			_parent = pParent;
			if (pParent != null)
				pParent.Children.Add(this);
		}

		public int childCount
		{
			get { return Children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, unlike
			// Unity, which throws UnityException.
			return Children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return Children.ToArray().GetEnumerator();
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		internal Vector3 LossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.LossyScale, _localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			// Turns by the shortest arc from +Z to the value. Unity instead sets rotation with
			// Quaternion.LookRotation, which keeps world up, so the two differ in roll when the
			// direction tilts up or down. A zero vector gives a half turn here; Unity gives
			// identity.
			set { rotation = FromToRotation(Vector3.forward, value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = FromToRotation(Vector3.right, value); }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, position);
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 inParent = _parent == null ? position : _parent.InverseTransformPoint(position);
			Vector3 local = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
			return new Vector3(Divide(local.x, _localScale.x), Divide(local.y, _localScale.y), Divide(local.z, _localScale.z));
		}

		// Moves along the object's own axes (Space.Self).
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				_localRotation = _localRotation * Quaternion.Euler(eulerAngles);
			else
				rotation = Quaternion.Euler(eulerAngles) * rotation;
		}

		private static float Divide(float pValue, float pBy)
		{
			return pBy == 0f ? 0f : pValue / pBy;
		}

		// The shortest rotation that turns pFrom into pTo.
		private static Quaternion FromToRotation(Vector3 pFrom, Vector3 pTo)
		{
			Vector3 to = pTo.normalized;
			Vector3 axis = new Vector3(pFrom.y * to.z - pFrom.z * to.y, pFrom.z * to.x - pFrom.x * to.z, pFrom.x * to.y - pFrom.y * to.x);
			float dot = Math.Clamp(pFrom.x * to.x + pFrom.y * to.y + pFrom.z * to.z, -1f, 1f);
			if (axis.magnitude < 1e-6f)
				return dot > 0f ? Quaternion.identity : Quaternion.AngleAxis(180f, Math.Abs(pFrom.y) < 0.9f ? Vector3.up : Vector3.right);
			return Quaternion.AngleAxis(MathF.Acos(dot) * 180f / MathF.PI, axis);
		}
	}
}
