using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// The setup of one game: the tower layout and the boosters chosen for it (those given for free marked).
	/// </summary>
	public class GameParameters
	{
		private readonly List<string> _enabledBoosters = new List<string>();
		private readonly List<string> _freeBoosters = new List<string>();

		public GameParameters(ITowerLayout pTowerLayout)
		{
			TowerLayout = pTowerLayout;
		}

		public ITowerLayout TowerLayout
		{
			get;
			private set;
		}

		public IEnumerable<string> EnabledBoosters
		{
			get { return _enabledBoosters; }
		}

		public bool HasEnabledBooster(string pBoosterId)
		{
			return _enabledBoosters.Contains(pBoosterId);
		}

		/// <summary>
		/// A free booster is not taken from the player's stock when the game starts.
		/// </summary>
		public bool IsBoosterFree(string pBoosterId)
		{
			return _freeBoosters.Contains(pBoosterId);
		}

		public void EnableBooster(string pBoosterId, bool pIsFree)
		{
			if (!_enabledBoosters.Contains(pBoosterId))
			{
				_enabledBoosters.Add(pBoosterId);
			}
			_freeBoosters.Remove(pBoosterId);
			if (pIsFree)
			{
				_freeBoosters.Add(pBoosterId);
			}
		}

		public void DisableBooster(string pBoosterId)
		{
			_enabledBoosters.Remove(pBoosterId);
			_freeBoosters.Remove(pBoosterId);
		}
	}
}
