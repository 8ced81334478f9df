/*
 * Stunt that records distinct floors landed on, by original level, from 1 up to FloorToReach plus
 * the tower's start floor. It completes once FloorToReach - 2 different floors are recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

public class TouchEveryFloorStunt : Stunt
{
	public int FloorToReach;
	Dictionary<int, bool> _touchedFloors;

	protected override void OnGameStarted()
	{
		_touchedFloors = new Dictionary<int, bool>();
		_gameContext.Player.Movement.LandedOnFloor += OnLanded;
	}

	protected override void OnGameEnded()
	{
		_gameContext.Player.Movement.LandedOnFloor -= OnLanded;

		_touchedFloors = null;
	}

	public override string GetFormattedName()
	{		
		int startFloor = PlayerProfileRegistry.Instance.ActiveProfile.StartFloor;
		return LanguageManager.Instance.GetText(NameStringId, FloorToReach + startFloor);
	}

	protected void OnLanded(Floor pFloor)
	{
		if(IsCompleted)
			return;

		int testFloor = pFloor.OriginalLevel;
		if(testFloor > FloorToReach + _gameContext.TowerLayout.StartFloor)
			return;
		if(testFloor < 1)
			return;

		// Keyed by level, so a repeat landing adds no entry; e.g. with FloorToReach 10, the stunt
		// completes on the 8th distinct floor.
		_touchedFloors[testFloor] = true;

		if(_touchedFloors.Count >= FloorToReach - 2)
		{
			Complete();
		}

	}
}
