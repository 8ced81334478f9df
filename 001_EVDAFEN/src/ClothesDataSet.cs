/*
 * Asset holding a batch of clothing colour entries, which ClothesDatabase.PostLoad sorts by slot.
 */
using UnityEngine;

public class ClothesDataSet : ScriptableObject {
	public ClothesDatabase.ClothingColorData[] Items;
}
