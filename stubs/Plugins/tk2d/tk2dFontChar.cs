// Stand-in for 2D Toolkit's glyph: how far the pen moves after it.
using System;

[Serializable]
public class tk2dFontChar
{
	public float advance;
}
