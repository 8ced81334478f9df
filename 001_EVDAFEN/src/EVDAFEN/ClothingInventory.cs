/*
 * Tracks which shirt, pants and skin colour indices and which hat ids a player owns, each kind as
 * a set of explicitly granted items. The default shirt and pants colours and the database's
 * default hat count as owned even when their sets lack them: the has-checks and list getters add
 * them in. Skins priced at zero coins also count as owned. The sets are saved and loaded as one
 * JSON object with an array per kind.
 */
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	public class ClothingInventory
	{
		protected Set<int> _ownedShirtColors = new Set<int> ();
		protected Set<int> _ownedPantsColors = new Set<int> ();
		protected Set<int> _ownedSkinColors = new Set<int> ();
		protected Set<string> _ownedHats = new Set<string> ();

		/// <summary>
		/// Builds a list from the owned set and appends the default shirt colour when the set lacks
		/// it, which can happen after Deserialize, so the default is always offered.
		/// </summary>
		public IList<int> ShirtColors {
			get {
				var colors = _ownedShirtColors.ToList ();
				if(!_ownedShirtColors.Contains (IcyTowerBranding.Instance.DefaultShirtColor)) {
					colors.Add(IcyTowerBranding.Instance.DefaultShirtColor);
				}
				return colors; 
			}
		}
		
		public IList<int> PantsColors {
			get { 
				var colors = _ownedPantsColors.ToList ();
				if(!_ownedPantsColors.Contains (IcyTowerBranding.Instance.DefaultPantsColor)) {
					colors.Add(IcyTowerBranding.Instance.DefaultPantsColor);
				}
				return colors;
			}
		}
		
		/// <summary>
		/// As with the colour lists, the default hat id is appended when it is not explicitly
		/// owned.
		/// </summary>
		public IList<string> Hats {
			get
			{
				var hats = _ownedHats.ToList ();
				if(!_ownedHats.Contains (ScriptableDatabase<HatDatabase>.Instance.DefaultHat.Id)) {
					hats.Add (ScriptableDatabase<HatDatabase>.Instance.DefaultHat.Id);
				}
				return hats;
			}
		}

		public ClothingInventory ()
		{
		}
		
		/// <summary>
		/// Empties every set, then seeds only the default shirt and pants colours. Skins and hats
		/// start empty, yet free skins and the default hat are still reported as owned by the
		/// has-checks.
		/// </summary>
		public void Reset()
		{
			_ownedShirtColors.Clear ();
			_ownedPantsColors.Clear ();
			_ownedSkinColors.Clear ();
			_ownedHats.Clear ();
			
			_ownedShirtColors.Add(IcyTowerBranding.Instance.DefaultShirtColor);
			_ownedPantsColors.Add(IcyTowerBranding.Instance.DefaultPantsColor);
		}

		public bool HasShirtColor (int pColorIndex)
		{
			if (pColorIndex == IcyTowerBranding.Instance.DefaultShirtColor) {
				return true;
			}
			return _ownedShirtColors.Contains (pColorIndex);
		}
		
		public bool HasPantsColor (int pColorIndex)
		{
			if (pColorIndex == IcyTowerBranding.Instance.DefaultPantsColor) {
				return true;
			}
			return _ownedPantsColors.Contains (pColorIndex);
		}
		
		/// <summary>
		/// A skin that the clothes database prices at zero coins counts as owned without being
		/// granted. When the index has no data (null), the answer comes from the owned set alone.
		/// </summary>
		public bool HasSkinColor (int pColorIndex)
		{
			var skinData = ScriptableDatabase<ClothesDatabase>.Instance.GetSkinData (pColorIndex);
			if(skinData != null && skinData.CoinCostValue == 0) {
				return true;
			}
			return _ownedSkinColors.Contains (pColorIndex);
		}
		
		public bool HasHat (string pHatId)
		{
			return pHatId == ScriptableDatabase<HatDatabase>.Instance.DefaultHat.Id || _ownedHats.Contains (pHatId);
		}
		
		/// <summary>
		/// Negative indices throw. The Contains check makes a repeat grant add nothing.
		/// </summary>
		public void GiveShirtColor (int pColorIndex)
		{
			if (pColorIndex < 0)
				throw new System.ArgumentOutOfRangeException ("pColorIndex");
			if (!_ownedShirtColors.Contains (pColorIndex))
				_ownedShirtColors.Add (pColorIndex);
		}
		
		public void GivePantsColor (int pColorIndex)
		{
			if (pColorIndex < 0)
				throw new System.ArgumentOutOfRangeException ("pColorIndex");
			if (!_ownedPantsColors.Contains (pColorIndex))
				_ownedPantsColors.Add (pColorIndex);
		}
		
		public void GiveSkinColor (int pColorIndex)
		{
			if (pColorIndex < 0)
				throw new System.ArgumentOutOfRangeException ("pColorIndex");
			if (!_ownedSkinColors.Contains (pColorIndex))
				_ownedSkinColors.Add (pColorIndex);
		}
		
		/// <summary>
		/// Unlike the colour grants, hat ids get no validation here, so any id is stored as given.
		/// </summary>
		public void GiveHat (string pHatId)
		{
			if (!_ownedHats.Contains (pHatId))
				_ownedHats.Add (pHatId);
		}
		
		/// <summary>
		/// Writes only the explicit sets under "shirts", "pants", "skins" and "hats". Defaults that
		/// the getters add are not stored, and the getters add them again after loading.
		/// </summary>
		public JValue Serialize ()
		{
			JValue data = JValue.EmptyObject;
			data ["shirts"] = JValue.FromEnumerable (_ownedShirtColors);
			data ["pants"] = JValue.FromEnumerable (_ownedPantsColors);
			data ["skins"] = JValue.FromEnumerable (_ownedSkinColors);
			data ["hats"] = JValue.FromEnumerable (_ownedHats);
			return data;
		}

		/// <summary>
		/// Clears every set first, so loading replaces the contents rather than merging. A null
		/// JSON value leaves all four sets empty without re-seeding the Reset defaults, though the
		/// has-checks and getters still report those defaults.
		/// </summary>
		public void Deserialize (JValue pJson)
		{
			_ownedShirtColors.Clear ();
			_ownedPantsColors.Clear ();
			_ownedSkinColors.Clear ();
			_ownedHats.Clear ();

			if (!pJson.IsNull) {
				foreach (JValue color in pJson ["shirts"])
					_ownedShirtColors.Add ((int)color);
				foreach (JValue color in pJson ["pants"])
					_ownedPantsColors.Add ((int)color);
				foreach (JValue color in pJson ["skins"])
					_ownedSkinColors.Add ((int)color);
				foreach (JValue hat in pJson ["hats"])
					_ownedHats.Add ((string)hat);
			}
		}

	}
}
