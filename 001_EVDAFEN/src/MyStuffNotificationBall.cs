using EVDAFEN;
using UnityEngine;

/// <summary>
/// The badge on the MyStuff button that tells the player there is something new to get: it shows how many
/// shop items (clothes, hats, powerup levels) the active profile can afford, and hides when there are none.
/// </summary>
public class MyStuffNotificationBall : MonoBehaviour
{
	public tk2dTextMesh CountText;

	public void Refresh()
	{
		int count = CountAffordableItems(PlayerProfileRegistry.Instance.ActiveProfile);
		CountText.text = count.ToString();
		CountText.Commit();
		GameObjectUtility.SetVisibleRecursively(transform, count > 0);
	}

	public void Hide()
	{
		GameObjectUtility.SetVisibleRecursively(transform, false);
	}

	private static int CountAffordableItems(PlayerProfile pProfile)
	{
		int count = ScriptableDatabase<ClothesDatabase>.Instance.GetAffordableItemsCount(pProfile);
		foreach (HatDatabase.HatData hat in ScriptableDatabase<HatDatabase>.Instance.AvailableHats)
		{
			if (hat.AvailableInShop && !hat.Locked && string.IsNullOrEmpty(hat.OtherProductReference) && hat.LevelLock <= pProfile.PlayerLevel
				&& !pProfile.ClothingInventory.HasHat(hat.Id) && hat.GetCoinCost() <= pProfile.CoinBalance)
			{
				count++;
			}
		}
		foreach (PowerupDatabase.PowerupData powerup in ScriptableDatabase<PowerupDatabase>.Instance.Powerups)
		{
			if (powerup.HideUntilLevel <= pProfile.PlayerLevel
				&& powerup.GetCoinCostForLevel(pProfile.UpgradeInventory.GetLevel(powerup.UpgradeId)) <= pProfile.CoinBalance)
			{
				count++;
			}
		}
		return count;
	}
}
