// Stand-in for 2D Toolkit's button: no touch input is read here, Press() does what a tap would.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonPressedEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;

	public Camera viewCamera;
	public string buttonDownSprite = "button_down";
	public string buttonUpSprite = "button_up";
	public string buttonPressedSprite = "button_up";
	public AudioClip buttonDownSound;
	public AudioClip buttonPressedSound;
	public GameObject targetObject;
	public string messageName = string.Empty;
	public float targetScale = 1.1f;
	public float scaleTime = 0.05f;

	/// <summary>
	/// Looks the state sprite names up in the collection of the sprite beside the button and shows the up sprite.
	/// </summary>
	public void RecalculateStateSprites()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite == null)
		{
			return;
		}
		int upSpriteId = string.IsNullOrEmpty(buttonUpSprite) ? -1 : sprite.GetSpriteIdByName(buttonUpSprite);
		if (upSpriteId >= 0)
		{
			sprite.spriteId = upSpriteId;
		}
	}

	/// <summary>
	/// Stand-in only: a full tap (down, pressed, up), then messageName sent to targetObject.
	/// </summary>
	public void Press()
	{
		if (ButtonDownEvent != null)
		{
			ButtonDownEvent(this);
		}
		if (ButtonPressedEvent != null)
		{
			ButtonPressedEvent(this);
		}
		if (ButtonUpEvent != null)
		{
			ButtonUpEvent(this);
		}
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
		{
			targetObject.SendMessage(messageName);
		}
	}
}
