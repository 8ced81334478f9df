/*
 * Controls an overlay that hides itself as soon as it awakes. Show reactivates it, sets the
 * localized text only when a string id is given, and moves it back to its parent's origin.
 */
using UnityEngine;
using EVDAFEN;

public class LoadingOverlayBehaviour : MonoBehaviour {
	#region Fields

	private Camera _interfaceCamera;
	public tk2dTextMesh Text;

	#endregion

	#region Properties
	
	public Camera InterfaceCamera {
		get {
			if (this._interfaceCamera == null) {
				// Looked up by name once and cached; later calls reuse the found camera.
				this._interfaceCamera = GameObject.Find("_Interface Camera").GetComponent<Camera>();
			}

			return this._interfaceCamera;
		}
	}

	#endregion

	#region Overrides

	protected void Awake() {
		this.Hide();
	}

	#endregion

	#region Public methods
	
	public void Show(string pMessageStringId) {
		this.gameObject.SetActive(true);

		if (string.IsNullOrEmpty(pMessageStringId) == false) {
			this.SetMessage(LanguageManager.Instance.GetText(pMessageStringId));
		}
		// Resets x and y but keeps z, so the overlay's depth is left as it was.
		this.transform.localPosition = new Vector3(0, 0, this.transform.localPosition.z);
	}

	public void Hide() {
		this.gameObject.SetActive(false);
	}

	public void SetMessage(string pMessage) {
		this.Text.text = pMessage;
		this.Text.Commit();
	}

	#endregion
}
