// Stand-in for the Unity engine: UI Slider (value clamped to its range and stored). Not the engine.
namespace UnityEngine.UI
{
    public partial class Slider : Behaviour
    {
        float _value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public float value { get { return _value; } set { _value = Mathf.Clamp(value, minValue, maxValue); } }
    }
}
