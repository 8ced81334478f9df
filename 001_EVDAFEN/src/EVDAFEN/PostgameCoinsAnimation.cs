using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Counts the postgame coin balance up to its new value; Completed is raised when it gets there.
	/// </summary>
	public class PostgameCoinsAnimation : MonoBehaviour
	{
		public event Action Completed;

		public void ResetTo(int pStartValue, int pDelta)
		{
			throw new NotImplementedException("issue #6");
		}

		public void AnimateTo(int pValue)
		{
			throw new NotImplementedException("issue #6");
		}

		public void Stop()
		{
			throw new NotImplementedException("issue #6");
		}
	}
}
