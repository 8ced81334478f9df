using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Counts the postgame coin balance up to its new value; Completed is raised when it gets there.
	/// </summary>
	public class PostgameCoinsAnimation : MonoBehaviour
	{
		public tk2dTextMesh Text;
		public float Duration = 1.0f;

		public event Action Completed;

		private ScalarTweener _tweener = new ScalarTweener(ScalarTweener.TimescaleMode.Normal);
		private int _shown;
		private int _target;

		/// <summary>
		/// Shows pStartValue; pDelta is what the balance will rise by.
		/// </summary>
		public void ResetTo(int pStartValue, int pDelta)
		{
			_tweener.Stop();
			_target = pStartValue + pDelta;
			SetText(pStartValue);
		}

		public void AnimateTo(int pValue)
		{
			_target = pValue;
			_tweener.Start(_shown, pValue, Duration, EaseType.Linear);
		}

		/// <summary>
		/// Ends the count at its target without raising Completed.
		/// </summary>
		public void Stop()
		{
			if (_tweener.IsRunning)
			{
				_tweener.Stop();
				SetText(_target);
			}
		}

		private void Update()
		{
			if (!_tweener.IsRunning)
			{
				return;
			}

			_tweener.Update();
			SetText((int)_tweener.Value);

			if (!_tweener.IsRunning && Completed != null)
			{
				Completed();
			}
		}

		private void SetText(int pValue)
		{
			_shown = pValue;
			Text.text = TextUtility.FormatInteger(pValue);
			Text.Commit();
		}
	}
}
