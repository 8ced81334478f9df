using System;
using UnityEngine;

/// <summary>
/// The tutorial's talking head: tweens in and speaks a text letter by letter (its GradualText), then
/// reports that it has finished; Hide tweens it out and silences it.
/// </summary>
public class TutorialTalkingHead : MonoBehaviour
{
	public GradualText Text;

	public event Action FinishedSpeaking;

	protected void Awake()
	{
		Text.AllVisible += OnAllVisible;
	}

	public void Speak(string pText)
	{
		Debug.Log("Says: " + pText);
		TransformBistate bistate = GetComponent<TransformBistate>();
		if (bistate != null)
		{
			bistate.TweenIn();
		}
		Text.Text = pText;
		if (string.IsNullOrEmpty(Text.Text))
		{
			OnAllVisible();
		}
	}

	public void Hide()
	{
		TransformBistate bistate = GetComponent<TransformBistate>();
		if (bistate != null)
		{
			bistate.TweenOut();
		}
		Text.Text = string.Empty;
	}

	private void OnAllVisible()
	{
		if (FinishedSpeaking != null)
		{
			FinishedSpeaking();
		}
	}
}
