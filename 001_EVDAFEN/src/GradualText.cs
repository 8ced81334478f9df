/*
 * Reveals a word-wrapped string on the sibling tk2dTextMesh one character at a time. Setting Text
 * wraps and stores the full string, resets the cursor and timer, and shows an empty prefix. Update
 * then advances the cursor as time passes, rewrites the visible prefix and raises AllVisible in
 * the frame the last character appears.
 */
using UnityEngine;
using EVDAFEN;
using System;

[RequireComponent(typeof(tk2dTextMesh))]
public class GradualText : MonoBehaviour 
{	
	public float MaximumWidth;
	public float LetterTimeInterval;

	public event Action AllVisible;

	protected tk2dTextMesh _textMesh;
	protected string _fullText;
	protected int _textCursor;
	protected float _timer;

	public string Text
	{
		get { return _fullText; }
		set { SetText(value); }
	}
	
	protected void Awake () 
	{
		_textMesh = GetComponent<tk2dTextMesh>();
	}
	
	protected void Update () 
	{
		if(string.IsNullOrEmpty(_fullText))
			return;
		
		if(_textCursor >= _fullText.Length)
			return;

		_timer += Time.deltaTime;

		bool changed = false;
		// Loops so that one long frame can reveal several letters, carrying the rest over; e.g. an
		// interval of 0.05 and a 0.12 s frame reveal two letters and keep 0.02.
		while(_timer >= LetterTimeInterval && _textCursor < _fullText.Length)
		{
			_timer -= LetterTimeInterval;
			changed = true;
			_textCursor++;
		}
		
		if(changed)
		{
			UpdateText();

			if(_textCursor >= _fullText.Length && AllVisible != null)
			{
				AllVisible();
			}
		}
	}

	protected void SetText(string pValue)
	{
		_fullText = tk2dExtensions.GetWordWrappedString(pValue, _textMesh, MaximumWidth);
		_textCursor = 0;
		_timer = 0f;
		UpdateText();	
	}

	protected void UpdateText()
	{
		_textMesh.text = _fullText.Substring(0, _textCursor);
		_textMesh.Commit();
	}
}
