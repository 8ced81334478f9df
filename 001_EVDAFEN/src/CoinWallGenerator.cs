/*
 * Spawns a coin pattern whenever a height milestone is reached. Milestone m draws a random reward
 * from database level m-1. If the player has an active ShortcutPower, the pattern is generated at
 * once at pHeight plus ShortcutPowerOffset. Otherwise it is generated after 0.2 seconds at pHeight
 * plus Offset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVDAFEN;

public class CoinWallGenerator : MonoBehaviour
{
	public MilestoneDetector MilestoneDetector;
	public PickupGenerator PickupGenerator;
	public float Offset;
	public float ShortcutPowerOffset;
	
	protected void Awake()
	{
		// Subscribes in Awake, so MilestoneDetector must be assigned before this component wakes.
		MilestoneDetector.MilestoneReached += OnMilestoneReached;
	}
	
	protected void OnMilestoneReached(int pMilestone, float pHeight)
	{
		CoinPatternRewardDatabase.RewardEntry reward = CoinPatternRewardDatabase.Instance.GetRandomEntryFromLevel(pMilestone - 1);
		if(reward != null)
		{
			bool isShortcutActive = false;
			foreach(Power p in MilestoneDetector.GameContext.Player.ActivePowers)
			{
				if(p is ShortcutPower)
				{
					isShortcutActive = true;
					break;
				}
			}
			
			if(isShortcutActive)
			{
				PickupGenerator.GenerateCoinPattern(new Vector2(0, pHeight + ShortcutPowerOffset), reward.Pattern);
			}
			else
			{
				// The target height is fixed now; the coroutine only waits 0.2 seconds before
				// generating at it.
				StartCoroutine(SpawnCoins(0.2f, reward.Pattern, pHeight + Offset));
			}
		}
	}
	protected IEnumerator SpawnCoins(float pDelay, CoinPattern pPattern, float pHeight)
	{
		yield return new WaitForSeconds(pDelay);
		PickupGenerator.GenerateCoinPattern(new Vector2(0, pHeight), pPattern);
	}
}
