using EVDAFEN;
using UnityEngine;

/// <summary>
/// The player's animated body: clothes and skin colours, the animation clip it plays, and its voice.
/// </summary>
public class PlayerBodySprite : MonoBehaviour
{
	public enum BodySpriteClipId
	{
		Idle = 0,
		Walk = 1,
		Jump = 2,
		JumpStatic = 3,
		JumpStaticUp = 4,
		JumpStraight = 5,
		JumpStraightStatic = 6,
		Fall = 7,
		FallStatic = 8,
		FallRollup = 9,
		FallStraight = 10,
		FallStraightStatic = 11,
		Cartwheel = 12,
		Somersault = 13,
		HoldUmbrella = 14,
		Huge = 15
	}

	public float HalfHeight = 1.4f;

	/// <summary>
	/// The sounds of the body's voice.
	/// </summary>
	public VoiceSkinManifest Voice;

	private tk2dAnimatedSprite _sprite;
	private bool _isMirrored;
	private Color _color = Color.white;

	/// <summary>
	/// Tint of the body (the shop greys out a mannequin with it).
	/// </summary>
	public Color Color
	{
		get { return _color; }
		set
		{
			_color = value;
			foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>())
			{
				sprite.color = value;
			}
		}
	}

	public BodySpriteClipId CurrentClip { get; private set; }

	/// <summary>
	/// Mirrored, the body faces right.
	/// </summary>
	public bool IsMirrored
	{
		get { return _isMirrored; }
		set
		{
			_isMirrored = value;
			Vector3 scale = transform.localScale;
			transform.localScale = new Vector3(Mathf.Abs(scale.x) * (value ? -1f : 1f), scale.y, scale.z);
		}
	}

	protected void Awake()
	{
		_sprite = GetComponent<tk2dAnimatedSprite>();
	}

	/// <summary>
	/// Plays the clip, unless it is playing already.
	/// </summary>
	public void Play(BodySpriteClipId pClip)
	{
		if (pClip != CurrentClip)
		{
			ForcePlay(pClip);
		}
	}

	/// <summary>
	/// Plays the clip from its start, even when it is already playing.
	/// </summary>
	public void ForcePlay(BodySpriteClipId pClip)
	{
		CurrentClip = pClip;
		if (_sprite != null)
		{
			_sprite.Play(_sprite.GetClipIdByName(pClip.ToString()), 0f);
		}
	}

	/// <summary>
	/// Dresses the body in the clothes and colours of the active profile.
	/// </summary>
	public void LoadSettingsFromProfile()
	{
		PlayerSkinManager.MaterialSet materials = PlayerSkinManager.Instance.GetMaterialsForSettings(
			PlayerProfileRegistry.Instance.ActiveProfile.GetCustomizationSettings());
		if (renderer != null)
		{
			renderer.materials = new Material[] { materials.BaseMaterial, materials.StaticMaterial, materials.OverlayMaterial };
		}
	}

	public void ResetPositionAndRotation()
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
}
