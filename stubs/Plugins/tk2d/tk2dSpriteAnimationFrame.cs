// Stand-in for 2D Toolkit's animation frame: one sprite of a collection.
using System;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;

	public void CopyFrom(tk2dSpriteAnimationFrame source)
	{
		spriteCollection = source.spriteCollection;
		spriteId = source.spriteId;
	}
}
