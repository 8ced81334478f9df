// Stand-in for the "Game" scene's shop ("MyStuff"): its state, the tabbed container with the powerups, boosters,
// clothes and coins pages and their tab buttons, a foldout list per page, and the shop item panel the lists copy.
using EVDAFEN;
using UnityEngine;

namespace UnityPlayer
{
	public static class ShopMenus
	{
		public static void Build(Transform pMenuStateCollection)
		{
			Transform state = Find(pMenuStateCollection, "MyStuff");
			MyStuffMenuState myStuff = state.gameObject.AddComponent<MyStuffMenuState>();
			ShopItemPanel panelPrefab = NewPanelPrefab(state);

			TabbedContainer container = Child(state, "TabbedContainer").gameObject.AddComponent<TabbedContainer>();
			container.TabStrip = Child(container.transform, "TabStrip").gameObject.AddComponent<TabStrip>();
			myStuff.TabbedContainer = container;

			PowerupsTabPage powerups = NewPage<PowerupsTabPage>(container, "Powerups");
			powerups.InventoryList = NewList(powerups.transform, panelPrefab);
			powerups.MyStuffMenuState = myStuff;
			BoostersTabPage boosters = NewPage<BoostersTabPage>(container, "Boosters");
			boosters.InventoryList = NewList(boosters.transform, panelPrefab);
			ClothesTabPage clothes = NewPage<ClothesTabPage>(container, "Clothes");
			clothes.InventoryList = NewList(clothes.transform, panelPrefab);
			clothes.PlayerMannequin = Child(clothes.transform, "Mannequin").gameObject.AddComponent<PlayerBodySprite>();
			CoinsTabPage coins = NewPage<CoinsTabPage>(container, "Coins");
			coins.InventoryList = NewList(coins.transform, panelPrefab);

			// The order the code indexes: StartingTab 0 (powerup hints) is the powerups page, 3 the coins page.
			container.TabPages = new TabPage[] { powerups, boosters, clothes, coins };
			container.TabStrip.Tabs = new TabButton[container.TabPages.Length];
			for (int i = 0; i < container.TabPages.Length; i++)
			{
				container.TabStrip.Tabs[i] = Child(container.TabStrip.transform, "Tab_" + container.TabPages[i].MetricsId).gameObject.AddComponent<TabButton>();
			}

			tk2dButton back = Child(state, "MyStuffBackButton").gameObject.AddComponent<tk2dButton>();
			back.targetObject = state.gameObject;
			back.messageName = "OnBackButton";
		}

		private static T NewPage<T>(TabbedContainer pContainer, string pName) where T : TabPage
		{
			T page = Child(pContainer.transform, pName + "Page").gameObject.AddComponent<T>();
			page.TabbedContainer = pContainer;
			page.MetricsId = pName;
			return page;
		}

		private static MyStuffFoldoutList NewList(Transform pPage, ShopItemPanel pPanelPrefab)
		{
			MyStuffFoldoutList list = Child(pPage, "InventoryList").gameObject.AddComponent<MyStuffFoldoutList>();
			list.PanelPrefab = pPanelPrefab;
			return list;
		}

		// An inactive template: the panel's tk2dButton messages it; the description shows only while open.
		private static ShopItemPanel NewPanelPrefab(Transform pState)
		{
			Transform prefab = Child(pState, "PanelPrefab");
			prefab.gameObject.SetActive(false);
			ShopItemPanel panel = prefab.gameObject.AddComponent<ShopItemPanel>();
			tk2dButton button = prefab.gameObject.AddComponent<tk2dButton>();
			button.targetObject = prefab.gameObject;
			button.messageName = "OnActionButton";

			panel.Icon = Child(prefab, "Icon").gameObject.AddComponent<tk2dSprite>();
			panel.IconOverlayTextMesh = Text(panel.Icon.transform, "IconOverlay");
			panel.CaptionText = Text(prefab, "Caption");
			panel.SubCaptionText = Text(prefab, "SubCaption");
			panel.LevelText = Text(prefab, "Level");
			panel.PriceText = Text(prefab, "Price");
			panel.ActionText = Text(prefab, "Action");
			panel.LockText = Text(prefab, "Lock");
			panel.Details = Child(prefab, "Details").gameObject;
			panel.DescriptionText = Text(panel.Details.transform, "Description");
			panel.LockIcon = Child(prefab, "LockIcon").gameObject.AddComponent<tk2dSprite>().gameObject;
			panel.EquipIcon = Child(prefab, "EquipIcon").gameObject.AddComponent<tk2dSprite>().gameObject;
			panel.PointingIndicator = Child(prefab, "PointingIndicator").gameObject.AddComponent<tk2dSprite>().gameObject;
			return panel;
		}

		private static Transform Find(Transform pParent, string pName)
		{
			foreach (Transform child in pParent)
				if (child.name == pName)
					return child;
			throw new System.ArgumentException("No menu state " + pName);
		}

		private static Transform Child(Transform pParent, string pName)
		{
			Transform child = new GameObject(pName).transform;
			child.parent = pParent;
			return child;
		}

		private static tk2dTextMesh Text(Transform pParent, string pName)
		{
			return Child(pParent, pName).gameObject.AddComponent<tk2dTextMesh>();
		}
	}
}
