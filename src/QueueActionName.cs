/*
 * Names of popup queue entries shared by several callers.
 */
public static class QueueActionName
{
    public const string GetView = "GetView";
}
