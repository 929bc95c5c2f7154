namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// Holder of the post-effect helper; nothing in the client creates one, so there is only the release.
    /// </summary>
    public class PostFXUtils
    {
        private static PostFXUtils _instance = null;

        public static void DestroyInstance()
        {
            _instance = null;
        }
    }
}
