using UnityEngine;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Runs coroutines for classes that are not MonoBehaviours, on an object kept across scenes.
    /// </summary>
    public class CoroutineHelper : MonoBehaviour
    {
        private static CoroutineHelper _instance = null;

        public static CoroutineHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("CoroutineHelper");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<CoroutineHelper>();
                }
                return _instance;
            }
        }
    }
}
