// Part of the engine stand-in: one finger on the screen, as the host sets it.
namespace UnityEngine
{
	public struct Touch
	{
		public Touch(int pFingerId, TouchPhase pPhase, Vector2 pPosition)
		{
			fingerId = pFingerId;
			phase = pPhase;
			position = pPosition;
		}

		public int fingerId { get; }

		public TouchPhase phase { get; internal set; }

		public Vector2 position { get; }
	}
}
