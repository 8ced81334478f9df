// Stand-in for Prime31 Etcetera's Android event object; the Raise methods answer a dialog as the native side would.
using System;
using UnityEngine;

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action<string> promptFinishedWithTextEvent;
	public static event Action<string, string> twoFieldPromptFinishedWithTextEvent;
	public static event Action promptCancelledEvent;

	/// <summary>
	/// Reports the text of the alert button that was pressed.
	/// </summary>
	public static void RaiseAlertButtonClicked(string pButton)
	{
		if (alertButtonClickedEvent != null)
		{
			alertButtonClickedEvent(pButton);
		}
	}

	public static void RaisePromptFinishedWithText(string pText)
	{
		if (promptFinishedWithTextEvent != null)
		{
			promptFinishedWithTextEvent(pText);
		}
	}

	public static void RaiseTwoFieldPromptFinishedWithText(string pTextOne, string pTextTwo)
	{
		if (twoFieldPromptFinishedWithTextEvent != null)
		{
			twoFieldPromptFinishedWithTextEvent(pTextOne, pTextTwo);
		}
	}

	public static void RaisePromptCancelled()
	{
		if (promptCancelledEvent != null)
		{
			promptCancelledEvent();
		}
	}
}
