/// <summary>
/// Maximum texture sizes for import rules; each value is the size in pixels.
/// </summary>
public enum MaxTextureSize
{
    _32 = 32,
    _64 = 64,
    _128 = 128,
    _256 = 256,
    _512 = 512,
    _1024 = 1024,
    _2048 = 2048,
    _4096 = 4096,
    _8192 = 8192,
}
