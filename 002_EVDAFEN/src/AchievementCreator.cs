/*
 * Registers each achievement assigned in the inspector with the shared manager, replacing any with
 * the same id, then loads saved progress over them.
 */
using UnityEngine;
using EVDAFEN;

public class AchievementCreator : MonoBehaviour
{
	public Achievement[] achievements;

	public void CreateAchievements()
	{
		foreach(Achievement ach in achievements)
		{
			AchievementManager.Instance.Create(ach);
		}
		AchievementManager.Instance.Load();
	}
}
