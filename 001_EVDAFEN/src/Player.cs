using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

/// <summary>
/// The player character: its game, its controller, movement, pickup collector, body sprite and powers.
/// </summary>
public class Player : MonoBehaviour
{
	private readonly List<Power> _activePowers = new List<Power>();

	public GameContext GameContext { get; private set; }

	public PlayerController Controller { get; private set; }

	public PlayerMovement Movement { get; private set; }

	public PlayerPickupCollector PickupCollector { get; private set; }

	public PlayerBodySprite Sprite { get; private set; }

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
	}
}
