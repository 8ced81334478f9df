using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Builds the tower's floors from the tower layout as the player climbs, and removes those left below.
	/// </summary>
	public class LevelGenerator : MonoBehaviour, IFloorProvider
	{
		private readonly LinkedList<Floor> _floors = new LinkedList<Floor>();

		public event Action<Floor> FloorCreated;

		/// <summary>
		/// Height below which floors and pickups are removed.
		/// </summary>
		public float LowBound { get; private set; }

		public LinkedList<Floor> Floors
		{
			get { return _floors; }
		}
	}
}
