// Part of the engine stand-in: the base of every engine object (a destroyed object compares equal to null).
using System;

namespace UnityEngine
{
	public class Object
	{
		private string _name = "";

		// True once Destroy took effect.
		internal bool IsDestroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return _name;
		}

		internal virtual void SetName(string pName)
		{
			_name = pName;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object pOther)
		{
			return base.Equals(pOther);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private static bool IsNull(Object pObject)
		{
			return ReferenceEquals(pObject, null) || pObject.IsDestroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		// Takes effect at the end of the current frame (at once outside a frame).
		public static void Destroy(Object obj)
		{
			Scheduler.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (gameObject != null)
				gameObject.transform.Root.gameObject.KeepOnLoad = true;
		}
	}
}
