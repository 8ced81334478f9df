/*
 * Builds a static copy of the player's look for display. Show plays a clip on the source sprite,
 * then clones each of its children under this object at zero offset, identity rotation and unit
 * scale on the given layer. Release destroys every child here. Show adds clones without removing
 * earlier ones, so Release is needed between poses.
 */
using UnityEngine;


public class PlayerPoser : MonoBehaviour
{
    public PlayerBodySprite PlayerSprite;
	
    public void Show(PlayerBodySprite.BodySpriteClipId pAnimationId, int pLayer)
    {
        this.PlayerSprite.Play(pAnimationId);

        for (int i = 0; i < this.PlayerSprite.transform.childCount; i++)
        {
            GameObject clone = Object.Instantiate(this.PlayerSprite.transform.GetChild(i).gameObject) as GameObject;
            clone.transform.parent = this.transform;
            clone.transform.localPosition = Vector3.zero;
            clone.transform.rotation = Quaternion.identity;
            clone.transform.localScale = Vector3.one;
            clone.layer = pLayer;
        }
    }

    public void Release()
    {
        for (int i = this.transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(this.transform.GetChild(i).gameObject);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(this.transform.position + new Vector3(0f, -3.5f, 0f), new Vector3(2f, 2f, 2f));
    }
}
