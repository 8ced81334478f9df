using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// A tower layout that decorates an existing layout WITH scripted tutorial floors.
	/// </summary>
	public class TutorialTowerLayout : ITowerLayout
	{
		/// <summary>
		/// Directive (or lack thereof) for a scripted floor.
		/// </summary>
		private struct ScriptedFloor
		{
			/// <summary>
			/// Position, in segments, to place the floor.
			/// </summary>
			public int Position;

			/// <summary>
			/// Width, in segments, of the floor to place (or zero).
			/// </summary>
			public int Width;

			/// <summary>
			/// Indicates if we are to place a pile of coins on this floor (if the above is empty).
			/// </summary>
			public bool CoinPile;

			/// <summary>
			/// Constructs a scripted floor directive.
			/// </summary>
			public ScriptedFloor(int pos, int w, bool pile = false)
			{
				Position = pos;
				Width = w;
				CoinPile = pile;
			}

			/// <summary>
			/// Scripted floor directive for a missing floor.
			/// </summary>
			public static readonly ScriptedFloor Missing = new ScriptedFloor(0, 0);

			/// <summary>
			/// Scripted floor directive for a random floor.
			/// </summary>
			public static readonly ScriptedFloor Random = new ScriptedFloor(-1, -1);
		}

		private ITowerLayout _baseLayout;

		/// <summary>
		/// All scripted floors.
		/// </summary>
		private readonly ScriptedFloor[] _scriptedFloors = new ScriptedFloor[24]
		{
			ScriptedFloor.Missing,
			ScriptedFloor.Missing,
			new ScriptedFloor(6, 8),
			new ScriptedFloor(0, 12),
			new ScriptedFloor(12, 8),
			new ScriptedFloor(8, 8),
			new ScriptedFloor(4, 10),
			new ScriptedFloor(0, 7),
			new ScriptedFloor(14, 6, pile: true),
			ScriptedFloor.Random,
			ScriptedFloor.Random,
			new ScriptedFloor(0, 8),
			new ScriptedFloor(4, 8),
			new ScriptedFloor(5, 10),
			new ScriptedFloor(13, 7),
			new ScriptedFloor(0, 6, pile: true),
			new ScriptedFloor(0, 10),
			new ScriptedFloor(8, 9),
			new ScriptedFloor(14, 4),
			new ScriptedFloor(2, 9),
			new ScriptedFloor(12, 8),
			new ScriptedFloor(0, 8),
			new ScriptedFloor(14, 6),
			new ScriptedFloor(2, 6)
		};

		/// <summary>
		/// Constructor for an instance of tower layout utilizing a base layout.
		/// </summary>
		public TutorialTowerLayout(ITowerLayout pBaseLayout)
		{
			_baseLayout = pBaseLayout;
		}

		public int StartFloor
		{
			get
			{
				return _baseLayout.StartFloor;
			}
			set
			{
				_baseLayout.StartFloor = value;
			}
		}

		public string GetSkinAtHeight(float pHeight)
		{
			return _baseLayout.GetSkinAtHeight(pHeight);
		}

		public IFloorDescription GetFloorDescription(float pHeight)
		{
			int scriptIndex = GetFloorLevelAtHeight(pHeight) - 1;
			if (scriptIndex >= 0 && scriptIndex < _scriptedFloors.Length)
			{
				ScriptedFloor scriptedFloor = _scriptedFloors[scriptIndex];
				if (scriptedFloor.Width == 0)
				{
					return MissingFloorDescription.StaticInstance;
				}
				if (scriptedFloor.Width < 0)
				{
					return _baseLayout.GetFloorDescription(pHeight);
				}
				return new NormalFloorDescription(scriptedFloor.Width, (-FullWidthInSegments / 2 + scriptedFloor.Position) * SegmentBaseWidth);
			}
			return _baseLayout.GetFloorDescription(pHeight);
		}

		public bool GetCoinFormationForFloor(Floor pFloor, out CoinFormation pFormation)
		{
			int scriptIndex = pFloor.OriginalLevel - 1;
			if (scriptIndex >= 0 && scriptIndex < _scriptedFloors.Length)
			{
				if (_scriptedFloors[scriptIndex].CoinPile)
				{
					pFormation = new CoinFormation(0.9f, new float[6] { -1f, 0f, 1f, 0f, 0f, 2f });
					return true;
				}
				pFormation = null;
				return false;
			}
			return _baseLayout.GetCoinFormationForFloor(pFloor, out pFormation);
		}

		public bool GetPowerupForFloor(Floor pFloor)
		{
			return _baseLayout.GetPowerupForFloor(pFloor);
		}

		public int GetFloorLevelAtHeight(float pHeight)
		{
			return _baseLayout.GetFloorLevelAtHeight(pHeight);
		}

		public float GetNextFloorHeight(float pPreviousFloorHeight)
		{
			return _baseLayout.GetNextFloorHeight(pPreviousFloorHeight);
		}

		public float SegmentBaseWidth => _baseLayout.SegmentBaseWidth;

		public int FullWidthInSegments => _baseLayout.FullWidthInSegments;

		public int MilestoneFloorSpacing => _baseLayout.MilestoneFloorSpacing;

		public float CoinRowSpacing => _baseLayout.CoinRowSpacing;

		public float GetHeightAtFloorLevel(int pFloorLevel, bool pIgnoreStartFloor = false)
		{
			return _baseLayout.GetHeightAtFloorLevel(pFloorLevel, pIgnoreStartFloor);
		}

		public bool IsStuntManagerEnabled => _baseLayout.IsStuntManagerEnabled;
	}
}
