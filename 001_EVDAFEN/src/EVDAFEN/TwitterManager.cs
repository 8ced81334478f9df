/*
 * Tweets. The Twitter service beneath is a stand-in: there is no native composer and a tweet is
 * only logged.
 */
using UnityEngine;

namespace EVDAFEN
{
	public class TwitterManager
	{
		private static TwitterManager _instance;

		private string _consumerKey;
		private string _consumerSecret;

		public static TwitterManager Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new TwitterManager();
				}

				return _instance;
			}
		}

		public bool IsNativeComposerSupported
		{
			get { return false; }
		}

		public bool CanUseNativeComposer
		{
			get { return false; }
		}

		public void Initialize(string pConsumerKey, string pConsumerSecret)
		{
			_consumerKey = pConsumerKey;
			_consumerSecret = pConsumerSecret;
		}

		public void Tweet(string pText)
		{
			if (string.IsNullOrEmpty(_consumerKey) || string.IsNullOrEmpty(_consumerSecret))
			{
				Debug.LogWarning("Twitter: not initialized, tweet not sent");
				return;
			}

			Debug.Log("Twitter: tweeted \"" + pText + "\"");
		}
	}
}
