/*
 * Contract that exposes two linked lists: all pickups and the coin pickups.
 */
using System.Collections.Generic;

namespace EVDAFEN
{
	public interface IPickupProvider
	{
		LinkedList<Pickup> Pickups { get; }

		LinkedList<CoinPickup> CoinPickups { get; }
	}
}
