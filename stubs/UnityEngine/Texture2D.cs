// Stand-in for the Unity engine: Texture2D with a real Color[] pixel buffer. Not the engine.
using System;

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, whereas Unity clamps or repeats
            // them according to the texture's wrap mode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return _pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color;
        }

        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != _pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, _pixels, colors.Length);
        }

        /// <summary>
        /// Does nothing here, so the pixels stay as they were; Unity copies this area of the screen
        /// or active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { return Resize(width, height); }

        protected internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            copy._pixels = (Color[])_pixels.Clone();
            return copy;
        }
    }
}
