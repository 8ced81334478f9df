using UnityEngine;

/// <summary>
/// A component that classifies a GameObject as a background piece.  It
/// is also used as a marker to indicate what 'type' of background piece
/// the object is.
/// </summary>
public class BackgroundPiece : MonoBehaviour
{
	/// <summary>
	/// Enumeration of the types of possible background piece.
	/// </summary>
	public enum BackgroundType
	{
		/// <summary>
		/// A basic background piece that is self-contained and appears between other Normal pieces.
		/// </summary>
		Normal,
		/// <summary>
		/// A special "transition" piece that acts as a pair with the'next' piece to implement a 'sloping' floor.
		/// </summary>
		TransitionUpwards,
		/// <summary>
		/// Refer to TransitionUpwards.  This is the opposite.
		/// </summary>
		TransitionDownwards,
		/// <summary>
		/// A special "throw away" background piece that is one half of a seam that can occur in the mountain.
		/// </summary>
		TwoPiece
	}

	public BackgroundType Type;

	public Transform OriginalPrefab;
}
