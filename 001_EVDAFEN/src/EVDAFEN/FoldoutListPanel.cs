using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// A panel of a foldout list: folded it shows its header, open also its Details; one panel of a list is
	/// open at a time.
	/// </summary>
	public class FoldoutListPanel : MonoBehaviour
	{
		/// <summary>
		/// What only an open panel shows (may be null).
		/// </summary>
		public GameObject Details;

		private const float FoldedHeight = 1.0f;
		private const float OpenedHeight = 2.0f;

		private bool _isOpen;

		/// <summary>
		/// The list the panel is in.
		/// </summary>
		internal MyStuffFoldoutList List;

		/// <summary>
		/// Whatever the owner of the list keeps with the panel (e.g. the item it shows).
		/// </summary>
		public object Extra { get; set; }

		public float OpenHeight
		{
			get { return OpenedHeight; }
		}

		internal float Height
		{
			get { return _isOpen ? OpenedHeight : FoldedHeight; }
		}

		public void Open()
		{
			if (List != null)
			{
				foreach (FoldoutListPanel panel in List.Panels)
				{
					panel.SetOpen(panel == this);
				}
				List.LayoutPanels();
			}
			else
			{
				SetOpen(true);
			}
		}

		public void Close()
		{
			SetOpen(false);
			if (List != null)
			{
				List.LayoutPanels();
			}
		}

		/// <summary>
		/// The page of the panel is shown again: it shows as it was left (folded, see OnHide).
		/// </summary>
		public void OnShow()
		{
			SetOpen(_isOpen);
		}

		/// <summary>
		/// The page of the panel is hidden: the panel folds.
		/// </summary>
		public void OnHide()
		{
			Close();
		}

		internal void SetOpen(bool pOpen)
		{
			_isOpen = pOpen;
			if (Details != null)
			{
				Details.SetActive(pOpen);
			}
		}
	}
}
