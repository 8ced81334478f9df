using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Lays out the coins of a coin pattern for the pickup generator.
	/// </summary>
	public class CoinPatternSpawner : MonoBehaviour
	{
		public PickupGenerator PickupGenerator;
		public ParticleSystem SpawnEffectPrefab;

		public void SpawnPattern(CoinPattern pPattern, Vector2 pPosition, float pDelay)
		{
			throw new NotImplementedException("issue #4");
		}
	}
}
