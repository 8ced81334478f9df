using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Tells when the player reaches a milestone floor (every MilestoneFloorSpacing floors of the layout), by
	/// landing or flying past it: the milestone's number and the floor's height.
	/// </summary>
	public class MilestoneDetector : MonoBehaviour
	{
		public GameContext GameContext;

		private int _nextMilestone;
		private bool _isActive;

		public event Action<int, float> MilestoneReached;

		protected void Start()
		{
			GameContext.GameStarted += OnGameStarted;
			GameContext.GameEnded += OnGameEnded;
		}

		private void OnGameStarted()
		{
			_nextMilestone = GameContext.TowerLayout.StartFloor / GameContext.TowerLayout.MilestoneFloorSpacing + 1;
			// The empty layout has every floor at height 0.
			_isActive = !(GameContext.TowerLayout is EmptyTowerLayout);
		}

		private void OnGameEnded()
		{
			_isActive = false;
		}

		protected void Update()
		{
			if (!_isActive)
			{
				return;
			}
			ITowerLayout layout = GameContext.TowerLayout;
			float height = layout.GetHeightAtFloorLevel(_nextMilestone * layout.MilestoneFloorSpacing, false);
			if (GameContext.Player.Movement.Position.y >= height)
			{
				Debug.Log("Round: milestone, floor " + _nextMilestone * layout.MilestoneFloorSpacing);
				int milestone = _nextMilestone++;
				if (MilestoneReached != null)
				{
					MilestoneReached(milestone, height);
				}
			}
		}
	}
}
