/*
 * Kept GameObjects that pooled copies are parented under, one per name; a container is made on
 * first use and made again when the old one was destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	public static class PrefabPoolContainer
	{
		private static readonly Dictionary<string, GameObject> _containers = new Dictionary<string, GameObject>();

		public static GameObject Get(string pName)
		{
			GameObject container;
			// The engine's null check also holds for a container that was destroyed.
			if (!_containers.TryGetValue(pName, out container) || container == null)
			{
				container = new GameObject(pName);
				Object.DontDestroyOnLoad(container);
				_containers[pName] = container;
			}

			return container;
		}
	}
}
