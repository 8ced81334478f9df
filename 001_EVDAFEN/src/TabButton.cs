using UnityEngine;

public class TabButton : MonoBehaviour
{
    public Camera Camera;

    public AudioClip ClickSound;

    /// <summary>
    /// The small/inactive visual for this tab. 
    /// This object will be hidden when this tab button becomes active
    /// </summary>
    public GameObject SmallButton;

    /// <summary>
    /// The large/active visual for this tab button.
    /// This object will be hidden when this tab button becomes inactive
    /// </summary>
    public GameObject LargeButton;

    public event System.Action<TabButton> Pressed;

    protected float _baseDepth;
    protected bool _isActive;
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            _isActive = value;

            // set the small/large buttons appropriately
            if (_isActive)
            {
                SmallButton.SetActive(false);
                LargeButton.SetActive(true);
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
            }
            else
            {
                SmallButton.SetActive(true);
                LargeButton.SetActive(false);
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _baseDepth);
            }
        }
    }

    protected void Awake()
    {
        SmallButton.SetActive(true);
        LargeButton.SetActive(false);

        _baseDepth = transform.localPosition.z;
        
        // start off inactive
        IsActive = false;

        SetupButton();
    }

    protected void SetupButton()
    {
        // add button, set up so it sends button press to this object
        var button = gameObject.AddComponent<tk2dButton>();
        button.viewCamera = Camera;
        button.scaleTime = 0;
        button.targetScale = 1;
        button.buttonPressedSprite = string.Empty;
        button.buttonUpSprite = string.Empty;
        button.buttonDownSprite = string.Empty;
        button.targetObject = gameObject;
        button.buttonDownSound = ClickSound;
        button.messageName = "OnTabPressed";
    }

    protected void OnTabPressed()
    {
        // let our parent know we were pressed
        if (Pressed != null)
        {
            Pressed(this);
        }
    }
}
