namespace Zero.Plugins.Base
{
    /// <summary>
    /// Log levels as flags, so any set of them can be switched on together.
    /// </summary>
    [System.Flags]
    public enum LogLevel
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 4,
        All = Info | Warning | Error,
    }
}
