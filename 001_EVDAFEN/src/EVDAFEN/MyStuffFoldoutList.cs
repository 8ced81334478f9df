using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The scrolling list of panels on a MyStuff tab, top to bottom. Item panels are copies of PanelPrefab,
	/// kept for reuse when the list is cleared; information panels are a header and a text.
	/// </summary>
	public class MyStuffFoldoutList : MonoBehaviour
	{
		public ShopItemPanel PanelPrefab;

		public float Spacing = 0.1f;

		private readonly List<FoldoutListPanel> _panels = new List<FoldoutListPanel>();
		private readonly List<ShopItemPanel> _unusedPanels = new List<ShopItemPanel>();
		private Transform _content;

		public List<FoldoutListPanel> Panels
		{
			get
			{
				return _panels;
			}
		}

		// The panels hang under this; it scrolls.
		private Transform Content
		{
			get
			{
				if (_content == null)
				{
					_content = new GameObject("Panels").transform;
					_content.parent = transform;
					_content.localPosition = Vector3.zero;
				}
				return _content;
			}
		}

		// The TabbedContainer moves the pages of the other tabs aside, off the screen: their panels are hidden.
		private void LateUpdate()
		{
			bool onScreen = transform.parent == null || transform.parent.localPosition.x == 0f;
			if (Content.gameObject.activeSelf != onScreen)
			{
				Content.gameObject.SetActive(onScreen);
			}
		}

		public void Clear()
		{
			foreach (FoldoutListPanel panel in _panels)
			{
				panel.gameObject.SetActive(false);
				if (panel is ShopItemPanel)
				{
					_unusedPanels.Add((ShopItemPanel)panel);
				}
				else
				{
					Destroy(panel.gameObject);
				}
			}
			_panels.Clear();
			Content.localPosition = Vector3.zero;
		}

		public void LayoutPanels()
		{
			float y = 0f;
			foreach (FoldoutListPanel panel in _panels)
			{
				panel.transform.localPosition = new Vector3(0f, -y, 0f);
				y += panel.Height + Spacing;
			}
		}

		/// <summary>
		/// Scrolls the list so that the panel is at its top.
		/// </summary>
		public void FocusPanel(FoldoutListPanel pPanel)
		{
			Content.localPosition = new Vector3(0f, -pPanel.transform.localPosition.y, 0f);
		}

		public void AddLocalizedInformationPanel(string pTextStringId, string pHeaderStringId)
		{
			LanguageManager language = LanguageManager.Instance;
			GameObject panel = new GameObject("Info_" + language.GetText(pHeaderStringId));
			NewText(panel.transform, "Header", language.GetText(pHeaderStringId));
			NewText(panel.transform, "Text", language.GetText(pTextStringId));
			Add(panel.AddComponent<FoldoutListPanel>());
		}

		public ShopItemPanel AddSubCaptionedItem(string pIconId, string pCaption, string pSubCaption, string pDescription)
		{
			ShopItemPanel panel;
			if (_unusedPanels.Count > 0)
			{
				panel = _unusedPanels[_unusedPanels.Count - 1];
				_unusedPanels.RemoveAt(_unusedPanels.Count - 1);
			}
			else
			{
				panel = (ShopItemPanel)Instantiate(PanelPrefab);
			}
			panel.gameObject.SetActive(true);
			panel.Setup(pIconId, pCaption, pSubCaption, pDescription);
			Add(panel);
			return panel;
		}

		/// <summary>
		/// An item that shows its level (the caller sets MaxLevel and Level).
		/// </summary>
		public ShopItemPanel AddLevelItem(string pIconId, string pCaption, string pSubCaption)
		{
			return AddSubCaptionedItem(pIconId, pCaption, pSubCaption, string.Empty);
		}

		public ShopItemPanel AddIAPItem(IAPDatabase.SpecialUnlock pProduct, string pButtonTextStringId, Action<ShopItemPanel> pOnClicked)
		{
			LanguageManager language = LanguageManager.Instance;
			ShopItemPanel panel = AddSubCaptionedItem(pProduct.IconId, language.GetText(pProduct.NameStringId), string.Empty, language.GetText(pProduct.DescriptionStringId));
			panel.Extra = pProduct;
			panel.IsIAP = true;
			panel.ActionButtonText = language.GetText(pButtonTextStringId);
			panel.ActionButtonClicked += pOnClicked;
			panel.RefreshIAPPanel();
			return panel;
		}

		// Added last, also among the children (a reused panel moves there).
		private void Add(FoldoutListPanel pPanel)
		{
			pPanel.transform.parent = null;
			pPanel.transform.parent = Content;
			pPanel.List = this;
			_panels.Add(pPanel);
			LayoutPanels();
		}

		private static void NewText(Transform pParent, string pName, string pText)
		{
			GameObject child = new GameObject(pName);
			child.transform.parent = pParent;
			tk2dTextMesh mesh = child.AddComponent<tk2dTextMesh>();
			mesh.text = pText;
			mesh.Commit();
		}
	}
}
