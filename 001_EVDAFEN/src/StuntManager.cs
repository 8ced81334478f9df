using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

public class StuntManager : MonoBehaviour
{
    // delegates /////////////////////////////////////////////////////////////////
    public event Action<Stunt> StuntCompleted;
    
    // externals /////////////////////////////////////////////////////////////////
    public GameContext GameContext;

    // api accessors /////////////////////////////////////////////////////////////
    public int MaxSimultaneousStunts
    {
        get
        {
            if(HasShownTutorial)
            {
                return 3;
            }
            
            // the user hasn't shown the tutorial yet, so only do the tutorial stunt if slots available
            return 1;
        }
    }

    public bool HasCompletedStunts
    {
        get
        {
            foreach (var stunt in _activeStunts)
            {
                if (stunt.IsCompleted)
                {
                    return true;
                }
            }
            return false;
        }
    }
    
    public Stunt GetFirstCompletedStunt()
    {
        foreach (var stunt in _activeStunts)
        {
            if (stunt.IsCompleted)
            {
                return stunt;
            }
        }
        return null;
    }
    
    public bool IsEnabled { get { return _isEnabled; } set { _isEnabled = value; } }
    public IEnumerable<Stunt> ActiveStunts { get { return _activeStunts; } }
    public IEnumerable<Stunt> CompletedStunts 
    {
        get
        {
            var list = new List<Stunt>();
            foreach (var stunt in _activeStunts)
            {
                if (stunt.IsCompleted)
                    list.Add(stunt);
            }
            return list;
        }
    }

    // private members ///////////////////////////////////////////////////////////
    bool _isEnabled = false;
    enum EligibilityThreshold
    {
        Strict = 0, Loose = 1
    }

    List<Stunt> _activeStunts = new List<Stunt>();
    
    // api functions ///////////////////////////////////////////////////////////
    public void RemoveCompletedStunts()
    {
        var keepers = new List<Stunt>();
        foreach (var stunt in _activeStunts)
        {
            if (stunt.IsCompleted)
            {
                stunt.Completed -= OnStuntCompleted;
                Destroy(stunt.gameObject);
            }
            else
            {
                keepers.Add(stunt);
            }
        }
        _activeStunts = keepers;
        
        FillUpStunts();
    }

    public void ClearNewStatus()
    {
        foreach (var stunt in _activeStunts)
        {
            stunt.IsNew = false;
        }
    }
    
    public void Reload()
    {
        foreach (var stunt in _activeStunts)
        {
            stunt.Completed -= OnStuntCompleted;
            Destroy(stunt.gameObject);
        }
        _activeStunts.Clear();
        LoadActiveStuntsFromProfile();
    }
    
    // unity functions ///////////////////////////////////////////////////////////
    void Start()
    {
        GameContext.GameStarting += OnGameStarted;
        LoadActiveStuntsFromProfile();
    }

    void OnGameStarted()
    {
        if (!_isEnabled)
        {
            return;
        }
        foreach (var stunt in _activeStunts)
        {
            stunt.StartGame(GameContext);
        }
    }

    // logic and helpers ///////////////////////////////////////////////////////////
    public bool HasShownTutorial
    {
        get  
        {
            return PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.CompletedStuntsCount >= 1;
        }
    }
    
    void LoadActiveStuntsFromProfile()
    {
        var stunts = PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;
        var stuntIdz = new List<string>(stunts.ActiveStuntIds);
        foreach (var id in stuntIdz)
        {
            var prefab = ScriptableDatabase<StuntDatabase>.Instance.FindStunt(id);
            if (null == prefab)
            {
                Debug.LogWarning("Player has progress in a stunt that doesn't exist in the database");
                stunts.AbandonStunt(id);
            }
            else
            {
                ActivateStunt(prefab);
            }
        }
        
        // Fill out remaining stunts slots
        FillUpStunts();
    }
    
    void ActivateStunt(Stunt pPrefab)
    {
        var stunt = Instantiate(pPrefab) as Stunt;
        if (null == stunt)
        {
            Debug.LogError("Couldn't instantiate stunt somehow");
            return;
        }

        stunt.transform.parent = transform;
        
        if(stunt.IsPossibleToComplete)
        {
            stunt.Completed += OnStuntCompleted;
            _activeStunts.Add(stunt);
        }
        else
        {
            // Remove the stunt. This is done by making the player think it's completed, then clean it up.

            var stuntProgress = PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;

            stuntProgress.AbandonStunt(stunt.Id);
            stuntProgress.SetCompleteCount(stunt.Id, stuntProgress.GetCompleteCount(stunt.Id) + 1);
            Destroy(stunt.gameObject);
        }
    }
    
    void OnStuntCompleted(Stunt pStunt)
    {
        pStunt.Completed -= OnStuntCompleted;

        if (null != StuntCompleted)
        {
            StuntCompleted(pStunt);
        }
    }

    public void LeftMyStuff()
    {
        foreach (var stunt in _activeStunts)
        {
            stunt.OnLeftMyStuff();
        }
    }

    public void CashedRewardToken()
    {
        foreach (var stunt in _activeStunts)
        {
            stunt.OnCashedRewardToken();
        }
    }
    
    public void SignalStuntSkipped(Stunt pStunt)
    {
        foreach (var stunt in _activeStunts)
        {
            stunt.OnSkippedStunt(pStunt);
        }
    }
    
    // Checks for stunts whose complete counts lag behind the highest one.
    public void ResyncCompleteCounts()
    {
        var stuntProgress = PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;

        // Find highest count
        int highestCompleteCount = 0;
        foreach (var stunt in ScriptableDatabase<StuntDatabase>.Instance.AllStunts)
        {
            highestCompleteCount = Mathf.Max(highestCompleteCount, stuntProgress.GetCompleteCount(stunt.Id));
        }
        
        // Resync them, give or take 1.
        bool hasChanges = false;
        foreach (var stunt in ScriptableDatabase<StuntDatabase>.Instance.AllStunts)
        {
            int targetCount = highestCompleteCount - 1;
            if(stuntProgress.GetCompleteCount(stunt.Id) < targetCount)
            {
                Debug.Log(string.Format("Resyncing stunt {0}: From {1} to {2}", 
                    stunt.Id, stuntProgress.GetCompleteCount(stunt.Id), targetCount));
                hasChanges = true;
                stuntProgress.SetCompleteCount(stunt.Id, targetCount);
            }
        }
        
        // Save if we made changes
        if (hasChanges)
        {
            PlayerProfileRegistry.Instance.SaveProfiles();
        }
    }

    public void FillUpStunts()
    {
        var stuntProgress = PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;
        
        bool hadChanges = false;
        
        // Check other stunts' complete counts, now that many may have changed
        ResyncCompleteCounts();
        
        // Do we have a Monument? We don't want more than one such stunt at a time.
        bool hasMonumentStunt = false;
        foreach (var ss in _activeStunts)
        {
            if(ss.Category == Stunt.StuntCategory.Accumulate)
            {
                hasMonumentStunt = true;
                break;
            }
        }

        Debug.Log("StuntManager: Pre-refill, we have the following stunts: "
            + EnumerableExtensions.Join(", ", PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.ActiveStuntIds));
        while (_activeStunts.Count < MaxSimultaneousStunts)
        {
            // Passes, each only if the previous found nothing:
            // - with a single slot, pick the first strictly eligible stunt
            // - without a monument stunt, look for one among the first eligible stunts
            // - look for a stunt whose category isn't active yet
            // - pick any strictly eligible stunt
            // - pick any loosely eligible stunt

            Stunt selectedPrefab = null;

            // Pick the first eligible stunt if only one slot available
            if(null == selectedPrefab && 1 == MaxSimultaneousStunts)
            {
                foreach(var prefab in ScriptableDatabase<StuntDatabase>.Instance.AllStunts)
                {
                    if(IsEligibleStunt(prefab, EligibilityThreshold.Strict))
                    {
                        selectedPrefab = prefab;
                        break;
                    }
                }
            }

            if(null == selectedPrefab && !hasMonumentStunt)
            {
                // Look for monument stunt
                int o = 5;  // At most five stunts; could be just 2-3, easier to handle this way though.
                foreach(var prefab in ScriptableDatabase<StuntDatabase>.Instance.AllStunts)
                {
                    if(IsEligibleStunt(prefab, EligibilityThreshold.Strict))
                    {
                        o--;
                        if(prefab.Category == Stunt.StuntCategory.Accumulate)
                        {
                            // Found one that hasn't been played!
                            selectedPrefab = prefab;
                            hasMonumentStunt = true;
                            break;
                        }
                    }
                    if(o <= 0)
                        break;
                }
            }
            
            if(null == selectedPrefab)
            {
                // Look for stunt with unique category
                int o = 5;
                foreach(var prefab in ScriptableDatabase<StuntDatabase>.Instance.AllStunts)
                {
                    if(o <= 0)
                        break;
                    
                    if(IsEligibleStunt(prefab, EligibilityThreshold.Strict))
                    {
                        o--;
                        bool typeAlreadyInUse = false;
                        foreach(var ss in _activeStunts)
                        {
                            if(ss.Category == prefab.Category)
                            {
                                typeAlreadyInUse = true;
                                break;
                            }
                        }
                        if(!typeAlreadyInUse)
                        {
                            // Found one that hasn't been played!
                            selectedPrefab = prefab;
                            break;
                        }
                    }
                }
            }
    
            if(null == selectedPrefab)
            {
                // Look for any eligible stunt, similar completed count for all stunts
                foreach(var prefab in ScriptableDatabase<StuntDatabase>.Instance.AllStunts)
                {
                    if(IsEligibleStunt(prefab, EligibilityThreshold.Strict))
                    {
                        selectedPrefab = prefab;
                        break;
                    }
                }
            }

            if(null == selectedPrefab)
            {
                // Broaden restriction to allow categories that are already active
                foreach(var prefab in ScriptableDatabase<StuntDatabase>.Instance.AllStunts)
                {
                    if(IsEligibleStunt(prefab, EligibilityThreshold.Loose))
                    {
                        selectedPrefab = prefab;
                        break;
                    }
                }
            }

            if(null != selectedPrefab)
            {
                // Create and mark prefab
                stuntProgress.BeginStunt(selectedPrefab.Id);
                ActivateStunt(selectedPrefab);
                hadChanges = true;
            }
            else
            {
                break;  // No more eligible stunt, so end it
            }
        }
        
        if(hadChanges)
        {
            PlayerProfileRegistry.Instance.SaveProfiles();
        }
    }

    bool IsEligibleStunt(Stunt pStunt, EligibilityThreshold pThreshold)
    {
        var stuntProgress = PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress;

        // Don't include stunt if
        // already active as one of our stunts
        if(stuntProgress.HasActiveStunt(pStunt.Id))
        {
            return false;
        }
        
        // a stunt of the same category is already active; checked when strict,
        // and always for ReachFloorX stunts.
        if (EligibilityThreshold.Strict == pThreshold || Stunt.StuntCategory.ReachFloorX == pStunt.Category)
        {
            foreach (var stunt in _activeStunts)
            {
                if (stunt.Category == pStunt.Category)
                {
                    return false;
                }
            }
        }

        // For the main stunts, check complete counts to make sure they are different enough
        if (!pStunt.DisconnectLoop)
        {
            // Find lowest complete count among the main stunts
            int lowestCompleteCount = int.MaxValue;
            foreach(var i in ScriptableDatabase<StuntDatabase>.Instance.AllStunts)
            {
                if(!i.DisconnectLoop)
                {
                    lowestCompleteCount = Mathf.Min(lowestCompleteCount, stuntProgress.GetCompleteCount(i.Id));
                }
            }
            if(stuntProgress.GetCompleteCount(pStunt.Id) != lowestCompleteCount)
            {
                // we only choose from stunts with the lowest complete count
                return false;
            }
        }
        else if(stuntProgress.GetCompleteCount(pStunt.Id) > 0)
        {
            // Disconnect-from-loop stunts can only be used once
            return false;
        }
        
        // all conditions are valid
        return true;
    }
}
