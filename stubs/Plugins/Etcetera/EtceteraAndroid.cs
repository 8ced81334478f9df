// Stand-in for Prime31 Etcetera's Android dialogs: no native dialog exists here, so each is logged.
public static class EtceteraAndroid
{
	/// <summary>
	/// Unlike the plugin, these dialogs never report a choice back, so answers come only from the
	/// Raise methods of EtceteraAndroidManager.
	/// </summary>
	public static void showAlert(string title, string message, string positiveButton)
	{
		UnityEngine.Debug.Log("EtceteraAndroid: alert \"" + title + "\": " + message + " [" + positiveButton + "]");
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		UnityEngine.Debug.Log("EtceteraAndroid: alert \"" + title + "\": " + message + " [" + positiveButton + "] [" + negativeButton + "]");
	}

	public static void showAlertPrompt(string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton)
	{
		UnityEngine.Debug.Log("EtceteraAndroid: prompt \"" + title + "\": " + message + " {" + promptHint + "=" + promptText + "} [" + positiveButton + "] [" + negativeButton + "]");
	}

	public static void showAlertPromptWithTwoFields(string title, string message, string promptHintOne, string promptTextOne, string promptHintTwo, string promptTextTwo, string positiveButton, string negativeButton)
	{
		UnityEngine.Debug.Log("EtceteraAndroid: prompt \"" + title + "\": " + message + " {" + promptHintOne + "=" + promptTextOne + ", " + promptHintTwo + "=" + promptTextTwo + "} [" + positiveButton + "] [" + negativeButton + "]");
	}
}
