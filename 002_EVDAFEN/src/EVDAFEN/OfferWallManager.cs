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
	/// <summary>
	/// Offer-wall service: shows the wall and featured offers, reports actions and passes on the
	/// currency the player earned. Instance is made once and picks the implementation for the
	/// platform.
	/// </summary>
	public abstract class OfferWallManager
	{
		private static OfferWallManager _instance;

		public event Action<string, int> RedeemedCurrency;
		public event Action Initialized;
		public event Action ShowedFeaturedOffer;

		public static OfferWallManager Instance
		{
			get
			{
				if (null == _instance)
				{
					if (Application.platform == RuntimePlatform.Android)
					{
						_instance = new W3iOfferWallManager();
					}
					else
					{
						_instance = new DummyOfferWallManager();
					}
				}

				return _instance;
			}
		}

		public abstract void Initialize();

		public abstract void ShowOfferWall(Vector2 pPointAtScreenPositionWhenIpad);

		public abstract bool HasFeaturedOffer { get; }

		public abstract void ShowFeaturedOffer();

		public abstract bool IsInitialized { get; }

		public abstract void PostAction(int pActionId);

		/// <summary>
		/// Counts the calls per counter id and shows a featured offer on call number pFirst, then
		/// on every pInterval-th call after it; e.g. first 3 and interval 2 show on calls 3, 5, 7.
		/// The count is kept in uFuga.Storage.persistent.
		/// </summary>
		public void ShowFeaturedOfferEveryXTimes(int pFirst, int pInterval, string pCounterId)
		{
			string key = "FeaturedOfferCounter_" + pCounterId;
			int count = uFuga.Storage.persistent.GetInt(key) + 1;
			uFuga.Storage.persistent.Set(key, count);

			if (count == pFirst || (count > pFirst && pInterval > 0 && (count - pFirst) % pInterval == 0))
			{
				ShowFeaturedOffer();
			}
		}

		protected void RedeemCurrency(string pCurrency, int pAmount)
		{
			if (RedeemedCurrency != null)
			{
				RedeemedCurrency(pCurrency, pAmount);
			}
		}

		protected void OnShowedFeaturedOffer()
		{
			if (ShowedFeaturedOffer != null)
			{
				ShowedFeaturedOffer();
			}
		}
	}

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

        private void HandleW3iAdapterRedeemedCurrency(List<KeyValuePair<string, int>> pRedeemed)
        {
            foreach (var offerInfo in pRedeemed)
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
