/*
 * Offer-wall adapters: a dummy that reports itself initialized with no featured offer, and a
 * W3i-backed manager. W3iOfferWallManager.Initialize subscribes to the adapter's static payout
 * event and hands each key/amount pair to the base class RedeemCurrency. ShowFeaturedOffer shows
 * an offer only when a cached one exists and today's count is under the cap. It then bumps a
 * per-day counter kept in uFuga.Storage.persistent and calls OnShowedFeaturedOffer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace EVDAFEN
{
	/**
	 * Adapter for any Offerwall to use.
	 */
	public class DummyOfferWallManager : OfferWallManager
	{
		public DummyOfferWallManager()
		{
		}

	    public override void Initialize()
		{
		}

		public override void ShowOfferWall(Vector2 pPointAtScreenPositionWhenIpad)
		{
		}

	    public override bool HasFeaturedOffer
        {
            get
            {
                return false;
            }
        }

        public override void ShowFeaturedOffer()
        {
            // Still raises the shown notification so callers waiting on it carry on, though
            // nothing is displayed.
            OnShowedFeaturedOffer();
        }

        public override bool IsInitialized
        {
            get { return true; }
        }

        public override void PostAction(int pActionId)
        {
        }
	}

    /// <summary>
    ///     w3i Offerwall.
    /// </summary>
    public sealed class W3iOfferWallManager : OfferWallManager
    {
        /// <summary>
        /// With int.MaxValue the daily count can never reach the cap in practice; a smaller value
        /// turns the limit on.
        /// </summary>
        private const int MaxTimesToShowFeaturedOfferPerDay = int.MaxValue;

        public W3iOfferWallManager()
        {
        }

        public override void Initialize()
        {
            // Adds a handler on every call, so run Initialize once per instance or each payout is
            // redeemed once per subscription.
            W3iAdapter.RedeemedCurrency += HandleW3iAdapterRedeemedCurrency;

            // Make sure the adapter exists
            var adapter = W3iAdapter.Instance;
        }

        private void HandleW3iAdapterRedeemedCurrency(List<KeyValuePair<string, int>> obj)
        {
            foreach (var offerInfo in obj)
            {
                RedeemCurrency(offerInfo.Key, offerInfo.Value);
            }
        }


        public override bool IsInitialized
        {
            get { return W3iAdapter.Instance.IsInitialized; }
        }

        /// <summary>
        /// The screen position argument is ignored.
        /// </summary>
        public override void ShowOfferWall(Vector2 pPointAtScreenPositionWhenIpad)
        {
            W3iAdapter.Instance.ShowOfferWall();
        }

        public override bool HasFeaturedOffer
        {
            get {
                return W3iAdapter.Instance.HasCachedFeaturedOffer;
            }
        }

        public override void ShowFeaturedOffer()
        {
            if (CheckFeaturedOfferStatus())
            {
                W3iAdapter.Instance.ShowFeaturedOffer();
                // Counted only after the adapter call; the count is read again rather than reused
                // from the check.
                SetFeaturedOffersShownCountToday(GetFeaturedOffersShownCountToday() + 1);
                OnShowedFeaturedOffer();
            }
        }

        #region Automatic Actions
        public override void PostAction(int pActionId)
        {
            W3iAdapter.Instance.PostAction(pActionId);
        }
        #endregion

        #region Helpers
        bool CheckFeaturedOfferStatus()
        {
            int count = GetFeaturedOffersShownCountToday();

            if (count >= MaxTimesToShowFeaturedOfferPerDay)
            {
                Debug.Log(string.Format("Won't show featured offer: Already shown {0} offers today", count));
                return false;
            }

            if (!W3iAdapter.Instance.HasCachedFeaturedOffer)
            {
                Debug.Log("Won't show featured offer: No cached featured app alert exists");
                return false;
            }

            return true;
        }

        int GetFeaturedOffersShownCountToday()
        {
            // The count belongs to the date stored beside it. When that date is not today's,
            // including when none was stored, 0 is returned and the old count ignored. Dates
            // compare as DateTime.Today.ToString() text, so both sides use the current culture's
            // format.
            string lastShownDate = uFuga.Storage.persistent.GetString("FeaturedOfferLastShown");

            // If the date has rolled over, reset the count since it isn't today anymore
            if (lastShownDate == DateTime.Today.ToString())
            {
                return uFuga.Storage.persistent.GetInt("FeaturedOfferShownCount");
            }

            return 0;
        }

        void SetFeaturedOffersShownCountToday(int pCount)
        {
            // Date and count are written together so the stored count always belongs to the stored
            // date.
            uFuga.Storage.persistent.Set("FeaturedOfferLastShown", DateTime.Today.ToString());
            uFuga.Storage.persistent.Set("FeaturedOfferShownCount", pCount);
        }
        #endregion
    }
}
