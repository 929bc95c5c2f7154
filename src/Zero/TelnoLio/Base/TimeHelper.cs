using UnityEngine;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Frame time values, taken from Time once a frame by Update.
    /// </summary>
    public static class TimeHelper
    {
        public static float curDeltaTime = 0f;
        public static float curRealtime = Time.realtimeSinceStartup;

        public static void Update()
        {
            curDeltaTime = Time.deltaTime;
            curRealtime = Time.realtimeSinceStartup;
        }
    }
}
