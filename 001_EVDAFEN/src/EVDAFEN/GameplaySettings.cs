/*
 * Caches a run's start floor and collapse time, copied from the active profile and the
 * slower-collapse upgrade each time Update runs.
 */
namespace EVDAFEN
{
	public class GameplaySettings
	{
		public int StartFloor;
		public float CollapseTime;

		public GameplaySettings ()
		{
		}
		
		public void Update()
		{
			StartFloor = PlayerProfileRegistry.Instance.ActiveProfile.StartFloor;
			CollapseTime = ScriptableDatabase<TowerUpgradeDatabase>.Instance.GetUpgradeData<SlowerCollapseUpgradeData>().Seconds;
		}
	}
}
