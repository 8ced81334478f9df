using System;
using UnityEngine;

/// <summary>
/// The tutorial's talking head: speaks a text and reports when it has finished.
/// </summary>
public class TutorialTalkingHead : MonoBehaviour
{
	public event Action FinishedSpeaking;

	public void Speak(string pText)
	{
		throw new NotImplementedException("issue #4");
	}

	public void Hide()
	{
		throw new NotImplementedException("issue #4");
	}
}
