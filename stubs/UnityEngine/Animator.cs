// Stand-in for the Unity engine: Animator (records the played state and its time; nothing is animated). Not the engine.
using System.Text;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        int _state;
        float _from;
        float _start;

        // CRC32 (IEEE) of the UTF-8 name, as the engine documents
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _state = stateNameHash;
            _from = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            _start = Time.time;
        }

        // parameters drive nothing here
        public void SetFloat(string name, float value) { }

        // the played state; its length and looping come from the controller's clip table
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = 1f;
            bool loop = true;
            if (runtimeAnimatorController != null) runtimeAnimatorController.GetClip(_state, out length, out loop);
            return new AnimatorStateInfo { fullPathHash = _state, loop = loop, normalizedTime = _from + (Time.time - _start) * speed / length };
        }
    }
}
