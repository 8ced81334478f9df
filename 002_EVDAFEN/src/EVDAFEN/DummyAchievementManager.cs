/*
 * The manager that Instance creates; its hooks are empty, so saving only stores progress.
 */
namespace EVDAFEN
{
	public class DummyAchievementManager : AchievementManager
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
