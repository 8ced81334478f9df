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
	}
}
