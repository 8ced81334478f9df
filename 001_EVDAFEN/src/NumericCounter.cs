using UnityEngine;

/// <summary>
/// Shows a number on the text mesh of its object and refreshes it when the number changes.
/// </summary>
public abstract class NumericCounter : MonoBehaviour
{
	private tk2dTextMesh _textMesh;
	private int _shownValue;
	private bool _hasShownValue;

	protected abstract int Value { get; }

	protected void Awake()
	{
		_textMesh = GetComponent<tk2dTextMesh>();
	}

	protected void Update()
	{
		if (_textMesh == null)
			return;

		int value = Value;
		if (_hasShownValue && value == _shownValue)
			return;

		_shownValue = value;
		_hasShownValue = true;
		_textMesh.text = value.ToString();
		_textMesh.Commit();
	}
}
