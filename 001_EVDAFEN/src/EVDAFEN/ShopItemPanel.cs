using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// A shop item of the MyStuff lists: icon, caption texts, cost, lock and an action button.
	/// </summary>
	public class ShopItemPanel : FoldoutListPanel
	{
		public event Action<ShopItemPanel> ActionButtonClicked;

		public string ActionButtonText { get; set; }

		public string Description { get; set; }

		public string SubCaption { get; set; }

		public string LockDescription { get; set; }

		public string IconOverlayText { get; set; }

		public tk2dSprite IconObject { get; private set; }

		public bool IsActionButtonEnabled { get; set; }

		public bool IsEquipIconVisible { get; set; }

		public bool IsLockVisible { get; set; }

		public bool IsPointingIndicatorEnabled { get; set; }

		/// <summary>
		/// Whether the panel sells an in-app purchase.
		/// </summary>
		public bool IsIAP { get; private set; }

		public int Level { get; set; }

		public int MaxLevel { get; set; }

		public void SetIcon(tk2dSpriteCollectionData pCollection, string pSpriteName)
		{
			throw new NotImplementedException("issue #6");
		}

		public void Close()
		{
			throw new NotImplementedException("issue #6");
		}

		public void SetCoinCost(int pCost)
		{
			throw new NotImplementedException("issue #6");
		}

		public void HideCost()
		{
			throw new NotImplementedException("issue #6");
		}

		public void HideActionButton()
		{
			throw new NotImplementedException("issue #6");
		}

		public void RefreshIAPPanel()
		{
			throw new NotImplementedException("issue #6");
		}

		public Vector2 GetOfferWallScreenPosition()
		{
			throw new NotImplementedException("issue #6");
		}
	}
}
