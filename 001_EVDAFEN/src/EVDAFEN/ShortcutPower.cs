/*
 * Lifts the player a number of floors. SwitchOn turns the floor count into a target height, turns
 * off gravity, applies this power's control and camera values and may lay coins along the way.
 * Update then eases the upward speed toward the set speed each frame until the player reaches the
 * target. SwitchOff gives gravity back, caps the leftover rise and restores control and camera.
 * Subclasses can override SwitchOn and Update, and they can hold the climb through
 * _suppressMovement.
 */
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// A power that carries the player up the tower to a target height (rocket, umbrella): pHeight floors up at
	/// pSpeed world units a second, optionally past a column of coins.
	/// </summary>
	public class ShortcutPower : Power
	{
		private const float CoinSpacing = 6f;
		private const float FirstCoinDistance = 20f;

		public float SoftOffset;
		public float HorizontalControlFactor;

		protected Player _player;
		protected bool _suppressMovement;
		protected float _targetHeight;

		private float _speed;

		protected void Awake()
		{
			PowerType = PowerType.Movement;
		}

		public virtual void SwitchOn(Player pPlayer, float pHeight, float pSpeed, bool pMediumMagnet, bool pSpawnCoins)
		{
			_player = pPlayer;
			_speed = pSpeed;
			ITowerLayout layout = pPlayer.GameContext.TowerLayout;
			// The spacing between floors 0 and 1 turns pHeight from floors into world units. For
			// example, a spacing of 10 with pHeight 5 from y 3 gives a target of 53.
			float floorHeight = layout.GetHeightAtFloorLevel(1, true) - layout.GetHeightAtFloorLevel(0, true);
			float startHeight = pPlayer.Movement.Position.y;
			_targetHeight = startHeight + pHeight * floorHeight;

			transform.parent = pPlayer.transform;
			transform.localPosition = Vector3.zero;
			SwitchOn(pPlayer.GameContext);
			pPlayer.Movement.HasGravity = false;
			pPlayer.Controller.HorizontalControlFactor = HorizontalControlFactor;
			pPlayer.GameContext.TrackingCamera.SoftOffset = SoftOffset;

			if (pSpawnCoins)
			{
				// Coins start 20 units above the start and follow every 6 units while below the
				// target. From 0 with a target of 50, that gives coins at 20, 26, 32, 38 and 44.
				for (float y = startHeight + FirstCoinDistance; y < _targetHeight; y += CoinSpacing)
				{
					pPlayer.GameContext.PickupGenerator.GenerateCoin(new Vector2(0f, y));
				}
			}
		}

		protected virtual void Update()
		{
			if (_player == null || _suppressMovement || _player.GameContext.IsPaused)
			{
				return;
			}

			PlayerMovement movement = _player.Movement;
			if (movement.IsOnFloor)
			{
				// Off the floor, or the movement keeps the player standing on it.
				movement.Position += new Vector2(0f, 0.2f);
			}
			// A factor of deltaTime * 2 moves the vertical speed part of the way toward _speed
			// each frame, so the climb speeds up smoothly.
			movement.Velocity = new Vector2(movement.Velocity.x, Mathf.Lerp(movement.Velocity.y, _speed, Time.deltaTime * 2f));
			if (movement.Position.y >= _targetHeight)
			{
				SwitchOff();
			}
		}

		public override void SwitchOff()
		{
			if (_player != null)
			{
				PlayerMovement movement = _player.Movement;
				movement.HasGravity = true;
				movement.IsAnimationFrozen = false;
				// The upward speed is cut to at most the jump speed, so the player leaves the
				// power rising no faster than a jump.
				movement.Velocity = new Vector2(movement.Velocity.x, Mathf.Min(movement.Velocity.y, movement.JumpSpeed));
				_player.Controller.HorizontalControlFactor = 1f;
				_player.GameContext.TrackingCamera.SoftOffset = 0f;
				_player = null;
			}
			base.SwitchOff();
		}
	}
}
