using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Turns tilt or touch input into the player's running, and jumps whenever the player stands on a floor.
	/// </summary>
	public class PlayerController : MonoBehaviour
	{
		private readonly TiltInput _tiltInput = new TiltInput();
		private readonly TouchInput _touchInput = new TouchInput();

		private PlayerMovement _movement;
		private AnimationCurve _simulatedInput;
		private float _simulationTime;
		private float _simulationStart;

		public float HorizontalControlFactor { get; set; } = 1f;

		public bool UseTouchInput { get; set; }

		/// <summary>
		/// While set, the device's input is ignored (a simulated input still plays).
		/// </summary>
		public bool IsControlFrozen { get; set; }

		/// <summary>
		/// The device's input (or the simulated one) from -1 (left) to 1 (right), frozen or not.
		/// </summary>
		public float TiltInput
		{
			get
			{
				if (_simulatedInput != null)
				{
					return Mathf.Clamp(_simulatedInput.Evaluate((Time.time - _simulationStart) % _simulationTime / _simulationTime), -1f, 1f);
				}
				// Both are read so that the touch input keeps track of its fingers.
				float tilt = _tiltInput.HorizontalAxis;
				float touch = _touchInput.HorizontalAxis;
				return UseTouchInput ? touch : tilt;
			}
		}

		/// <summary>
		/// The steering the player follows, from -1 (left) to 1 (right).
		/// </summary>
		public float HorizontalAxis
		{
			get
			{
				float input = TiltInput;
				return IsControlFrozen && _simulatedInput == null ? 0f : input;
			}
		}

		/// <summary>
		/// Plays pInput instead of the device's input, over and over: the curve's keys from 0 to 1 span pTime seconds.
		/// </summary>
		public void SimulateInput(AnimationCurve pInput, float pTime)
		{
			_simulatedInput = pInput;
			_simulationTime = Mathf.Max(pTime, 0.01f);
			_simulationStart = Time.time;
		}

		public void StopSimulatingInput()
		{
			_simulatedInput = null;
		}

		protected void Awake()
		{
			_movement = GetComponent<PlayerMovement>();
		}

		protected void Update()
		{
			_movement.UseTouchControl = UseTouchInput;
			_movement.Move(Mathf.Clamp(HorizontalAxis * HorizontalControlFactor, -1f, 1f));
			if (_movement.IsOnFloor && !_movement.IsMovementFrozen)
			{
				_movement.Jump();
			}
		}
	}
}
