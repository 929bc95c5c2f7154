namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Order of waiting load requests: High ones are served before Normal ones.
    /// </summary>
    public enum LoadPriority
    {
        Normal,
        High,
    }
}
