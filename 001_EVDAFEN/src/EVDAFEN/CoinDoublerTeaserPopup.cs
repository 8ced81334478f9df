namespace EVDAFEN
{
	/// <summary>
	/// The popup that offers the coin doubler: the start floor popup's behaviour, buying the permanent double coins.
	/// </summary>
	public class CoinDoublerTeaserPopup : StartFloorTeaserPopup
	{
		void OnBuy()
		{
			IAPManager.Instance.PurchaseSpecialUnlock(ScriptableDatabase<IAPDatabase>.Instance.PermanentDoubleCoins,
				(success) => {
					MenuStateCollection.HidePopup();
			});
		}
	}
}
