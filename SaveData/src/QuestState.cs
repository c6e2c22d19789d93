/// <summary>
/// Quest progress values; None is zero, so unset fields default to it.
/// </summary>
public enum QuestState
{
    None,
    Started,
    Completed,
    Delivered,
    Failed,
    Restart,
    Option
}
