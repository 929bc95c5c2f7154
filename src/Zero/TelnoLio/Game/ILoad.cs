namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// Load callbacks: OK once per request when it finished (also with nothing loaded), Crash when
    /// the owner found the result unusable.
    /// </summary>
    public interface ILoad
    {
        void OK();
        void Crash(string log = "");
    }
}
