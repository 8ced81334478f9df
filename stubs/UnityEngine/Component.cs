// Part of the engine stand-in: a part of a GameObject; the lookups forward to its GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		// Set when the component is attached; a component never moves to another GameObject.
		internal GameObject Owner;

		public GameObject gameObject
		{
			get { return Owner; }
		}

		public Transform transform
		{
			get { return Owner.transform; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		internal override string GetName()
		{
			return Owner != null ? Owner.name : base.GetName();
		}

		internal override void SetName(string pName)
		{
			if (Owner != null)
				Owner.name = pName;
			else
				base.SetName(pName);
		}

		public T GetComponent<T>() where T : Component
		{
			return Owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return Owner.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return Owner.GetComponent(type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return Owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return Owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Owner.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName)
		{
			Owner.SendMessage(methodName);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Owner.BroadcastMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value)
		{
			Owner.SendMessage(methodName, value);
		}
	}
}
