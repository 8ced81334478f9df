// Part of the engine stand-in: an animation player holding clip states by name; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		// No clips are made here, so a new Animation holds none.
		private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

		public AnimationState this[string pName]
		{
			get
			{
				AnimationState state;
				return pName != null && _states.TryGetValue(pName, out state) ? state : null;
			}
		}

		public bool Play(string pAnimation)
		{
			return pAnimation != null && _states.ContainsKey(pAnimation);
		}
	}
}
