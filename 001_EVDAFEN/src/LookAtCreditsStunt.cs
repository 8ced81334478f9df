/*
 * Completes at a game start if the credits screen was last seen after this stunt began. The stunt
 * is offered only while its complete count is 0.
 */
using EVDAFEN;

public class LookAtCreditsStunt : Stunt
{
    public override bool IsPossibleToComplete
    {
        get
        {
            return PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.GetCompleteCount(Id) == 0;
        }
    }

    protected override void OnGameStarted()
    {
        var startedAt = PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.GetStarted(Id);
        // Without a start time, nothing is compared and the stunt stays open.
        if (startedAt.HasValue)
        {
            var started = startedAt.Value;
            if (started < PlayerProfileRegistry.Instance.ActiveProfile.LastTimeSeenCreditsScreen)
            {
                Complete();
            }
        }
    }

    protected override void OnGameEnded()
    {
    }
}
