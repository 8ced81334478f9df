using System;

namespace EVDAFEN
{
	/// <summary>
	/// A power that carries the player up the tower to a target height (rocket, umbrella).
	/// </summary>
	public class ShortcutPower : Power
	{
		public float SoftOffset;
		public float HorizontalControlFactor;

		protected Player _player;
		protected bool _suppressMovement;
		protected float _targetHeight;

		protected void Awake()
		{
			throw new NotImplementedException("issue #4");
		}

		public virtual void SwitchOn(Player pPlayer, float pHeight, float pSpeed, bool pMediumMagnet, bool pSpawnCoins)
		{
			throw new NotImplementedException("issue #4");
		}

		protected virtual void Update()
		{
			throw new NotImplementedException("issue #4");
		}
	}
}
