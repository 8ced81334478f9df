using UnityEngine;

/// <summary>
/// A container the player drags vertically, down to MaximumOffset.
/// </summary>
public class DraggableContainer : MonoBehaviour
{
	public float MaximumOffset { get; set; }
}
