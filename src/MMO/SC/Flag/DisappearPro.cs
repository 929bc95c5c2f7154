/*
 * Fades an AvatarFlag's material out. When the delay runs out, it switches the flag to the given
 * shader with an unshared material and sets the _TintColor alpha to 0.5. It then lowers the alpha
 * linearly to 0 over the given time and removes itself.
 */
using UnityEngine;

namespace MMO.SC.Flag
{
    public class DisappearPro : MonoBehaviour
    {
        public const string colorName = "_TintColor";

        private AvatarFlag _flag;
        private float _time;
        private float _timer;
        private float _delay;
        private int _shader;

        public void Init(AvatarFlag flag, int shader, float time, float delay)
        {
            _flag = flag;
            _shader = shader;
            _time = time;
            _timer = 0f;
            _delay = delay;
        }

        private void Update()
        {
            // A delay that is already negative in Init skips the shader switch, so the fade then
            // writes to whatever material the flag holds.
            if (_delay >= 0f)
            {
                _delay -= Time.deltaTime;
                if (_delay < 0f)
                {
                    _flag.SetShader(_shader, false);
                    _flag.mat.SetColor(colorName, new Color(1f, 1f, 1f, 0.5f));
                }
            }
            else
            {
                _timer += Time.deltaTime;

                if (_timer < _time)
                {
                    // The alpha is 0.5 minus half the elapsed fraction: with time 1 and timer 0.5
                    // it is 0.25.
                    _flag.mat.SetColor(colorName, new Color(1f, 1f, 1f, 0.5f - (_timer / _time) / 2f));
                }
                else
                {
                    _flag.mat.SetColor(colorName, new Color(1f, 1f, 1f, 0f));
                    DestroyImmediate(this);
                }
            }
        }
    }
}
