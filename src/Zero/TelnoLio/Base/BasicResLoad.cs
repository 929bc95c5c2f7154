namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// A way of loading one resource path. ResManager loads the dependencies first and keeps the items of
    /// caching loaders in its ResCachePool.
    /// </summary>
    public abstract class BasicResLoad
    {
        public virtual bool isCache
        {
            get { return false; }
        }

        public virtual bool hasDepends
        {
            get { return false; }
        }

        /// <summary>
        /// Loads the resource now; null when it does not exist.
        /// </summary>
        public abstract ResItem Load(string resPath);
    }
}
