/*
 * Base component for a stunt. It holds display data, completion and skip flags, and progress
 * stored on the active profile, and it runs a per-game lifecycle. StartGame stores the context,
 * subscribes to the context's GameEnded event and calls OnGameStarted; the end event unsubscribes
 * and calls OnGameEnded, so subclasses see one start and one end per StartGame. Subclasses call
 * Complete, which sets the flag and raises Completed.
 */
using System;
using EVDAFEN;
using UnityEngine;

public abstract class Stunt : MonoBehaviour {
    
    public string Id;
    public string IconId;
    public string NameStringId;
    public string DescriptionStringId;
    public StuntCategory Category;
    public bool DisconnectLoop;
    
    public enum StuntCategory
    {
        RewardToken,
        Floor,
        Coin,
        Play,
        Powerup,
        Money,
        Multiplayer,
        Accumulate,
        ReachFloorX
    }
    
    public event Action<Stunt> Completed;

    protected GameContext _gameContext;
    protected bool _hasBeenCompleted;
    protected bool _wasSkipped;
    protected StuntsProgress _stuntsProgress;
    protected bool _isNew;

    protected StuntsProgress StuntsProgress
    {
        get
        {
            // Fetched lazily and then cached, so it stays bound to the profile that was active at
            // first access.
            if ( _stuntsProgress == null )
            {
                _stuntsProgress = PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;
            }
            return _stuntsProgress;
        }
    }

    public bool IsCompleted
    {
        get { return _hasBeenCompleted; }
        set { _hasBeenCompleted = value; }
    }
    public bool WasSkipped
    {
        get { return _wasSkipped; }
    }
    public bool IsNew
    {
        get { return _isNew; }
        set
        {
            // Assigning true does nothing; the flag is only cleared here and is set in Awake.
            if ( !value )
            {
                _isNew = false;
            }
        }
    }
    
    public string GetRealIconId()
    {
        // The first branding replacement whose From equals IconId supplies the icon; if none
        // matches, IconId itself is returned.
        for ( int i = 0; i < BrandingManifest<IcyTowerBranding>.Instance.StuntIconReplacements.Length; ++i )
        {
            if ( BrandingManifest<IcyTowerBranding>.Instance.StuntIconReplacements[i].From == IconId )
            {
                return BrandingManifest<IcyTowerBranding>.Instance.StuntIconReplacements[i].To;
            }
        }

        return IconId;
    }

    public virtual bool IsPossibleToComplete
    {
        get { return true; }
    }
    
    public void ForceComplete()
    {
        // Marked as skipped before completing, so Completed handlers already read WasSkipped as
        // true.
        _wasSkipped = true;
        Complete();
    }
    
    /// <summary>
    /// Adds to the stored progress for this Id, saves it and returns the new total. Example: stored
    /// 3 plus 2 saves and returns 5.
    /// </summary>
    public int AddPersistentProgress(int pAddValue)
    {
        int currentProgress = StuntsProgress.GetStuntProgress(Id) + pAddValue;
        StuntsProgress.SetStuntProgress(Id, currentProgress);
        return currentProgress;
    }

    public virtual int GetPersistentProgressGoal()
    {
        return 0;
    }

    public void StartGame(GameContext pContext)
    {
        _gameContext = pContext;
        _gameContext.GameEnded += Internal_OnGameEnded;
        OnGameStarted();
    }

    private void Internal_OnGameEnded()
    {
        // Unsubscribing here ties each OnGameEnded to exactly one earlier StartGame subscription.
        _gameContext.GameEnded -= Internal_OnGameEnded;
        OnGameEnded();
    }

    protected abstract void OnGameStarted();
    protected abstract void OnGameEnded();

    protected void Awake()
    {
        _isNew = true;
    }

    protected void Complete()
    {
        _hasBeenCompleted = true;
        if ( Completed != null )
        {
            Completed(this);
        }
    }

    public int Remaining
    {
        get
        {
            // A goal of 0 or less means there is no persistent goal, and the result is 0. Example:
            // goal 10 with stored progress 4 gives 6.
            int goal = GetPersistentProgressGoal();
            if ( goal > 0 )
            {
                return goal - StuntsProgress.GetStuntProgress(Id);
            }
            return 0;
        }
    }
    
    public virtual string GetFormattedName()
    {
        return LanguageManager.Instance.GetText(NameStringId);
    }

    public virtual void OnLeftMyStuff()
    {
    }

    public virtual void OnCashedRewardToken()
    {
    }

    public virtual void OnSkippedStunt( Stunt pStunt )
    {
    }

    public int PointValue = 1;
}
