using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The scrolling list of panels on a MyStuff tab.
	/// </summary>
	public class MyStuffFoldoutList : MonoBehaviour
	{
		public ShopItemPanel PanelPrefab;

		private readonly List<FoldoutListPanel> _panels = new List<FoldoutListPanel>();

		public List<FoldoutListPanel> Panels
		{
			get
			{
				return _panels;
			}
		}

		public void Clear()
		{
			throw new NotImplementedException("issue #6");
		}

		public void LayoutPanels()
		{
			throw new NotImplementedException("issue #6");
		}

		public void FocusPanel(FoldoutListPanel pPanel)
		{
			throw new NotImplementedException("issue #6");
		}

		public void AddLocalizedInformationPanel(string pTextStringId, string pHeaderStringId)
		{
			throw new NotImplementedException("issue #6");
		}

		public ShopItemPanel AddSubCaptionedItem(string pIconId, string pCaption, string pSubCaption, string pDescription)
		{
			throw new NotImplementedException("issue #6");
		}

		public ShopItemPanel AddLevelItem(string pIconId, string pCaption, string pSubCaption)
		{
			throw new NotImplementedException("issue #6");
		}

		public ShopItemPanel AddIAPItem(IAPDatabase.SpecialUnlock pProduct, string pButtonTextStringId, Action<ShopItemPanel> pOnClicked)
		{
			throw new NotImplementedException("issue #6");
		}
	}
}
