/*
 * Facebook session, permissions and graph calls. The Facebook service beneath is a stand-in: it is
 * not available here, so nobody is ever authorized, graph requests get no result and posts are
 * only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	public class FacebookManager
	{
		private static FacebookManager _instance;

		private string _applicationId;
		private List<string> _grantedPermissions = new List<string>();

		/// <summary>
		/// Raised when an authorization ends; the argument tells whether it was cancelled.
		/// </summary>
		public event Action<bool> Authorized;

		public static FacebookManager Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new FacebookManager();
				}

				return _instance;
			}
		}

		public bool IsAvailable
		{
			get { return false; }
		}

		public bool HasBasicInformation
		{
			get { return false; }
		}

		public bool HasAllPermissions
		{
			get { return false; }
		}

		public string UserId
		{
			get { return string.Empty; }
		}

		public string ApplicationId
		{
			get { return _applicationId; }
		}

		public List<string> GrantedPermissions
		{
			get { return _grantedPermissions; }
		}

		public void Initialize(string pAppId, string[] pReadPermissions, string[] pWritePermissions)
		{
			_applicationId = pAppId;
		}

		/// <summary>
		/// Facebook is not available, so the authorization ends at once as cancelled.
		/// </summary>
		public void Authorize(Action pOnDone)
		{
			Debug.Log("Facebook: not available, not authorized");

			if (Authorized != null)
			{
				Authorized(true);
			}

			if (pOnDone != null)
			{
				pOnDone();
			}
		}

		public void EndSession()
		{
		}

		public bool HasPermission(string pPermission)
		{
			return _grantedPermissions.Contains(pPermission);
		}

		public void GraphGet(string pPath, Action<object> pOnResult)
		{
			Debug.Log("Facebook: not available, no result for " + pPath);

			if (pOnResult != null)
			{
				pOnResult(null);
			}
		}

		public void GraphPost(string pPath, Dictionary<string, object> pParameters)
		{
			Debug.Log("Facebook: not available, not posted to " + pPath);
		}

		public void ShowPostDialog(string pName, string pCaption, string pDescription, string pLink, string pPicture)
		{
			Debug.Log("Facebook: not available, no post dialog for " + pName);
		}
	}
}
