// Part of the engine stand-in: a scene object holding a Transform and other components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Transform first, then the others in the order they were added.
		internal readonly List<Component> Components = new List<Component>();
		// A prefab or asset: never part of the scene (see CreateAsset).
		internal bool IsAsset;
		// Set on a root by DontDestroyOnLoad.
		internal bool KeepOnLoad;

		private readonly Transform _transform;
		private bool _active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		private GameObject(string pName, bool pIsAsset)
		{
			this.name = pName;
			IsAsset = pIsAsset;
			_transform = new Transform();
			Attach(_transform);
			if (!pIsAsset)
				Scheduler.Objects.Add(this);
		}

		// A prefab/asset object: not updated, not found, not destroyed by LoadLevel, no messages ever run on it.
		internal static GameObject CreateAsset(string pName)
		{
			return new GameObject(pName, true);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public int layer { get; set; }

		public bool activeSelf
		{
			get { return _active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = _transform.ParentRaw;
				return _active && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (_active == value)
				return;
			bool wasLive = Scheduler.IsLive(this);
			_active = value;
			Scheduler.OnLiveChanged(this, wasLive);
		}

		// Sets the flag alone (a clone copies it before any message runs).
		internal void SetActiveQuietly(bool pActive)
		{
			_active = pActive;
		}

		internal void Attach(Component pComponent)
		{
			pComponent.Owner = this;
			Components.Add(pComponent);
			if (pComponent is MonoBehaviour)
				Scheduler.Behaviours.Add((MonoBehaviour)pComponent);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Adds the [RequireComponent] types first when missing; Awake and OnEnable run at once on an active scene object.
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (require.Required != null && !require.Required.IsAbstract && GetComponent(require.Required) == null)
					AddComponent(require.Required);
			Component component = (Component)Activator.CreateInstance(componentType, true);
			Attach(component);
			Scheduler.OnComponentAdded(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in Components)
				if (type.IsInstanceOfType(component))
					return component;
			return null;
		}

		// By class name (simple or full).
		public Component GetComponent(string type)
		{
			foreach (Component component in Components)
				if (component.GetType().Name == type || component.GetType().FullName == type)
					return component;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in Components)
				if (component is T)
					found.Add((T)component);
			return found.ToArray();
		}

		// This object first, then its children depth first; inactive objects are skipped.
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			if (activeInHierarchy)
				CollectInChildren(found);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> pFound) where T : Component
		{
			foreach (Component component in Components)
				if (component is T)
					pFound.Add((T)component);
			foreach (Transform child in _transform.Children)
				if (child.gameObject.activeSelf)
					child.gameObject.CollectInChildren(pFound);
		}

		// The components of this object and of all its descendants.
		internal List<Component> GetComponentsInTree()
		{
			List<Component> found = new List<Component>(Components);
			foreach (Transform child in _transform.Children)
				found.AddRange(child.gameObject.GetComponentsInTree());
			return found;
		}

		public void SendMessage(string methodName)
		{
			Messages.SendMessage(this, methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Messages.SendMessage(this, methodName, value, true);
		}

		// SendMessage to this object and every active descendant.
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component component in GetComponentsInTree())
				if (component is Transform && component.gameObject.activeInHierarchy)
					received |= Messages.Deliver(component.gameObject, methodName, null, false);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// An active scene object by name, or by a path of names ("a/b").
		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return null;
			foreach (GameObject candidate in Scheduler.Objects)
			{
				if (candidate.name != parts[0] || !Scheduler.IsLive(candidate) || (name.StartsWith("/") && candidate.transform.ParentRaw != null))
					continue;
				GameObject found = FindPath(candidate, parts, 1);
				if (found != null)
					return found;
			}
			return null;
		}

		private static GameObject FindPath(GameObject pFrom, string[] pParts, int pIndex)
		{
			if (pIndex == pParts.Length)
				return pFrom;
			foreach (Transform child in pFrom.transform.Children)
			{
				GameObject found = child.gameObject.name == pParts[pIndex] && child.gameObject.activeSelf
					? FindPath(child.gameObject, pParts, pIndex + 1) : null;
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
