/*
 * Another manager whose Init, Report and dialog hooks all have empty bodies.
 */
namespace EVDAFEN
{
	public class GameCenterAchievementManager : AchievementManager
	{
		protected override void Init()
		{
		}

		protected override void Report()
		{
		}

		public override void OpenAchievementDialog()
		{
		}
	}
}
