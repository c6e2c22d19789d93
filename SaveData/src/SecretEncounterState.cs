/// <summary>
/// Secret encounter progress values; None is zero, the default when unset.
/// </summary>
public enum SecretEncounterState
{
    None,
    Started,
    OnGoing,
    Completed,
    Delivered,
    Failed
}
