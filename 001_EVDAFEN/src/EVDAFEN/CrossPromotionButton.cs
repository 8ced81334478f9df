using System;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The start menu's button that promotes another game, when there is a promotion to show.
	/// </summary>
	public class CrossPromotionButton : MonoBehaviour
	{
		public bool HasPromo { get; private set; }

		public void Refresh()
		{
			throw new NotImplementedException("issue #5");
		}
	}
}
