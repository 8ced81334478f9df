// Stand-in for the "Game" scene's shop ("MyStuff"): its state, the tabbed container with the powerups, boosters,
// clothes and coins pages and their tab buttons, a foldout list per page, and the shop item panel the lists copy.
using EVDAFEN;
using UnityEngine;
using static UnityPlayer.GameMenus;

namespace UnityPlayer
{
	public static class ShopMenus
	{
		public static void Build(Transform pMenuStateCollection)
		{
			Transform state = Find(pMenuStateCollection, "MyStuff");
			MyStuffMenuState myStuff = state.gameObject.AddComponent<MyStuffMenuState>();
			ShopItemPanel panelPrefab = NewPanelPrefab(state);

			TabbedContainer container = Add<TabbedContainer>(state, "TabbedContainer");
			container.TabStrip = Add<TabStrip>(container.transform, "TabStrip");
			myStuff.TabbedContainer = container;

			PowerupsTabPage powerups = NewPage<PowerupsTabPage>(container, "Powerups");
			powerups.InventoryList = NewList(powerups.transform, panelPrefab);
			powerups.MyStuffMenuState = myStuff;
			BoostersTabPage boosters = NewPage<BoostersTabPage>(container, "Boosters");
			boosters.InventoryList = NewList(boosters.transform, panelPrefab);
			ClothesTabPage clothes = NewPage<ClothesTabPage>(container, "Clothes");
			clothes.InventoryList = NewList(clothes.transform, panelPrefab);
			clothes.PlayerMannequin = Add<PlayerBodySprite>(clothes.transform, "Mannequin");
			CoinsTabPage coins = NewPage<CoinsTabPage>(container, "Coins");
			coins.InventoryList = NewList(coins.transform, panelPrefab);

			// The order the code indexes: StartingTab 0 (powerup hints) is the powerups page, 3 the coins page.
			container.TabPages = new TabPage[] { powerups, boosters, clothes, coins };
			container.TabStrip.Tabs = new TabButton[container.TabPages.Length];
			for (int i = 0; i < container.TabPages.Length; i++)
			{
				container.TabStrip.Tabs[i] = Add<TabButton>(container.TabStrip.transform, "Tab_" + container.TabPages[i].MetricsId);
			}

			tk2dButton back = Add<tk2dButton>(state, "MyStuffBackButton");
			back.targetObject = state.gameObject;
			back.messageName = "OnBackButton";
		}

		private static T NewPage<T>(TabbedContainer pContainer, string pName) where T : TabPage
		{
			T page = Add<T>(pContainer.transform, pName + "Page");
			page.TabbedContainer = pContainer;
			page.MetricsId = pName;
			return page;
		}

		private static MyStuffFoldoutList NewList(Transform pPage, ShopItemPanel pPanelPrefab)
		{
			MyStuffFoldoutList list = Add<MyStuffFoldoutList>(pPage, "InventoryList");
			list.PanelPrefab = pPanelPrefab;
			return list;
		}

		// An inactive template: the panel's tk2dButton messages it; the description shows only while open.
		private static ShopItemPanel NewPanelPrefab(Transform pState)
		{
			Transform prefab = Child(pState, "PanelPrefab").transform;
			prefab.gameObject.SetActive(false);
			ShopItemPanel panel = prefab.gameObject.AddComponent<ShopItemPanel>();
			tk2dButton button = prefab.gameObject.AddComponent<tk2dButton>();
			button.targetObject = prefab.gameObject;
			button.messageName = "OnActionButton";

			panel.Icon = Add<tk2dSprite>(prefab, "Icon");
			panel.IconOverlayTextMesh = Text(panel.Icon.transform, "IconOverlay");
			panel.CaptionText = Text(prefab, "Caption");
			panel.SubCaptionText = Text(prefab, "SubCaption");
			panel.LevelText = Text(prefab, "Level");
			panel.PriceText = Text(prefab, "Price");
			panel.ActionText = Text(prefab, "Action");
			panel.LockText = Text(prefab, "Lock");
			panel.Details = Child(prefab, "Details");
			panel.DescriptionText = Text(panel.Details.transform, "Description");
			panel.LockIcon = Add<tk2dSprite>(prefab, "LockIcon").gameObject;
			panel.EquipIcon = Add<tk2dSprite>(prefab, "EquipIcon").gameObject;
			panel.PointingIndicator = Add<tk2dSprite>(prefab, "PointingIndicator").gameObject;
			return panel;
		}



	}
}
