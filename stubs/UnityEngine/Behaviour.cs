// Part of the engine stand-in: a component that can be switched on and off.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool _enabled = true;

		// Changing it on an active object runs OnEnable/OnDisable.
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				Scheduler.OnEnabledChanged(this);
			}
		}

		// Sets the flag alone (a clone copies it before any message runs).
		internal void SetEnabledQuietly(bool pEnabled)
		{
			_enabled = pEnabled;
		}
	}
}
