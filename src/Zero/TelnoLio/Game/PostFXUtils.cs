namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// Holder of the post-effect helper; nothing in the client creates one, so its release has nothing to free.
    /// </summary>
    public class PostFXUtils
    {
        public static void DestroyInstance()
        {
        }
    }
}
