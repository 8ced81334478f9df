// Stand-in for 2D Toolkit's sprite collection: maps sprite names to ids (no atlas is built).
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	/// <summary>
	/// Sprite names by id. A builder may list them; a name not listed gets the next id when first asked for.
	/// </summary>
	public string[] spriteNames;

	public int GetSpriteIdByName(string name)
	{
		if (spriteNames == null)
		{
			spriteNames = new string[0];
		}
		int id = Array.IndexOf(spriteNames, name);
		if (id < 0)
		{
			id = spriteNames.Length;
			Array.Resize(ref spriteNames, id + 1);
			spriteNames[id] = name;
		}
		return id;
	}
}
