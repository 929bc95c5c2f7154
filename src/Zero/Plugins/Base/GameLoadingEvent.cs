namespace Zero.Plugins.Base
{
    /// <summary>
    /// Event keys of the loading view; TaskProgUpdated carries (GameLoadingTaskType, float progress).
    /// </summary>
    public static class GameLoadingEvent
    {
        public const string TaskProgUpdated = "GameLoadingEvent.TaskProgUpdated";
    }
}
