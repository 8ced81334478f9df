/*
 * Presents one daily reward slot in three variants, previous, current and next, each a StateButton
 * with its own container, texts, icons and optional button. Set writes the same value,
 * description, icons and button text into every variant. It then shows only the variant that
 * matches the chosen state and hides the rest, disabling their colliders. The whole slot is shown
 * and hidden through a TransformBistate on the same object, and collection is reported through
 * onCollect.
 */
using UnityEngine;

public class DailyRewardButton : MonoBehaviour
{
    public enum State
    {
        Previous,
        Current,
        Next,
    }

    [System.Serializable]
    public class StateButton
    {
        public State State;
        public GameObject Container;
        public tk2dTextMesh ValueText;
        public tk2dTextMesh DescriptionText;
        public tk2dSprite SmallIconSprite;
        public tk2dSprite LargeIconSprite;
        public tk2dButton Button;
        public tk2dTextMesh ButtonTextMesh;
        public float Height = 1f;

        /// <summary>
        /// Each setter returns quietly when its target is unassigned, so a variant may leave out
        /// any of these elements.
        /// </summary>
        public string Value { set { if (ValueText == null) { return; } ValueText.text = value; ValueText.Commit(); } }
        public string Description { set { if (DescriptionText == null) { return; } DescriptionText.text = value; DescriptionText.Commit(); } }

        public string SmallIcon { set { if (SmallIconSprite == null) { return; } SmallIconSprite.spriteId = SmallIconSprite.GetSpriteIdByName(value); } }
        public string LargeIcon { set { if (LargeIconSprite == null) { return; } LargeIconSprite.spriteId = LargeIconSprite.GetSpriteIdByName(value); } }

        public string ButtonText { set { if (ButtonTextMesh == null) { return; } ButtonTextMesh.text = value; EVDAFEN.tk2dExtensions.ScaleToFit(ButtonTextMesh, 5f); ButtonTextMesh.Commit(); } }

        public void Show()
        {
            EVDAFEN.GameObjectUtility.SetVisibleRecursively(Container.transform,true);
            if (Button != null)
            {
                // The view camera is looked up again on every Show.
                Button.viewCamera = EVDAFEN.CameraUtility.GetFirstCameraFor(Button.gameObject);
                Button.collider.enabled = true;
            }
        }

        public void Hide()
        {
            EVDAFEN.GameObjectUtility.SetVisibleRecursively(Container.transform, false);
            if (Button != null)
            {
                
                Button.collider.enabled = false;
            }
        }

    }

    public StateButton[] StateButtons;

    public event System.Action<DailyRewardButton> onCollect;

    /// <summary>
    /// A slot starts out showing its Next variant.
    /// </summary>
    State _state = State.Next;

    public State ActiveState { get { return _state; } set { _state = value; Rebuild(); } }

    public void Set(State state, string value, string description, string buttonText)
    {
        // The short overload passes empty icon names to every variant.
        Set(state, value, description, buttonText, string.Empty, string.Empty);
    }


    public void Set(State state, string value, string description, string buttonText, string smallIcon, string largeIcon)
    {
        //change all the states so they stay up to date
        foreach (var button in StateButtons)
        {
            button.Value = value;
            button.Description = description;
            button.SmallIcon = smallIcon;
            button.LargeIcon = largeIcon;
            button.ButtonText = buttonText;
        }

        // Assigned to the field rather than through ActiveState, so Rebuild runs only once.
        _state = state;
        Rebuild();
    }

    private void Rebuild()
    {
        foreach (var button in StateButtons)
        {
            if (button.State == _state)
                button.Show();
            else
                button.Hide();
        }
    }

    public void OnCollect()
    {
        if (onCollect != null)
            onCollect(this);
    }

    public void Hide()
    {
        GetComponent<TransformBistate>().TweenOut();
    }

    public void Show()
    {
        GetComponent<TransformBistate>().TweenIn();
        Rebuild();
    }

    public float Height
    {
        get
        {
            // Uses the first variant whose State matches, and returns 0 when no variant has the
            // active state.
            foreach (var button in StateButtons)
            {
                if (button.State == _state)
                    return button.Height;
            }

            return 0f;
        }
    }
}
