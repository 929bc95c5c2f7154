namespace Zero.TelnoLio
{
    /// <summary>
    /// Named by GMPanel_Performance's aliases only; nothing uses it.
    /// </summary>
    public class MapGrid
    {
    }
}
