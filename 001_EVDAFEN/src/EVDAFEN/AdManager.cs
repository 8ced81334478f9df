/*
 * Ads by location: prepare, show, remove, and show an interstitial every few calls. The ad network
 * beneath is a stand-in: an ad is logged as shown and is closed at once, so its callback runs.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
	public class AdManager
	{
		public enum AdType
		{
			Banner,
			BannerFortyEight,
			Interstitial
		}

		private static AdManager _instance;

		private string _appId;

		public static AdManager Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new AdManager();
				}

				return _instance;
			}
		}

		/// <summary>
		/// True once Initialize has set up the ad network.
		/// </summary>
		public bool IsAvailable
		{
			get { return !string.IsNullOrEmpty(_appId); }
		}

		public void Initialize(string pAppId, string pAppSignature)
		{
			_appId = pAppId;
			Debug.Log("Ads: initialized with app id " + pAppId);
		}

		public void PrepareAd(string pLocation, AdType pType)
		{
			Debug.Log(string.Format("Ads: prepared {0} ad at {1}", pType, pLocation));
		}

		public void ShowAd(string pLocation, AdType pType, int pOrder = 0)
		{
			Show(pLocation, pType, pOrder, null);
		}

		public void RemoveAd(string pLocation)
		{
			Debug.Log("Ads: removed ad at " + pLocation);
		}

		/// <summary>
		/// Counts the calls per location and shows an ad on call number pFirst, then on every
		/// pInterval-th call after it; e.g. first 3 and interval 2 show on calls 3, 5, 7. The count
		/// is kept in uFuga.Storage.persistent. pOnDone always runs, after the ad when one is shown.
		/// </summary>
		public void ShowAdEveryXTimes(int pFirst, int pInterval, string pLocation, AdType pType, int pOrder, Action pOnDone)
		{
			string key = "AdCounter_" + pLocation;
			int count = uFuga.Storage.persistent.GetInt(key) + 1;
			uFuga.Storage.persistent.Set(key, count);

			if (count == pFirst || (count > pFirst && pInterval > 0 && (count - pFirst) % pInterval == 0))
			{
				Show(pLocation, pType, pOrder, pOnDone);
			}
			else if (pOnDone != null)
			{
				pOnDone();
			}
		}

		private void Show(string pLocation, AdType pType, int pOrder, Action pOnClosed)
		{
			if (IsAvailable)
			{
				// Stand-in for the ad network: the ad counts as shown and closed at once.
				Debug.Log(string.Format("Ads: showed {0} ad at {1} (order {2})", pType, pLocation, pOrder));
			}
			else
			{
				Debug.LogWarning("Ads: not initialized, no ad shown at " + pLocation);
			}

			if (pOnClosed != null)
			{
				pOnClosed();
			}
		}
	}
}
