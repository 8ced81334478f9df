/*
 * Drives one selectable booster tile. It shows a free, stock-count or coin-price label taken from
 * the active profile's inventory, and it toggles the selected visuals. A click flips IsSelected,
 * which refreshes the visuals, enables or disables the booster in GameParameters, raises
 * CombinationEnabled for boosters that have a combination, and then raises StateChanged.
 * BoosterMetadata must be assigned before Start, because UpdateElements reads its Id. The setters
 * rely on the tk2dButton cached in Awake.
 */
using EVDAFEN;
using UnityEngine;

[RequireComponent(typeof(tk2dSlicedSprite))]
[RequireComponent(typeof(tk2dButton))]
public class BoosterSelectButton : MonoBehaviour
{
    public GameParameters GameParameters;
    public AudioClip OverrideActivationSound;
    public tk2dSprite Icon;
    public tk2dSlicedSprite BackgroundOn;
    public tk2dSlicedSprite Checkbox;
    public tk2dSlicedSprite DeselectedTag;
    public tk2dSlicedSprite SelectedTag;
    public tk2dTextMesh FreeText;
    public tk2dTextMesh PriceText;
    public tk2dTextMesh StockText;
    public Sun Shine;

    private BoosterMetadata _boosterMetadata;
    private bool _isFreeBooster;
    protected tk2dButton _tkButton;
    protected tk2dSlicedSprite _tkSlicedSprite;
    protected Transform _myTransform;
    protected bool _selectedState = false;


    #region Events and properties
    public event System.Action<bool, BoosterMetadata> StateChanged;
    public event System.Action<BoosterMetadata> CombinationEnabled;

    public bool IsLocked { get; set; }

    public bool IsFreeBooster
    {
        get { return _isFreeBooster; }
        set
        {
            _isFreeBooster = value;

            UpdateElements();
        }
    }

    public BoosterMetadata BoosterMetadata
    {
        get
        {
            return _boosterMetadata;
        }
        set
        {
            _boosterMetadata = value;

            // Uses _tkButton, so this setter only works after Awake has run.
            Icon.spriteId = Icon.GetSpriteIdByName(_boosterMetadata.InventoryIconName);
            _tkButton.buttonPressedSound = _boosterMetadata.ButtonClickSound;
            UpdateElements();
        }
    }

    public void UpdateElements()
    {
        // All three labels are hidden first, so exactly one of them is active after the branch
        // below.
        PriceText.gameObject.SetActive(false);
        StockText.gameObject.SetActive(false);
        FreeText.gameObject.SetActive(false);

        int forcedCount = PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory.GetForcedUseCount(_boosterMetadata.Id);
        int count = PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory.GetCount(_boosterMetadata.Id);

        // Precedence is free, then stock, then price. For example, a forced count of 0 with 3 in
        // stock shows "3", and an empty stock shows the formatted coin cost.
        if (_isFreeBooster || forcedCount > 0)
        {
            FreeText.gameObject.SetActive(true);
            FreeText.text = LanguageManager.Instance.GetText("bs_free");
            FreeText.Commit();
        }
        else if (count > 0)
        {
            StockText.gameObject.SetActive(true);
            StockText.text = count.ToString();
            StockText.Commit();
        }
        else
        {
            PriceText.gameObject.SetActive(true);
            PriceText.text = TextUtility.FormatInteger(_boosterMetadata.GetCoinCost());
            PriceText.Commit();
        }

        BackgroundOn.gameObject.SetActive(IsSelected);
        Checkbox.gameObject.SetActive(IsSelected);
        SelectedTag.gameObject.SetActive(IsSelected);
        DeselectedTag.gameObject.SetActive(!IsSelected);

        if (IsSelected)
        {
            // yes I know when this is called, but we need it to be big now, not have it transitioning in
            Shine.FadeIn(0.1f);
        }
        else
        {
            Shine.FadeOut(0.1f);
        }
       
    }

    /// <summary>
    /// Gets or sets whether this button is currently selected
    /// </summary>
    public bool IsSelected
    {
        get
        {
            return _selectedState;
        }

        set
        {
            // The state is stored and the visuals are refreshed before the booster is enabled or
            // disabled, so listeners see the tile already updated.
            _selectedState = value;
            UpdateElements();

            if (_selectedState)
            {
                // While selected, the override sound replaces the booster's click sound.
                // Deselecting restores the metadata sound below.
                if (OverrideActivationSound != null)
                {
                    _tkButton.buttonPressedSound = OverrideActivationSound;
                }

                if (GameParameters != null)
                {
                    GameParameters.EnableBooster(this.BoosterMetadata.Id , IsFreeBooster);
                }

                if (BoosterMetadata.Combination != BoosterCombination.None && CombinationEnabled != null)
                {
                    CombinationEnabled(BoosterMetadata);
                }
            }
            else
            {
                _tkButton.buttonPressedSound = _boosterMetadata.ButtonClickSound;
                if (GameParameters != null)
                {
                    GameParameters.DisableBooster(BoosterMetadata.Id);
                }
            }

            // Raised on every assignment, including one that does not change the value.
            if (StateChanged != null)
            {
                StateChanged(IsSelected, BoosterMetadata);
            }
        }
    }
    #endregion

    protected void Awake()
    {
        _myTransform = transform;
        _tkButton = GetComponent<tk2dButton>();
        _tkSlicedSprite = GetComponent<tk2dSlicedSprite>();
    }

    protected void Start()
    {
        UpdateElements();
    }

    protected void Update()
    {
    }

    //////////////////////////////////////////////////////////////////////////
    // Callbacks

    protected void OnClick()
    {
        // A locked click assigns the current value again, which reruns the whole setter:
        // GameParameters is called again and StateChanged fires.
        if (!IsLocked)
        {
            IsSelected = !IsSelected;
        }
        else
        {
            // ADDING THIS SO THAT IF YOU TAP ON A LOCKED BUTTON IT MAKES A NOICE
            IsSelected = IsSelected;
        }
    }
}
