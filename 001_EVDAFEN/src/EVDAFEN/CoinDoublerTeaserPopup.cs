using System;

namespace EVDAFEN
{
	/// <summary>
	/// The popup that offers the coin doubler; OnHidden runs when it is hidden.
	/// </summary>
	public class CoinDoublerTeaserPopup : MenuState
	{
		public class Parameters
		{
			public Action OnHidden;
		}

		Parameters _parameters;

		protected override void EnterState(object pExtraParameter)
		{
			_parameters = pExtraParameter as Parameters;

			float delay = TweenInBistates();

			Invoke("OnEnteredState", delay);
		}

		public override void LeaveState()
		{
			float delay = TweenOutBistates();
			Invoke("OnLeftState", delay);

			if (_parameters != null && _parameters.OnHidden != null)
				_parameters.OnHidden();
		}

		void OnBuy()
		{
			IAPManager.Instance.PurchaseSpecialUnlock(ScriptableDatabase<IAPDatabase>.Instance.PermanentDoubleCoins,
				(success) => {
					MenuStateCollection.HidePopup();
			});
		}

		void OnCancel()
		{
			MenuStateCollection.HidePopup();
		}

		protected override void OnBack()
		{
			MenuStateCollection.HidePopup();
		}
	}
}
