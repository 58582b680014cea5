/// <summary>
/// Three queue modes, Normal, AddFirst and AddFirstAndExe, with values 0 to 2.
/// </summary>
public enum QueueType {
    Normal,
    AddFirst,
    AddFirstAndExe,
}
