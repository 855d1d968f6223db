/*
 * Copies a byte array in order or back to front into a new array; an empty input is returned as
 * the same instance, so callers cannot count on a fresh array.
 */
namespace Weldevik.Internal;

internal static class ArrayUtils
{
    #region Methods

    public static byte[] Clone(byte[] array)
    {
        // Empty arrays are returned untouched.
        if (array.Length == 0)
        {
            return array;
        }

        int lenArray = array.Length;
        byte[] clone = new byte[lenArray];

        for (int i = 0; i < lenArray; i++)
        {
            clone[i] = array[i];
        }

        return clone;
    }

    public static byte[] CloneAndReverse(byte[] array)
    {
        // Empty arrays are returned untouched.
        if (array.Length == 0)
        {
            return array;
        }

        int lenArray = array.Length;
        byte[] clone = new byte[lenArray];

        for (int i = 0; i < lenArray; i++)
        {
            // Position i takes the element i places from the end, so {1, 2, 3} becomes {3, 2, 1}.
            clone[i] = array[lenArray - i - 1];
        }

        return clone;
    }

    #endregion
}
