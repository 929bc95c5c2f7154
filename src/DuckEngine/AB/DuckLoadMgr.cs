namespace DuckEngine.AB
{
    /// <summary>
    /// Makes the loader visible to the files that import only DuckEngine.AB (DuckItem.cs).
    /// </summary>
    public class DuckLoadMgr : Zero.TelnoLio.Game.DuckLoadMgr
    {
    }
}
