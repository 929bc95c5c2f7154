namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// The bundle loader whose items ResManager keeps in its cache pool.
    /// </summary>
    public class ABResCacheLoad : ABResLoad
    {
        public override bool isCache
        {
            get { return true; }
        }
    }
}
