/*
 * Plays a dissolve on an AvatarFlag's material. When the delay runs out, it switches the flag to
 * the given shader with an unshared material. It then sets the burn texture, a red burn color and
 * _Cutout 0, raises _Cutout linearly to 1 over the given time, and removes itself.
 */
using UnityEngine;

namespace MMO.SC.Flag
{
    public class BurnPro : MonoBehaviour
    {
        public const string burnName = "_BurnTex";
        public const string burnColor = "_BurnColor";
        public const string cutout = "_Cutout";

        private AvatarFlag _flag;
        private Texture _texture;
        private float _time;
        private float _timer;
        private float _delay;
        private int _shader;

        public void Init(AvatarFlag flag, int shader, Texture texture, float time, float delay)
        {
            _flag = flag;
            _shader = shader;
            _texture = texture;
            _time = time;
            _timer = 0f;
            _delay = delay;
        }

        private void Update()
        {
            // A delay that is already negative in Init skips the shader and texture setup and
            // starts the ramp at once.
            if (_delay >= 0f)
            {
                _delay -= Time.deltaTime;
                if (_delay < 0f)
                {
                    _flag.SetShader(_shader, false);
                    _flag.mat.SetTexture(burnName, _texture);
                    _flag.mat.SetColor(burnColor, Color.red);
                    _flag.mat.SetFloat(cutout, 0f);
                }
            }
            else
            {
                _timer += Time.deltaTime;

                if (_timer < _time)
                {
                    // The cutout is the fraction of time elapsed: with time 2 and timer 0.5 it is
                    // 0.25.
                    _flag.mat.SetFloat(cutout, _timer / _time);
                }
                else
                {
                    _flag.mat.SetFloat(cutout, 1f);
                    DestroyImmediate(this);
                }
            }
        }
    }
}
