using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// A shop item of the MyStuff lists: icon, caption texts, level, cost, lock and equip marks and an action
	/// button (the tk2dButton on the panel, which messages OnActionButton). The description shows while open.
	/// </summary>
	public class ShopItemPanel : FoldoutListPanel
	{
		public tk2dSprite Icon;
		public tk2dTextMesh CaptionText;
		public tk2dTextMesh SubCaptionText;
		public tk2dTextMesh LevelText;
		public tk2dTextMesh PriceText;
		public tk2dTextMesh ActionText;
		public tk2dTextMesh LockText;
		public tk2dTextMesh DescriptionText;
		public tk2dTextMesh IconOverlayTextMesh;
		public GameObject LockIcon;
		public GameObject EquipIcon;
		public GameObject PointingIndicator;

		private string _caption, _subCaption, _description, _lockDescription, _iconOverlayText, _actionButtonText;
		private bool _isActionButtonVisible, _isActionButtonEnabled = true, _isCostVisible;
		private bool _isLockVisible, _isEquipIconVisible, _isPointingIndicatorEnabled;
		private int _cost, _level, _maxLevel;

		public event Action<ShopItemPanel> ActionButtonClicked;

		/// <summary>
		/// Setting the text shows the action button.
		/// </summary>
		public string ActionButtonText
		{
			get { return _actionButtonText; }
			set { _actionButtonText = value; _isActionButtonVisible = true; Refresh(); }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; Refresh(); }
		}

		public string SubCaption
		{
			get { return _subCaption; }
			set { _subCaption = value; Refresh(); }
		}

		public string LockDescription
		{
			get { return _lockDescription; }
			set { _lockDescription = value; Refresh(); }
		}

		public string IconOverlayText
		{
			get { return _iconOverlayText; }
			set { _iconOverlayText = value; Refresh(); }
		}

		public tk2dSprite IconObject
		{
			get { return Icon; }
		}

		public bool IsActionButtonEnabled
		{
			get { return _isActionButtonEnabled; }
			set { _isActionButtonEnabled = value; Refresh(); }
		}

		public bool IsEquipIconVisible
		{
			get { return _isEquipIconVisible; }
			set { _isEquipIconVisible = value; Refresh(); }
		}

		public bool IsLockVisible
		{
			get { return _isLockVisible; }
			set { _isLockVisible = value; Refresh(); }
		}

		public bool IsPointingIndicatorEnabled
		{
			get { return _isPointingIndicatorEnabled; }
			set { _isPointingIndicatorEnabled = value; Refresh(); }
		}

		/// <summary>
		/// Whether the panel sells an in-app purchase (its Extra is the IAPDatabase.SpecialUnlock).
		/// </summary>
		public bool IsIAP { get; internal set; }

		public int Level
		{
			get { return _level; }
			set { _level = value; Refresh(); }
		}

		/// <summary>
		/// Above 0, the panel shows its level out of MaxLevel.
		/// </summary>
		public int MaxLevel
		{
			get { return _maxLevel; }
			set { _maxLevel = value; Refresh(); }
		}

		/// <summary>
		/// Makes a new or reused panel show a new item: no handlers, no extra, folded, no cost, no action button.
		/// </summary>
		internal void Setup(string pIconId, string pCaption, string pSubCaption, string pDescription)
		{
			name = "Panel_" + pCaption;
			ActionButtonClicked = null;
			Extra = null;
			IsIAP = false;
			_caption = pCaption;
			_subCaption = pSubCaption;
			_description = pDescription;
			_lockDescription = _iconOverlayText = _actionButtonText = string.Empty;
			_isActionButtonVisible = _isCostVisible = _isLockVisible = _isEquipIconVisible = _isPointingIndicatorEnabled = false;
			_isActionButtonEnabled = true;
			_cost = _level = _maxLevel = 0;
			Icon.spriteId = Icon.GetSpriteIdByName(pIconId);
			SetOpen(false);
			Refresh();
		}

		public void SetIcon(tk2dSpriteCollectionData pCollection, string pSpriteName)
		{
			Icon.SwitchCollectionAndSprite(pCollection, pCollection.GetSpriteIdByName(pSpriteName));
		}

		public void SetCoinCost(int pCost)
		{
			_cost = pCost;
			_isCostVisible = true;
			Refresh();
		}

		public void HideCost()
		{
			_isCostVisible = false;
			Refresh();
		}

		public void HideActionButton()
		{
			_isActionButtonVisible = false;
			Refresh();
		}

		/// <summary>
		/// An owned product shows the equip mark and no button; the store stand-in lists no prices, so an
		/// in-app purchase shows no cost.
		/// </summary>
		public void RefreshIAPPanel()
		{
			IAPDatabase.SpecialUnlock product = Extra as IAPDatabase.SpecialUnlock;
			if (product == null)
			{
				return;
			}

			IAPDatabase database = ScriptableDatabase<IAPDatabase>.Instance;
			PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
			bool owned = product == database.StarterPack ? profile.OwnsStarterPack
				: product == database.PermanentDoubleCoins ? profile.OwnsPermanentDoubleCoinUnlock
				: product == database.PermanentStartFloor ? profile.OwnsPermanentHigherStartFloorUnlock
				: !string.IsNullOrEmpty(product.HatId) && profile.ClothingInventory.HasHat(product.HatId);

			_isCostVisible = false;
			if (owned)
			{
				_isActionButtonVisible = false;
				_isEquipIconVisible = true;
			}
			Refresh();
		}

		/// <summary>
		/// Where the panel's button is on the screen, in pixels.
		/// </summary>
		public Vector2 GetOfferWallScreenPosition()
		{
			tk2dButton button = GetComponent<tk2dButton>();
			if (button == null || button.viewCamera == null)
			{
				return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
			}
			Vector3 viewport = button.viewCamera.WorldToViewportPoint(transform.position);
			return new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
		}

		// Sent by the panel's tk2dButton.
		private void OnActionButton()
		{
			if (_isActionButtonVisible && _isActionButtonEnabled && ActionButtonClicked != null)
			{
				ActionButtonClicked(this);
			}
		}

		// A hidden part shows no text; a disabled button shows none either.
		private void Refresh()
		{
			SetText(CaptionText, _caption);
			SetText(SubCaptionText, _subCaption);
			SetText(LevelText, _maxLevel > 0 ? _level + "/" + _maxLevel : null);
			SetText(PriceText, _isCostVisible ? _cost.FormatInteger() : null);
			SetText(ActionText, _isActionButtonVisible && _isActionButtonEnabled ? _actionButtonText : null);
			SetText(LockText, _isLockVisible ? _lockDescription : null);
			SetText(DescriptionText, _description);
			SetText(IconOverlayTextMesh, _iconOverlayText);
			LockIcon.SetActive(_isLockVisible);
			EquipIcon.SetActive(_isEquipIconVisible);
			PointingIndicator.SetActive(_isPointingIndicatorEnabled);
		}

		private static void SetText(tk2dTextMesh pMesh, string pText)
		{
			pMesh.text = pText ?? string.Empty;
			pMesh.Commit();
		}
	}
}
