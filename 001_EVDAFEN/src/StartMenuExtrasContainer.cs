/*
 * Arranges two start-menu buttons in two slots recorded at Start. When the cross-promotion button
 * has a promo, FacebookButton takes the top slot and the promo tweens in. Otherwise FacebookButton
 * moves into the promo's bottom slot and the promo snaps out.
 */
using EVDAFEN;
using UnityEngine;

public class StartMenuExtrasContainer : MonoBehaviour
{
    public TransformBistate FacebookButton;
    public CrossPromotionButton CrossPromoButton;

    private TransformBistate _crossPromoTBS;
    private Vector3 _topSlot;
    private Vector3 _bottomSlot;

	private void Start () 
    {
        _topSlot = FacebookButton.transform.localPosition;
        _bottomSlot = CrossPromoButton.transform.localPosition;
        _crossPromoTBS = CrossPromoButton.GetComponent<TransformBistate>();
    }

    private void LeavingMenuState()
    {
        _crossPromoTBS.TweenOut();
        FacebookButton.TweenOut();
    }

    private void EnteringMenuState()
    {
        Debug.Log("++++ Entering menu state!");
        CrossPromoButton.Refresh();
        
        if (CrossPromoButton.HasPromo)
        {
            // Sets both bistate positions and the current position to the chosen slot, and calls
            // ApplyChanges before any tween runs.
            FacebookButton.InState.Position = FacebookButton.OutState.Position = FacebookButton.transform.localPosition = _topSlot;
            FacebookButton.ApplyChanges();
            _crossPromoTBS.TweenIn();
        }
        else
        {
            FacebookButton.InState.Position = FacebookButton.OutState.Position = FacebookButton.transform.localPosition = _bottomSlot;
            FacebookButton.ApplyChanges();
            _crossPromoTBS.SnapOut();
        }

        var profile = PlayerProfileRegistry.Instance.ActiveProfile;
        // The button appears only when the service is available and the profile is neither
        // connected nor playing for the first time.
        if (FacebookManager.Instance.IsAvailable && !profile.IsConnectedToFacebook && !profile.IsFirstTimePlaying)
        {
            FacebookButton.TweenIn();
        }
        else
        {
            FacebookButton.SnapOut();
        }
    } 

    private  void OnFacebookButton()
    {
        // Hides the button only on a fully authorized response; any other response leaves it
        // showing.
        FacebookAuthorizationFlow.Authorize((pResponse) => 
        {
            if (pResponse == FacebookAuthorizationFlow.AuthorizationResponse.FullyAuthorized)
            {
                FacebookButton.TweenOut();
            }
        });
    }
}
