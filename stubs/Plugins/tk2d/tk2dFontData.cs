// Stand-in for 2D Toolkit's font data: glyph advances by character (no glyph images).
using System.Collections.Generic;
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
	public bool useDictionary;
	public Dictionary<int, tk2dFontChar> charDict;
	public tk2dFontChar[] chars;
	public Material material;

	/// <summary>
	/// No kerning pairs are kept.
	/// </summary>
	public float GetKerning(int c0, int c1)
	{
		return 0f;
	}
}
