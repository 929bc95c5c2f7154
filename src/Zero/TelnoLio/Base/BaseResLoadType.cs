namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Which loader serves a request (ResLoadConfig.GetGlobalResLoad).
    /// </summary>
    public enum BaseResLoadType
    {
        BRLT_ResourceLoad,      // Resources.Load, no cache
        BRLT_ABLoad,            // asset bundle, loaded fresh each time
        BRLT_ABCacheLoad,       // asset bundle, kept in the ResCachePool
    }
}
