using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

/// <summary>
/// The player character: its game, its controller, movement, pickup collector, body sprite and powers.
/// </summary>
public class Player : MonoBehaviour
{
	public GameContext GameContext;

	private readonly List<Power> _activePowers = new List<Power>();

	public PlayerController Controller { get; private set; }

	public PlayerMovement Movement { get; private set; }

	public PlayerPickupCollector PickupCollector { get; private set; }

	public PlayerBodySprite Sprite { get; private set; }

	/// <summary>
	/// The powers switched on and not yet off.
	/// </summary>
	public IEnumerable<Power> ActivePowers
	{
		get { return _activePowers; }
	}

	protected void Awake()
	{
		Controller = GetComponent<PlayerController>();
		Movement = GetComponent<PlayerMovement>();
		PickupCollector = GetComponent<PlayerPickupCollector>();
		Sprite = GetComponentInChildren<PlayerBodySprite>();
		GameContext.PowerSwitchedOn += OnPowerSwitchedOn;
		GameContext.PowerSwitchedOff += OnPowerSwitchedOff;
	}

	private void OnPowerSwitchedOn(Power pPower)
	{
		if (!_activePowers.Contains(pPower))
		{
			_activePowers.Add(pPower);
			Debug.Log("Round: " + pPower.GetType().Name + " on");
		}
	}

	private void OnPowerSwitchedOff(Power pPower)
	{
		if (_activePowers.Remove(pPower))
		{
			Debug.Log("Round: " + pPower.GetType().Name + " off");
		}
	}
}
