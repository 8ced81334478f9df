/*
 * Menu state that runs the tutorial pages over the prepared game. On entry it ensures a tutorial
 * tower, settles the control mode, freezes the player and shows page 0. GoToPage tells each page
 * when it is left or entered, and stepping past the last page switches to the Game state. While a
 * non-final page is shown, the Next button pulses on an Invoke chain.
 */
using UnityEngine;

public class TutorialMenuState : MenuState
{
    public GameContext GameContext;
    
    public TutorialTalkingHead TalkingHead;
    public TiltingDevice TiltingDevice;
    public TransformBistate NextButton;
    public TransformBistate PlayButton;
    public TransformBistate SkipButton;
    
    public TutorialPage[] Pages;

    public TransformBistate OnScreenControls;

    /// <summary>
    /// Holds -1 until the first page is shown; GoToPage and LeaveState call OnLeft only when it is
    /// 0 or more.
    /// </summary>
    protected int _currentPage = -1;

    protected override void EnterState(object pExtraParameter)
    {
        var profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;

        // Start's Play and Tutorial buttons come here with the game prepared behind the menu; the pages need the tutorial tower.
        if (!(GameContext.TowerLayout is EVDAFEN.TutorialTowerLayout))
        {
            GameContext.NextGameParameters = new EVDAFEN.GameParameters(new EVDAFEN.TutorialTowerLayout(GameContext.CreateTowerLayout()));
            GameContext.PrepareGame(GameContext.NextGameParameters);
        }
        
        // Only a first-time player gets a default: touch control exactly when the device is a
        // tablet, copied to the player's controller.
        if (profile.IsFirstTimePlaying)
        {
            profile.UseTouchControl = EVDAFEN.DeviceUtility.IsDeviceTablet;
            GameContext.Player.Controller.UseTouchInput = profile.UseTouchControl;
        }

        TiltingDevice.UseTouchControl = profile.UseTouchControl;


        if (TiltingDevice.UseTouchControl)
        {
            profile.TouchTutorialSeen = System.DateTime.Today;
        }
        else
        {
            profile.TiltTutorialSeen = System.DateTime.Today;
        }

        GameContext.Player.Controller.IsControlFrozen = true;

        if (GameContext.Player.Controller.UseTouchInput)
        {
            OnScreenControls.TweenIn();
        }

        GoToPage(0);
        Invoke("OnEnteredState", TweenInBistates());
        PlayButton.SnapOut();
        NextButton.TweenIn();
        
        Invoke("PulseNextButton", 2f);

        if (profile.IsFirstTimePlaying)
        {
            SkipButton.SnapOut();
        }
        else
        {
            SkipButton.TweenIn();
        }

        var pos = GameContext.TrackingCamera.transform.localPosition;
        Go.to(GameContext.TrackingCamera.transform, 0.7f, new TweenConfig()
            .localPosition(new Vector3(pos.x,13.5f,pos.z), false).setEaseType(EaseType.QuadIn));
    }

    void PulseNextButton()
    {
        // Scales up over 0.2 seconds; PulseNextButtonDown then scales back and schedules this
        // method again in 2 seconds. The chain stops once the state is inactive or the last page
        // is showing, which also covers an empty Pages array, where both sides are -1.
        if (!IsActiveState || _currentPage == Pages.Length - 1)
            return;

        Go.to(NextButton.transform, 0.2f, new TweenConfig().scale(1.15f, false));

        Invoke("PulseNextButtonDown", 0.2f);
    }
	
	void PulseNextButtonDown()
    {
        if (!IsActiveState || _currentPage == Pages.Length - 1)
            return;

        Go.to(NextButton.transform, 0.2f, new TweenConfig().scale(1f, false));


        Invoke("PulseNextButton", 2f);
    }

    public override void LeaveState()
    {
        if (_currentPage >= 0)
            Pages[_currentPage].OnLeft();
        TalkingHead.Hide();

        Invoke("OnLeftState", TweenOutBistates());
        PlayButton.TweenOut();
        OnScreenControls.TweenOut();
    }

    protected System.Collections.Generic.IEnumerable<Floor> GetLowestFloors()
    {
        // Skips the first entry of LevelGenerator.Floors and collects up to the next seven; with
        // 10 floors, it returns the 2nd through the 8th.
        int i = 0;

        var result = new System.Collections.Generic.List<Floor>();

        foreach (var floor in GameContext.LevelGenerator.Floors)
        {
            if (i != 0)
            {
                result.Add(floor);
            }
            i++;
            if (i >= 8)
                break;
        }
        return result;
    }

    public void HideFloors()
    {
        foreach (var floor in GetLowestFloors())
            floor.TweenHeightOffset(20f, 0f, 0.8f);
    }

    public void ShowFloors()
    {
        float heightDelay = 0;

        // Each floor starts 0.15 seconds after the one below it, so the seventh starts at 0.9
        // seconds.
        foreach (var floor in GetLowestFloors())
        {
            floor.TweenHeightOffset(0f, heightDelay, 0.4f);
            heightDelay += 0.15f;
        }
    }

    protected void OnNextButton()
    {
        GoToPage(_currentPage + 1);
    }



    protected void OnSkipButton()
    {
        // Enters the last page first so its OnEntered and button swap run, then steps past it into
        // the Game state.
        GoToPage(Pages.Length - 1);
        GoToPage(Pages.Length);
    }

    protected override void OnBack()
    {
        // Back skips the tutorial even for first-time players, whose Skip button is hidden.
        OnSkipButton();
    }

    protected void GoToPage(int pPageIndex)
    {
        // An index past the end switches to the Game state without changing _currentPage; an empty
        // Pages array goes there straight from EnterState.
        if (pPageIndex >= Pages.Length)
        {
            MenuStateCollection.SwitchToState("Game", null);
        }
        else
        {
            if (_currentPage >= 0)
                Pages[_currentPage].OnLeft();
            _currentPage = pPageIndex;
            // Assigned before OnEntered, so Menu is already set while the page enters.
            Pages[_currentPage].Menu = this;
            Pages[_currentPage].OnEntered();


            if (_currentPage == Pages.Length - 1)
            {
                NextButton.TweenOut();
                SkipButton.TweenOut();
                
                PlayButton.TweenIn();
            }
        }
    }
}
