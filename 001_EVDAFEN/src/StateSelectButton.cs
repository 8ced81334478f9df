/*
 * Toggles a selectable button: on shows the background, checkbox and shine and hides this object's
 * own renderer.
 */
using UnityEngine;

public class StateSelectButton : MonoBehaviour
{
	public tk2dSprite Icon;
	public tk2dSlicedSprite BackgroundOn;
	public tk2dSlicedSprite YellowCheckbox;
	public Sun Shine;

	public void SetState(bool on)
	{
		BackgroundOn.gameObject.SetActive(on);
        renderer.enabled = !on;
		YellowCheckbox.gameObject.SetActive(on);
		Shine.gameObject.SetActive(on);
	}
}
