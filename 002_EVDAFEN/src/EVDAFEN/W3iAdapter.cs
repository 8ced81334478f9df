/*
 * Drives the W3i offer wall through W3iCore_Android and listens to W3iHandler_Android. Made once,
 * on first use: it puts the handler on a kept GameObject (the Java side messages it by that
 * object's name), initializes the plugin, asks for a featured offer to cache and collects any
 * currency earned so far. Earned currency is collected again each time the application resumes,
 * e.g. when the player comes back from the wall. Off Android the plugin calls do nothing, so no
 * offer is ever cached and no currency arrives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace EVDAFEN
{
	public class W3iAdapter
	{
		// Publisher account values; set these to the ones the W3i portal gives.
		private const int AppId = 0;
		private const string DisplayName = "YOUR_W3I_DISPLAY_NAME";
		private const string PackageName = "YOUR_PACKAGE_NAME";
		private const string PublisherId = "YOUR_W3I_PUBLISHER_ID";

		private const string HandlerObjectName = "W3iHandler";

		private static W3iAdapter _instance;

		/// <summary>
		/// Each transferred balance as a (currency, amount) pair.
		/// </summary>
		public static event Action<List<KeyValuePair<string, int>>> RedeemedCurrency;

		private bool _isInitialized;
		private bool _hasCachedFeaturedOffer;

		public static W3iAdapter Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new W3iAdapter();
				}

				return _instance;
			}
		}

		private W3iAdapter()
		{
			GameObject handler = new GameObject(HandlerObjectName);
			UnityEngine.Object.DontDestroyOnLoad(handler);
			handler.AddComponent<W3iHandler_Android>();

			W3iHandler_Android.e_didFeaturedOfferLoad += HandleFeaturedOfferLoaded;
			W3iHandler_Android.e_didTransferBalance += HandleBalanceTransferred;
			uFuga.onApplicationPause += HandleApplicationPause;

			W3iCore_Android.initialization(AppId, DisplayName, PackageName, PublisherId, false);
			_isInitialized = true;

			W3iCore_Android.getFeaturedOffer();
			W3iCore_Android.transferBalances(false);
		}

		public bool IsInitialized
		{
			get { return _isInitialized; }
		}

		public bool HasCachedFeaturedOffer
		{
			get { return _hasCachedFeaturedOffer; }
		}

		public void ShowOfferWall()
		{
			W3iCore_Android.showOfferWall();
		}

		/// <summary>
		/// Shows the cached featured offer, if any, and asks for the next one.
		/// </summary>
		public void ShowFeaturedOffer()
		{
			if (!_hasCachedFeaturedOffer)
			{
				return;
			}

			_hasCachedFeaturedOffer = false;
			W3iCore_Android.showCachedFeaturedOffer();
			W3iCore_Android.getFeaturedOffer();
		}

		public void PostAction(int pActionId)
		{
			W3iCore_Android.actionTaken(pActionId);
		}

		private void HandleFeaturedOfferLoaded(bool pLoaded)
		{
			_hasCachedFeaturedOffer = pLoaded;
		}

		private void HandleBalanceTransferred(List<Balance_Android> pBalances)
		{
			List<KeyValuePair<string, int>> redeemed = new List<KeyValuePair<string, int>>();
			foreach (Balance_Android balance in pBalances)
			{
				int amount;
				if (!int.TryParse(balance.getAmount(), NumberStyles.Integer, CultureInfo.InvariantCulture, out amount))
				{
					Debug.LogWarning("W3i: ignoring balance with unreadable amount: " + balance);
					continue;
				}

				// The currency's own id when the portal set one, else its display name.
				string currency = string.IsNullOrEmpty(balance.getCurrencyId()) ? balance.getDisplayName() : balance.getCurrencyId();
				redeemed.Add(new KeyValuePair<string, int>(currency, amount));
			}

			if (redeemed.Count > 0 && RedeemedCurrency != null)
			{
				RedeemedCurrency(redeemed);
			}
		}

		private void HandleApplicationPause(bool pPause)
		{
			if (!pPause)
			{
				W3iCore_Android.transferBalances(false);
			}
		}
	}
}
