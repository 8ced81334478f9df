/// <summary>
/// Counts, across games, landings on floors whose SkinId matches this stunt's SkinId. The count is
/// loaded at game start, and each matching landing increments and saves it until FloorsToAccumulate
/// is reached.
/// </summary>
public class AccumulateSkinnedFloors : Stunt
{
    public int FloorsToAccumulate;
    public string SkinId;
    private int _accumulatedFloors;

    protected override void OnGameStarted()
    {
        _gameContext.Player.Movement.LandedOnFloor += OnLandedOnFloor;
        _accumulatedFloors = StuntsProgress.GetStuntProgress(Id);
    }

    protected override void OnGameEnded()
    {
        _gameContext.Player.Movement.LandedOnFloor -= OnLandedOnFloor;
    }

    public override int GetPersistentProgressGoal()
    {
        return FloorsToAccumulate;
    }

    protected void OnLandedOnFloor(Floor pFloor)
    {
        if (IsCompleted)
            return;
        // This is an ordinal string comparison, so skin ids must match exactly, including case.
        if (pFloor.SkinId != SkinId)
            return;

        // Repeated landings on the same skinned floor each count.
        _accumulatedFloors++;
        StuntsProgress.SetStuntProgress(Id, _accumulatedFloors);
        if (_accumulatedFloors >= FloorsToAccumulate)
        {
            Complete();
        }
    }
}
