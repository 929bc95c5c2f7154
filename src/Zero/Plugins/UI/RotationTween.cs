using UnityEngine;

namespace Zero.Plugins.UI
{
    /// <summary>
    /// Spins its object around the view axis, as the loading slider's handle does.
    /// </summary>
    public class RotationTween : MonoBehaviour
    {
        public float speed = -180.0f;   // degrees a second

        void Update()
        {
            transform.Rotate(0.0f, 0.0f, speed * Time.deltaTime);
        }
    }
}
