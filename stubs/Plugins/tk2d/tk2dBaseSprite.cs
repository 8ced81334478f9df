// Stand-in for 2D Toolkit's sprite base: which sprite of which collection is shown, its tint and scale.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	// No art is named here: -1 until the code chooses a sprite by name.
	public int spriteId = -1;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	/// <summary>
	/// Looks the name up in this sprite's collection; 0 when it has none.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		return collection != null ? collection.GetSpriteIdByName(name) : 0;
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}

	/// <summary>
	/// Local bounds of a unit sprite under this sprite's scale.
	/// </summary>
	public Bounds GetBounds()
	{
		Bounds bounds = new Bounds();
		bounds.center = Vector3.zero;
		bounds.size = scale;
		return bounds;
	}
}
