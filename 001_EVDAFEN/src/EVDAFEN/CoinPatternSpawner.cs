using System.Collections;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Lays out the coins of a coin pattern for the pickup generator, row by row from the bottom up. An entry's
	/// Level is its coin type (0 for x1, 1 for x2, 2 for x3).
	/// </summary>
	public class CoinPatternSpawner : MonoBehaviour
	{
		private const float RowDelay = 0.05f;

		public PickupGenerator PickupGenerator;
		public ParticleSystem SpawnEffectPrefab;

		public void SpawnPattern(CoinPattern pPattern, Vector2 pPosition, float pDelay)
		{
			pPattern.SortCoins();
			StartCoroutine(Spawn(pPattern, pPosition, pDelay));
		}

		private IEnumerator Spawn(CoinPattern pPattern, Vector2 pPosition, float pDelay)
		{
			if (pDelay > 0f)
			{
				yield return new WaitForSeconds(pDelay);
			}
			for (int i = 0; i < pPattern.Entries.Length; i++)
			{
				CoinPattern.Entry entry = pPattern.Entries[i];
				if (i > 0 && entry.Position.y > pPattern.Entries[i - 1].Position.y)
				{
					yield return new WaitForSeconds(RowDelay);
				}
				Vector2 position = pPosition + entry.Position;
				PickupGenerator.GenerateCoinWithValue(position, Mathf.Clamp(entry.Level + 1, 1, 3));
				if (SpawnEffectPrefab != null)
				{
					ParticleBurstManager.Instance.Burst(SpawnEffectPrefab, position);
				}
			}
		}
	}
}
