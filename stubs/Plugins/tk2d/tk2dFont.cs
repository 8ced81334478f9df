// Stand-in for 2D Toolkit's font object: holds the font data text meshes use.
using UnityEngine;

public class tk2dFont : MonoBehaviour
{
	public tk2dFontData data;
}
