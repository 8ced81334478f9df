using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Builds the tower's floors from the tower layout as the player climbs, and removes those left below.
	/// </summary>
	public class LevelGenerator : MonoBehaviour, IFloorProvider
	{
		private const int LabelSpacing = 10;

		public GameContext GameContext;

		/// <summary>
		/// How far above the player the floors are built.
		/// </summary>
		public float GenerateAbove = 60f;

		/// <summary>
		/// How far below the death line floors are kept.
		/// </summary>
		public float KeepBelowDeathLine = 10f;

		private readonly LinkedList<Floor> _floors = new LinkedList<Floor>();
		private readonly TowerPieceGeneratorCache _generators = new TowerPieceGeneratorCache();
		private readonly TowerSkinLoader _skinLoader = new TowerSkinLoader();
		private ITowerLayout _layout;
		private float _nextFloorHeight;

		public event Action<Floor> FloorCreated;

		/// <summary>
		/// Height below which floors and pickups are removed.
		/// </summary>
		public float LowBound { get; private set; }

		/// <summary>
		/// The floors in play, lowest first.
		/// </summary>
		public LinkedList<Floor> Floors
		{
			get { return _floors; }
		}

		/// <summary>
		/// Removes every floor and builds the first floors of the layout, from its start floor up.
		/// </summary>
		public void Restart(ITowerLayout pLayout)
		{
			while (_floors.First != null)
			{
				RecycleFirstFloor();
			}
			_layout = pLayout;
			_nextFloorHeight = pLayout.GetHeightAtFloorLevel(pLayout.StartFloor, false);
			LowBound = _nextFloorHeight - KeepBelowDeathLine;
			GenerateUpTo(_nextFloorHeight + GenerateAbove);
		}

		protected void Update()
		{
			if (_layout == null)
			{
				return;
			}
			GenerateUpTo(Mathf.Max(GameContext.Player.Movement.Position.y, GameContext.TrackingCamera.transform.position.y) + GenerateAbove);
			LowBound = Mathf.Max(LowBound, GameContext.RisingDeathLine.Height - KeepBelowDeathLine);
			while (_floors.First != null && _floors.First.Value.OriginalHeight < LowBound)
			{
				RecycleFirstFloor();
			}
		}

		private void GenerateUpTo(float pHeight)
		{
			while (_nextFloorHeight <= pHeight)
			{
				IFloorDescription description = _layout.GetFloorDescription(_nextFloorHeight);
				if (description.Width > 0)
				{
					CreateFloor(description, _nextFloorHeight);
				}
				_nextFloorHeight = _layout.GetNextFloorHeight(_nextFloorHeight);
			}
		}

		private void CreateFloor(IFloorDescription pDescription, float pHeight)
		{
			int level = _layout.GetFloorLevelAtHeight(pHeight);
			int segments = Mathf.Clamp(pDescription.Width, 2, _layout.FullWidthInSegments);
			float width = segments * _layout.SegmentBaseWidth;
			float halfTowerWidth = _layout.FullWidthInSegments * _layout.SegmentBaseWidth / 2f;

			NormalFloorDescription normal = pDescription as NormalFloorDescription;
			float left = normal != null && normal.Position.HasValue
				? normal.Position.Value
				: UnityEngine.Random.Range(-halfTowerWidth, halfTowerWidth - width);

			IFloorGenerator generator = GetGenerator(_layout.GetSkinAtHeight(pHeight));
			Floor floor = generator.GenerateFloor(segments, level % LabelSpacing == 0 ? level.ToString() : null);
			floor.transform.parent = transform;
			floor.Setup(GameContext, new Vector2(left, pHeight), width, generator.FloorSkin);
			pDescription.Decorate(floor);
			_floors.AddLast(floor);

			if (FloorCreated != null)
			{
				FloorCreated(floor);
			}
		}

		// The skin's generator; a skin that is not at hand (not yet downloaded) gives way to the base skin.
		private IFloorGenerator GetGenerator(string pSkinId)
		{
			TowerSkinManifest skin = _skinLoader.GetSkin(pSkinId) ?? BrandingManifest<IcyTowerBranding>.Instance.BaseTowerSkin;
			return _generators.Get(skin);
		}

		private void RecycleFirstFloor()
		{
			Floor floor = _floors.First.Value;
			_floors.RemoveFirst();
			floor.Generator.RecycleFloor(floor);
		}
	}
}
