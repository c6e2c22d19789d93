/// <summary>
/// Sub-encounter progress values; with no None member, Started is zero and the default.
/// </summary>
public enum SubEncounterState
{
    Started,
    Ongoing,
    Success,
    Failed,
    Done
}
