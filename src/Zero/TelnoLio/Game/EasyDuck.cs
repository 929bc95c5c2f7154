namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// Per-frame hook of the Duck loader module. Nothing in the client gives it work, so its
    /// update has nothing to do.
    /// </summary>
    public class EasyDuck
    {
        private static EasyDuck _instance;

        public static EasyDuck Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new EasyDuck();
                return _instance;
            }
        }

        public void Update()
        {
        }
    }
}
