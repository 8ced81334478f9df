// Stand-in for 2D Toolkit's text mesh: holds its text and style; sizes are estimated from the font's advances.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public tk2dFontData font;
	public Vector3 scale = Vector3.one;
	public float Spacing;
	public TextAnchor anchor = TextAnchor.LowerLeft;
	public Color color = Color.white;
	public Color color2 = Color.white;

	/// <summary>
	/// Width of the longest line of the text.
	/// </summary>
	public float TextLineWidth
	{
		get { return GetMeshDimensionsForString(text).x; }
	}

	/// <summary>
	/// Builds the mesh in 2D Toolkit; nothing is drawn here.
	/// </summary>
	public void Commit()
	{
	}

	/// <summary>
	/// Width of the longest line (characters times the font's average advance) and the line count, scaled.
	/// </summary>
	public Vector2 GetMeshDimensionsForString(string str)
	{
		string[] lines = (str ?? string.Empty).Split('\n');
		int longest = 0;
		foreach (string line in lines)
		{
			if (line.Length > longest)
			{
				longest = line.Length;
			}
		}
		return new Vector2(longest * GetAverageAdvance() * scale.x, lines.Length * scale.y);
	}

	private float GetAverageAdvance()
	{
		float total = 0f;
		int count = 0;
		if (font != null)
		{
			IEnumerable<tk2dFontChar> glyphs = font.useDictionary
				? (font.charDict != null ? font.charDict.Values : null)
				: font.chars;
			if (glyphs != null)
			{
				foreach (tk2dFontChar glyph in glyphs)
				{
					if (glyph != null && glyph.advance > 0f)
					{
						total += glyph.advance;
						count++;
					}
				}
			}
		}
		return count > 0 ? total / count : 1f;
	}
}
