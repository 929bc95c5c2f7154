/*
 * True for a null or zero-length array of any element type.
 */
namespace Zero.TelnoLio.Utility
{
    public static class ArrayUtil
    {
        public static bool IsNullOrEmpty<T>(T[] array)
        {
            return array == null || array.Length == 0;
        }
    }
}
