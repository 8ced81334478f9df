using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// A panel of a foldout list: folded it shows its header, open it is OpenHeight tall.
	/// </summary>
	public class FoldoutListPanel : MonoBehaviour
	{
		/// <summary>
		/// Whatever the owner of the list keeps with the panel (e.g. the item it shows).
		/// </summary>
		public object Extra { get; set; }

		public float OpenHeight { get; protected set; }

		public void Open()
		{
			throw new NotImplementedException("issue #6");
		}

		public void OnShow()
		{
			throw new NotImplementedException("issue #6");
		}

		public void OnHide()
		{
			throw new NotImplementedException("issue #6");
		}
	}
}
