/*
 * Implements the three hooks with empty bodies, so they do nothing.
 */
namespace EVDAFEN
{
	public class AndroidAchievementManager : AchievementManager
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
