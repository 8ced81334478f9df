/*
 * Describes one achievement: its ids per edition, its target count, its text keys and how far the
 * player has got. Progress is the clamped ratio of current to max. _lastReportProgress remembers
 * that ratio at the last report, so the manager can ask whether anything new needs reporting.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVDAFEN
{
	[System.Serializable]
	public class Achievement
	{
		public string id = string.Empty;
		public int max = 0;
		[System.NonSerialized] public float current = 0;
		public bool secret = false;

		public Dictionary<string, string> ids = new Dictionary<string, string>();
		public string nameID = string.Empty;
		public string descriptionID = string.Empty;
		public Texture2D texture = null;

		[System.NonSerialized]
		public bool wasRecentlyCompleted = false;

		/// <summary>
		/// Starts at -1, so a freshly parsed achievement counts as having progress, even at zero,
		/// until Report runs once.
		/// </summary>
		private float _lastReportProgress = -1;

		//get the platform id of the achievment
		public string localPlatformId
		{
			get { return IdForPlatform(uFuga.edition); }
		}

		public string IdForPlatform(uFuga.Edition pEdition)
		{
			string id = pEdition.ToString();			
			if(ids.ContainsKey(id))
			{
				return ids[id];
			}
			return string.Empty;
		}

		public bool HasProgress()
		{
			if(Progress > _lastReportProgress)
			{
				return true;
			}
			return false;
		}

		public void Reset()
		{
			_lastReportProgress = 0;
			wasRecentlyCompleted = false;
			current = 0;
		}

		public void Report()
		{
			_lastReportProgress = Progress;
		}

		//Properties
		public float Progress
		{
			// For example, current 3 and max 10 give 0.3, and current 15 gives 1 after clamping.
			get { return Mathf.Clamp01(current / max); }
		}

		public string Name
		{
			get { return LanguageManager.Instance.GetText(nameID); }
		}

		public string Description
		{
			get { return LanguageManager.Instance.GetText(descriptionID); }
		}

		public void Parse(string txtToParse)
		{
			//text format: id,edition%platformId&edition%platformId,max,nameId,descriptionId,secret,texture
			
			string[] split = txtToParse.Split(',');

			// For the line a1,X%p1&Y%p2,10,n,d,true this sets id a1, maps X to p1 and Y to p2, and
			// sets max 10 and secret true; secret is true only for exactly that lowercase text.
			this.id = split[0];
			string[] splitIds = split[1].Split('&');

			foreach(string idSplit in splitIds)
			{
				if(idSplit.Length > 0)
				{
					string gcId = idSplit.Split('%')[0];
					string platformId = idSplit.Split('%')[1];
					ids[gcId] = platformId;
				}
			}			
			
			this.max = int.Parse(split[2]);
			this.nameID = split[3];
			this.descriptionID = split[4];
			this.secret = (split[5] == "true");
		}
	}
}
