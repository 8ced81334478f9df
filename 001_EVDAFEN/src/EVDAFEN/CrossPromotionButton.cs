using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The start menu's button that promotes another game, when there is a promotion to show.
	/// </summary>
	public class CrossPromotionButton : MonoBehaviour
	{
		public tk2dTextMesh Text;
		public Renderer ImageRenderer;
		
		private CrossPromotionManager.Promo _promo;
		
		public bool HasPromo
		{
			get { return _promo != null; }
		}
		
		/// <summary>
		/// Picks one of the active promos to show, if there is any.
		/// </summary>
		public void Refresh()
		{
			_promo = CrossPromotionManager.Instance.GetRandomPromo();
			if(_promo == null)
			{
				return;
			}
			
			Text.text = _promo.Text;
			Text.Commit();
			if(_promo.Image != null)
			{
				ImageRenderer.material.SetTexture("_MainTex", _promo.Image);
			}
		}
		
		protected void OnClick()
		{
			if(_promo == null)
			{
				return;
			}
			
			IcyTowerMetrics.LogEvent("CrossPromo_Click", new Dictionary<string, string>() { { "id", _promo.Id } });
			WebUtility.OpenURL(_promo.LinkURL, true);
		}
	}
}
