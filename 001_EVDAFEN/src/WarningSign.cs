using EVDAFEN;
using UnityEngine;

/// <summary>
/// A sign with a short warning text that shows for a moment.
/// </summary>
public class WarningSign : MonoBehaviour
{
	private const float ShowTime = 2f;

	private tk2dTextMesh _text;

	protected void Awake()
	{
		_text = GetComponentInChildren<tk2dTextMesh>();
		gameObject.SetVisibleRecursively(false);
	}

	/// <summary>
	/// Sets the text that the next Show shows.
	/// </summary>
	public void Prepare(string pTextId)
	{
		if (_text == null)
			return;

		_text.text = LanguageManager.Instance.GetText(pTextId);
		_text.Commit();
	}

	public void Show()
	{
		CancelInvoke("Hide");
		gameObject.SetVisibleRecursively(true);
		Invoke("Hide", ShowTime);
	}

	private void Hide()
	{
		gameObject.SetVisibleRecursively(false);
	}
}
