using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Used to build a floor from individual separately-randomized pieces.
	/// </summary>
	public class FloorObjectBuilder
	{
		/// <summary>
		/// How wide a single segment is in world units.
		/// </summary>
		public float SegmentWidthInWorldUnits;

		/// <summary>
		/// Represents the distance in world units from the center to the
		/// left edge of the floor object.
		/// </summary>
		private float _leftOffset;

		private GameObject _buildingObject;

		private Floor _buildingFloor;

		private Transform _segmentParent;

		/// <summary>
		/// Creates a FloorObjectBuilder.
		/// </summary>
		public FloorObjectBuilder()
		{
			SegmentWidthInWorldUnits = 1f;
		}

		/// <summary>
		/// Starts a new floor.
		/// </summary>
		/// <param name="pRecycledFloor">The floor.  This should not be repurposed during building.</param>
		public void Begin(Floor pRecycledFloor)
		{
			_buildingObject = pRecycledFloor.gameObject;
			_buildingFloor = pRecycledFloor;
			_buildingFloor.ClearSegmentMetadata();
			_segmentParent = pRecycledFloor.ModelParent;
			_buildingObject.transform.localRotation = Quaternion.identity;
			_segmentParent.transform.localRotation = Quaternion.identity;
			_leftOffset = 0f;
		}

		/// <summary>
		/// Adds a random selection (could include any of the choices, or even
		/// empty space a certain part of the time) to this floor.
		/// </summary>
		/// <param name="pChoices">A set of options for this part of the floor.</param>
		/// <param name="pSegmentWidth">The width of the section, in segments.</param>
		public void AddRandom(Transform[] pChoices, int pSegmentWidth)
		{
			if (pChoices == null)
			{
				throw new ArgumentNullException("pChoices");
			}
			if (pChoices.Length < 1)
			{
				throw new ArgumentException("Must supply at least one choice of segment");
			}
			if (_buildingObject == null)
			{
				throw new InvalidOperationException("Begin has not been called");
			}
			int choice = UnityEngine.Random.Range(0, pChoices.Length);
			Add((Transform)UnityEngine.Object.Instantiate(pChoices[choice]), pSegmentWidth);
		}

		/// <summary>
		/// Adds a space that has no object (only an empty x-span).
		/// </summary>
		/// <param name="pSegmentWidth">The width of the empty space, in segments.</param>
		public void AddSpacing(int pSegmentWidth)
		{
			Add(null, pSegmentWidth);
		}

		/// <summary>
		/// Adds the given segment (or empty space if null/0) to this floor.
		/// </summary>
		/// <param name="pSegment">The segment to add to the floor.  (Note: will be reparented.)</param>
		/// <param name="pSegmentWidth">The width in segments of the segment to add to the floor.</param>
		public void Add(Transform pSegment, int pSegmentWidth)
		{
			if (pSegment != null)
			{
				pSegment.localRotation = Quaternion.identity;
				pSegment.parent = _segmentParent;
				pSegment.localPosition = new Vector3(_leftOffset, 0f, 0f);
				pSegment.gameObject.SetActive(true);
				_buildingFloor.AddSegment(pSegment.gameObject, pSegmentWidth);
			}
			else
			{
				_buildingFloor.AddSegment(null, pSegmentWidth);
			}
			_leftOffset += pSegmentWidth * SegmentWidthInWorldUnits;
		}

		/// <summary>
		/// Finishes changes to this floor and returns the fruit of our labors.
		/// </summary>
		/// <returns>The complete floor.</returns>
		public Floor End()
		{
			if (_buildingObject == null)
			{
				throw new InvalidOperationException("Begin has not been called");
			}
			float segmentOffset = 0f;
			foreach (Floor.SegmentMetadatum segmentMetadatum in _buildingFloor.SegmentMetadata)
			{
				if (segmentMetadatum.Segment != null)
				{
					segmentMetadatum.Segment.transform.localPosition = new Vector3(-_leftOffset / 2f + segmentOffset, 0f, 0f);
				}
				segmentOffset += segmentMetadatum.Width * SegmentWidthInWorldUnits;
			}
			Floor result = _buildingFloor;
			_buildingObject = null;
			_buildingFloor = null;
			return result;
		}
	}
}
