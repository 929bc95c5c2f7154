// Stand-in for the Unity engine: UI Slider (value clamped to 0..1 and stored). Not the engine.
namespace UnityEngine.UI
{
    public partial class Slider : Behaviour
    {
        float _value;

        public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
    }
}
