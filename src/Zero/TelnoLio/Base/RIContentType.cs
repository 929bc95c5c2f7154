namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// What a ResItem's res holds: the bundle itself, or the bundle's main asset.
    /// </summary>
    public enum RIContentType
    {
        RICT_AB,
        RICT_AB_ASYNC_RESOBJ,
    }
}
