using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Coins laid out on a floor: offsets from the floor's centre, given as x, y pairs.
	/// </summary>
	public class CoinFormation
	{
		private readonly Vector2[] _positions;

		public CoinFormation(float pProbability, float[] pPositions)
		{
			Probability = pProbability;
			_positions = new Vector2[pPositions.Length / 2];
			for (int i = 0; i < _positions.Length; i++)
			{
				_positions[i] = new Vector2(pPositions[2 * i], pPositions[2 * i + 1]);
			}
		}

		public float Probability { get; private set; }

		public IEnumerable<Vector2> Positions
		{
			get { return _positions; }
		}
	}
}
