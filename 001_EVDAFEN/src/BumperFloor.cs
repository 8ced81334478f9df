/*
 * Subscribes to its floor's landing event, then on each landing launches the player to maximum
 * jump height and plays "bump".
 */
using UnityEngine;

public class BumperFloor : SpecialFloorBehavior
{
	protected void Start()
	{
		_myFloor.PlayerLandedOn += OnPlayerLandedOn;
	}

	protected void OnDestroy()
	{
		if ((bool)_myFloor)
		{
			_myFloor.PlayerLandedOn -= OnPlayerLandedOn;
		}
	}

	protected void OnPlayerLandedOn(Player pPlayer)
	{
		pPlayer.Movement.JumpMaxHeight();
		PlayAnimation("bump");
	}
}
