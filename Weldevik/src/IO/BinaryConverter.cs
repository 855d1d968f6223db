using System;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Weldevik.Internal;
using Weldevik.Diagnostics;

namespace Weldevik.IO
{
    /// <summary>
    /// Provides methods for reading and writing primitives datatypes as bytes.
    /// Supports both big-endian and little-endian byte order.
    /// </summary>
    public static class BinaryConverter
    {
        #region Boolean

        /// <summary>
        /// Converts the specified <see cref="bool"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="bool"/> value.</returns>
        public static byte[] GetBytes(bool value)
            => [value ? (byte)1 : (byte)0];

        /// <summary>
        /// Converts an array of bytes into a <see cref="bool"/> value by interpreting the value at the specified start index.
        /// </summary>
        /// <param name="value">The value to transform.</param>
        /// <param name="startIndex">The starting index of the <paramref name="value"/> from which to transform the bytes.</param>
        /// <returns>A <see cref="bool"/> value.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        public static bool ToBoolean(byte[] value, int startIndex)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // The upper bound is the last index that still leaves room for the value. For a 4-byte
            // array and a 1-byte bool, the highest accepted start index is 3.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - sizeof(bool));

            // Any non-zero byte reads as true, so 0x02 and 0xFF both give true, while GetBytes
            // only ever writes 0 or 1.
            return value[startIndex] != 0;
        }

        #endregion

        #region Int16

        /// <summary>
        /// Converts the specified <see cref="short"/> (16-bit signed integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="short"/> value.</returns>
        public static byte[] GetBytes(short value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="short"/> (16-bit signed integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="short"/> value with the specified endianness.</returns>
        public static byte[] GetBytes(short value, Endianness endianness)
        {
            // This validation runs before allocation, so an undefined endianness throws without
            // producing a partial array.
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            byte[] array = new byte[sizeof(short)];

            // Every endianness other than LittleEndian takes the big-endian branch. Passing the
            // value check is therefore what keeps an unexpected enum value from silently producing
            // big-endian output.
            if (endianness == Endianness.LittleEndian)
            {
                // Casting to byte keeps only the low 8 bits. For 0x1234, little-endian gives 34 12
                // and big-endian gives 12 34.
                array[0] = (byte)value;
                // The shift is arithmetic, so a negative value carries its sign bits down. After
                // truncation to a byte, -2 (0xFFFE) still gives FE FF in little-endian.
                array[1] = (byte)(value >> 8);
            }
            else
            {
                array[0] = (byte)(value >> 8);
                array[1] = (byte)value;
            }

            return array;
        }

        /// <summary>
        /// Returns a <see cref="short"/> (16-bit signed integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="short"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="short"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        public static short ToInt16(byte[] value, int startIndex)
        {
            return ToInt16(value, startIndex, SystemEnvironment.Endianness);
        }

        /// <summary>
        /// Returns a <see cref="short"/> (16-bit signed integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="short"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="short"/>.</param>
        /// <returns>A <see cref="short"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static unsafe short ToInt16(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // At least two bytes must remain after startIndex. A 2-byte array accepts only start
            // index 0.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - sizeof(short));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // Pinning keeps the array from moving while the raw pointer is used. The range check
            // above guarantees that ptr[0] and ptr[1] lie inside the array.
            fixed (byte* ptr = &value[startIndex])
            {
                if (endianness == Endianness.LittleEndian)
                {
                    // The bytes are promoted to int before shifting, and the final cast back to
                    // short restores the sign. Bytes FF FF give 0xFFFF, which casts to -1.
                    return (short)(ptr[0] | (ptr[1] << 8));
                }
                else
                {
                    // This is the mirror of the little-endian read, with the first byte as the
                    // high byte, so bytes 12 34 give 0x1234.
                    return (short)(ptr[1] | (ptr[0] << 8));
                }
            }
        }

        #endregion

        #region UInt16

        /// <summary>
        /// Converts the specified <see cref="ushort"/> (16-bit unsigned integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="ushort"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(ushort value)
            => GetBytes((short)value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="ushort"/> (16-bit unsigned integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="ushort"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(ushort value, Endianness endianness)
            => GetBytes((short)value, endianness);

        /// <summary>
        /// Returns a <see cref="ushort"/> (16-bit unsigned integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="ushort"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="ushort"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ushort ToUInt16(byte[] value, int startIndex)
            => (ushort)ToInt16(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="ushort"/> (16-bit unsigned integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="ushort"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="ushort"/>.</param>
        /// <returns>A <see cref="ushort"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ushort ToUInt16(byte[] value, int startIndex, Endianness endianness)
            => (ushort)ToInt16(value, startIndex, endianness);

        #endregion

        #region Int32

        /// <summary>
        /// Converts the specified <see cref="int"/> (32-bit signed integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="int"/> value.</returns>
        public static byte[] GetBytes(int value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="int"/> (32-bit signed integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="int"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(int value, Endianness endianness)
        {
            // The endianness is validated first, so no array is allocated for an invalid value.
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            byte[] array = new byte[sizeof(int)];

            // For 0x01020304, little-endian writes 04 03 02 01 and big-endian writes 01 02 03 04.
            if (endianness == Endianness.LittleEndian)
            {
                array[0] = (byte)value;
                array[1] = (byte)(value >> 8);
                array[2] = (byte)(value >> 16);
                array[3] = (byte)(value >> 24);
            }
            else
            {
                array[0] = (byte)(value >> 24);
                array[1] = (byte)(value >> 16);
                array[2] = (byte)(value >> 8);
                array[3] = (byte)value;
            }

            return array;
        }

        /// <summary>
        /// Returns a <see cref="int"/> (32-bit signed integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="int"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="int"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        public static int ToInt32(byte[] value, int startIndex)
        {
            return ToInt32(value, startIndex, SystemEnvironment.Endianness);
        }

        /// <summary>
        /// Returns a <see cref="int"/> (32-bit signed integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="int"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="int"/>.</param>
        /// <returns>A <see cref="int"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static unsafe int ToInt32(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // Four bytes must remain after startIndex. An 8-byte array accepts start indices 0 to
            // 4.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - sizeof(int));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // The range check above guarantees that all four bytes read through ptr lie inside the
            // pinned array.
            fixed (byte* ptr = &value[startIndex])
            {
                if (endianness == Endianness.LittleEndian)
                {
                    // Shifting the top byte left by 24 lands directly in the int sign bit, so
                    // bytes 00 00 00 80 read as int.MinValue with no separate sign handling.
                    return ptr[0] | (ptr[1] << 8) | (ptr[2] << 16) | (ptr[3] << 24);
                }
                else
                {
                    // This is the mirror of the little-endian read: ptr[0] is the most significant
                    // byte.
                    return ptr[3] | (ptr[2] << 8) | (ptr[1] << 16) | (ptr[0] << 24);
                }
            }
        }

        #endregion

        #region UInt32

        /// <summary>
        /// Converts the specified <see cref="uint"/> (32-bit unsigned integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="uint"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(uint value)
            => GetBytes((int)value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="uint"/> (32-bit unsigned integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="uint"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(uint value, Endianness endianness)
            => GetBytes((int)value, endianness);

        /// <summary>
        /// Returns a <see cref="uint"/> (32-bit unsigned integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="uint"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="uint"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint ToUInt32(byte[] value, int startIndex)
            => (uint)ToInt32(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="uint"/> (32-bit unsigned integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="uint"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="uint"/>.</param>
        /// <returns>A <see cref="uint"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint ToUInt32(byte[] value, int startIndex, Endianness endianness)
            => (uint)ToInt32(value, startIndex, endianness);

        #endregion

        #region Int64

        /// <summary>
        /// Converts the specified <see cref="long"/> (64-bit signed integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="long"/> value.</returns>
        public static byte[] GetBytes(long value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="long"/> (64-bit signed integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="long"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(long value, Endianness endianness)
        {
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            byte[] array = new byte[sizeof(long)];

            if (endianness == Endianness.LittleEndian)
            {
                array[0] = (byte)value;
                array[1] = (byte)(value >> 8);
                array[2] = (byte)(value >> 16);
                array[3] = (byte)(value >> 24);
                array[4] = (byte)(value >> 32);
                array[5] = (byte)(value >> 40);
                array[6] = (byte)(value >> 48);
                array[7] = (byte)(value >> 56);
            }
            else
            {
                array[0] = (byte)(value >> 56);
                array[1] = (byte)(value >> 48);
                array[2] = (byte)(value >> 40);
                array[3] = (byte)(value >> 32);
                array[4] = (byte)(value >> 24);
                array[5] = (byte)(value >> 16);
                array[6] = (byte)(value >> 8);
                array[7] = (byte)value;
            }

            return array;
        }

        /// <summary>
        /// Returns a <see cref="long"/> (64-bit signed integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="long"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="long"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        public static long ToInt64(byte[] value, int startIndex)
        {
            return ToInt64(value, startIndex, SystemEnvironment.Endianness);
        }

        /// <summary>
        /// Returns a <see cref="long"/> (64-bit signed integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="long"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="long"/>.</param>
        /// <returns>A <see cref="long"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static unsafe long ToInt64(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // Eight bytes must remain after startIndex.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - sizeof(long));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // The range check above guarantees that all eight bytes read through ptr lie inside
            // the pinned array.
            fixed (byte* ptr = &value[startIndex])
            {
                // The value is assembled as two 32-bit halves so that each shift stays within int
                // range; a shift of 32 or more is never applied to a 32-bit operand.
                uint xLo, xHi;

                if (endianness == Endianness.LittleEndian)
                {
                    // Casting each half to uint means a half with its top bit set is not
                    // sign-extended when it is widened below. Without the cast, a low half of
                    // 0x80000000 would fill the high 32 bits with ones.
                    xLo = (uint)(ptr[0] | (ptr[1] << 8) | (ptr[2] << 16) | (ptr[3] << 24));
                    xHi = (uint)(ptr[4] | (ptr[5] << 8) | (ptr[6] << 16) | (ptr[7] << 24));
                }
                else
                {
                    // In big-endian order the first four bytes form the high half and the last
                    // four form the low half.
                    xHi = (uint)(ptr[3] | (ptr[2] << 8) | (ptr[1] << 16) | (ptr[0] << 24));
                    xLo = (uint)(ptr[7] | (ptr[6] << 8) | (ptr[5] << 16) | (ptr[4] << 24));
                }

                // The high half must be widened to ulong before the shift. C# masks a 32-bit shift
                // count to five bits, so a uint shifted by 32 would be returned unchanged and the
                // halves would overlap.
                return (long)(((ulong)xHi << 32) | xLo);
            }
        }

        #endregion

        #region UInt64

        /// <summary>
        /// Converts the specified <see cref="ulong"/> (64-bit unsigned integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="ulong"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(ulong value)
            => GetBytes((long)value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="ulong"/> (64-bit unsigned integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="ulong"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(ulong value, Endianness endianness)
            => GetBytes((long)value, endianness);

        /// <summary>
        /// Returns a <see cref="ulong"/> (64-bit unsigned integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="ulong"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="ulong"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ulong ToUInt64(byte[] value, int startIndex)
            => (ulong)ToInt64(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="ulong"/> (64-bit unsigned integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="ulong"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="ulong"/>.</param>
        /// <returns>A <see cref="ulong"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ulong ToUInt64(byte[] value, int startIndex, Endianness endianness)
            => (ulong)ToInt64(value, startIndex, endianness);

        #endregion

        #region Single

        /// <summary>
        /// Converts the specified <see cref="float"/> (single-precision floating point number) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="float"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(float value)
            => GetBytes(SingleToInt32Bits(value), SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="float"/> (single-precision floating point number) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="float"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(float value, Endianness endianness)
            => GetBytes(SingleToInt32Bits(value), endianness);

        /// <summary>
        /// Returns a <see cref="float"/> (single-precision floating point number) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="float"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="float"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float ToSingle(byte[] value, int startIndex)
            => Int32BitsToSingle(ToInt32(value, startIndex, SystemEnvironment.Endianness));

        /// <summary>
        /// Returns a <see cref="float"/> (single-precision floating point number) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="float"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="float"/>.</param>
        /// <returns>A <see cref="float"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float ToSingle(byte[] value, int startIndex, Endianness endianness)
            => Int32BitsToSingle(ToInt32(value, startIndex, endianness));

        #endregion

        #region Double

        /// <summary>
        /// Converts the specified <see cref="double"/> (double-precision floating point number) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="double"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(double value)
            => GetBytes(DoubleToInt64Bits(value), SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="double"/> (double-precision floating point number) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="double"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(double value, Endianness endianness)
            => GetBytes(DoubleToInt64Bits(value), endianness);

        /// <summary>
        /// Returns a <see cref="double"/> (double-precision floating point number) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="double"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="double"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double ToDouble(byte[] value, int startIndex)
            => Int64BitsToDouble(ToInt64(value, startIndex, SystemEnvironment.Endianness));

        /// <summary>
        /// Returns a <see cref="double"/> (double-precision floating point number) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="double"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="double"/>.</param>
        /// <returns>A <see cref="double"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double ToDouble(byte[] value, int startIndex, Endianness endianness)
            => Int64BitsToDouble(ToInt64(value, startIndex, endianness));

        #endregion

        #region Decimal

        /// <summary>
        /// Converts the specified <see cref="decimal"/> (decimal-precision floating point number) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="decimal"/> value.</returns>
        public static byte[] GetBytes(decimal value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="decimal"/> (decimal-precision floating point number) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="decimal"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(decimal value, Endianness endianness)
        {
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            var bits = decimal.GetBits(value);

            // decimal.GetBits always returns four ints (lo, mid, hi and the flags word holding
            // sign and scale), so the array is always 16 bytes.
            byte[] array = new byte[4 * bits.Length];

            for (int i = 0; i < bits.Length; i++)
            {
                // Each int is serialized with the requested endianness before it is placed.
                var bytes = GetBytes(bits[i], endianness);
                // Big-endian reverses the order of the four ints as well as the bytes within each
                // one, so the whole 16-byte block is a mirror image. For i = 3 (flags), the block
                // starts at offset 0 in big-endian and at offset 12 in little-endian.
                var start = endianness == Endianness.LittleEndian ? i : bits.Length - 1 - i;
                // Each block is exactly 4 bytes, so start * 4 gives offsets 0, 4, 8 and 12.
                Buffer.BlockCopy(bytes, 0, array, start * 4, bytes.Length);
            }

            return array;
        }

        /// <summary>
        /// Returns a <see cref="decimal"/> (decimal-precision floating point number) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="decimal"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="decimal"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        public static decimal ToDecimal(byte[] value, int startIndex)
        {
            return ToDecimal(value, startIndex, SystemEnvironment.Endianness);
        }

        /// <summary>
        /// Returns a <see cref="decimal"/> (decimal-precision floating point number) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="decimal"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="decimal"/>.</param>
        /// <returns>A <see cref="decimal"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static decimal ToDecimal(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // A decimal takes 16 bytes, so a 16-byte array accepts only start index 0.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - 4 * 4); // 4 numbers of 4 bytes
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // The decimal constructor expects the ints in GetBits order: lo, mid, hi, flags.
            var bits = new int[4];

            // The layout here must match the order used by GetBytes(decimal, Endianness) or the
            // flags word lands in the wrong slot.
            if (endianness == Endianness.LittleEndian)
            {
                bits[0] = ToInt32(value, startIndex, endianness);
                bits[1] = ToInt32(value, 0 + 4 + startIndex, endianness);
                bits[2] = ToInt32(value, 0 + 8 + startIndex, endianness);
                bits[3] = ToInt32(value, 0 + 12 + startIndex, endianness);
            }
            else
            {
                // In big-endian layout the flags word comes first, so reading runs from offset 12
                // back to offset 0.
                bits[0] = ToInt32(value, 0 + 12 + startIndex, endianness);
                bits[1] = ToInt32(value, 0 + 8 + startIndex, endianness);
                bits[2] = ToInt32(value, 0 + 4 + startIndex, endianness);
                bits[3] = ToInt32(value, 0 + startIndex, endianness);
            }

            // The decimal constructor rejects a flags word with an invalid scale or stray bits, so
            // corrupt input throws here rather than producing a wrong value.
            return new decimal(bits);
        }

        #endregion

        #region BigInteger

        /// <summary>
        /// Converts the specified <see cref="BigInteger"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="BigInteger"/> value.</returns>
        public static byte[] GetBytes(BigInteger value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="BigInteger"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="BigInteger"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(BigInteger value, Endianness endianness)
        {
            // The endianness is validated before the value is serialized.
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // ToByteArray produces little-endian two's complement bytes of minimal length, so the
            // output length depends on the value. For example, 255 gives FF 00, where the extra
            // byte keeps it positive.
            var array = value.ToByteArray();

            // Big-endian output is simply the reversed little-endian array.
            if (endianness != Endianness.LittleEndian)
                Array.Reverse(array);

            return array;
        }

        /// <summary>
        /// Returns a <see cref="BigInteger"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="BigInteger"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="BigInteger"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        public static BigInteger ToBigInteger(byte[] value, int startIndex)
        {
            return ToBigInteger(value, startIndex, SystemEnvironment.Endianness);
        }

        /// <summary>
        /// Returns a <see cref="BigInteger"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="BigInteger"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="BigInteger"/>.</param>
        /// <returns>A <see cref="BigInteger"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> is negative.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static BigInteger ToBigInteger(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // Only a negative start index is rejected here; there is no upper bound check because
            // the length is variable.
            Checks.CheckArgNotNegative(startIndex, nameof(startIndex));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            return new BigInteger(value.AsSpan(startIndex), isBigEndian: endianness != Endianness.LittleEndian);
        }

        #endregion

        #region Char

        /// <summary>
        /// Converts the specified <see cref="char"/> (16-bit Unicode character) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="char"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(char value)
            => GetBytes((short)value, SystemEnvironment.Endianness);

        #endregion

        #region Complex

        /// <summary>
        /// Converts the specified <see cref="Complex"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="Complex"/> value.</returns>
        public static byte[] GetBytes(Complex value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="Complex"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="Complex"/> value with the specified endianness.</returns>
        public static byte[] GetBytes(Complex value, Endianness endianness)
        {
            // The endianness is validated before either part is serialized.
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // The layout is 16 bytes: the real part at offset 0 and the imaginary part at offset
            // 8, with each double encoded in the requested order.
            byte[] allBytes = new byte[sizeof(double) * 2];

            // Each double is written through its 64-bit pattern, so NaN payloads and negative zero
            // survive the round trip.
            byte[] realPart = GetBytes(value.Real, endianness);
            Array.Copy(realPart, 0, allBytes, 0, realPart.Length);

            byte[] imaginaryPart = GetBytes(value.Imaginary, endianness);
            Array.Copy(imaginaryPart, 0, allBytes, sizeof(double), imaginaryPart.Length);

            return allBytes;
        }

        /// <summary>
        /// Returns a <see cref="Complex"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Complex"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="Complex"/> value that represents the specified array of bytes using the system endianness.</returns>
        public static Complex ToComplex(byte[] value, int startIndex)
        {
            return ToComplex(value, startIndex, SystemEnvironment.Endianness);
        }

        /// <summary>
        /// Returns a <see cref="Complex"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Complex"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="Complex"/>.</param>
        /// <returns>A <see cref="Complex"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static Complex ToComplex(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            Checks.CheckArgNotNegative(startIndex, nameof(startIndex));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            var real = ToDouble(value, startIndex, endianness);
            // The imaginary part follows the real part, sizeof(double) = 8 bytes further on.
            var imaginary = ToDouble(value, startIndex + sizeof(double), endianness);

            return new Complex(real, imaginary);
        }

        #endregion

        #region Char

        /// <summary>
        /// Converts the specified <see cref="char"/> (16-bit Unicode character) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="char"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(char value, Endianness endianness)
            => GetBytes((short)value, endianness);

        /// <summary>
        /// Returns a <see cref="char"/> (16-bit Unicode character) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="char"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="char"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static char ToChar(byte[] value, int startIndex)
            => (char)ToInt16(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="char"/> (16-bit Unicode character) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="char"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="char"/>.</param>
        /// <returns>A <see cref="char"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static char ToChar(byte[] value, int startIndex, Endianness endianness)
            => (char)ToInt16(value, startIndex, endianness);

        #endregion

        #region Single

        /// <summary>
        /// Converts the specified <see cref="float"/> (single-precision floating point number) value into an <see cref="int"/> (32-bit signed integer).
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An <see cref="int"/> representing the specified <see cref="float"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe int SingleToInt32Bits(float value)
            => *(int*)&value;

        /// <summary>
        /// Converts the specified <see cref="int"/> (32-bit signed integer) value into an <see cref="float"/> (single-precision floating point number).
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An <see cref="float"/> representing the specified <see cref="int"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe float Int32BitsToSingle(int value)
            => *(float*)&value;

        #endregion

        #region Double

        /// <summary>
        /// Converts the specified <see cref="double"/> (double-precision floating point number) value into an <see cref="long"/> (64-bit signed integer).
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An <see cref="long"/> representing the specified <see cref="double"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe long DoubleToInt64Bits(double value)
            => *(long*)&value;

        /// <summary>
        /// Converts the specified <see cref="long"/> (64-bit signed integer) value into an <see cref="double"/> (double-precision floating point number).
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An <see cref="double"/> representing the specified <see cref="long"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe double Int64BitsToDouble(long value)
            => *(double*)&value;

        #endregion

        #region Guid

        /// <summary>
        /// Converts the specified <see cref="Guid"/> (unique identifier) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="Guid"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(Guid value)
            =>  GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="Guid"/> (unique identifier) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="Guid"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(Guid value, Endianness endianness)
        {
            // The endianness is validated before the GUID is serialized.
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            var array = value.ToByteArray();

            if (endianness == Endianness.BigEndian)
                Array.Reverse(array);

            return array;
        }

        /// <summary>
        /// Returns a <see cref="Guid"/> (unique identifier) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Guid"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="Guid"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Guid ToGuid(byte[] value, int startIndex)
            => ToGuid(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="Guid"/> (unique identifier) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Guid"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="Guid"/>.</param>
        /// <returns>A <see cref="Guid"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static Guid ToGuid(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // A GUID always takes 16 bytes, so a 16-byte array accepts only start index 0.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - 16);
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // The 16 bytes are copied into a fresh array so the reversal below does not alter the
            // caller's array.
            byte[] guidBytes = new byte[16];
            Array.Copy(value, startIndex, guidBytes, 0, 16);

            if (endianness == Endianness.BigEndian)
                Array.Reverse(guidBytes);

            return new Guid(guidBytes);
        }

        #endregion

        #region Enum

        /// <summary>
        /// Converts the specified <see cref="Enum"/> numeric value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="Enum"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(Enum value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="Enum"/> numeric value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="Enum"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        public static byte[] GetBytes(Enum value, Endianness endianness)
        {
            // The endianness is validated before the underlying type is inspected.
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // The enum's underlying integral type decides how many bytes are written, from 1 to 8.
            var type = value.GetType().GetEnumUnderlyingType();

            // Each case converts the boxed enum to its exact underlying type before unboxing,
            // because unboxing to any other type would throw InvalidCastException.
            switch (Type.GetTypeCode(type))
            {
                // Single-byte values ignore endianness because a single byte has no order.
                case TypeCode.Byte: return [(byte)Convert.ChangeType(value, typeof(byte))];
                // The unchecked cast keeps the bit pattern of a negative sbyte, so -1 is written
                // as 0xFF.
                case TypeCode.SByte: return [unchecked((byte)(sbyte)Convert.ChangeType(value, typeof(sbyte)))];
                case TypeCode.Int16: return GetBytes((short)Convert.ChangeType(value, typeof(short)), endianness);
                case TypeCode.UInt16: return GetBytes((ushort)Convert.ChangeType(value, typeof(ushort)), endianness);
                case TypeCode.Int32: return GetBytes((int)Convert.ChangeType(value, typeof(int)), endianness);
                case TypeCode.UInt32: return GetBytes((uint)Convert.ChangeType(value, typeof(uint)), endianness);
                case TypeCode.Int64: return GetBytes((long)Convert.ChangeType(value, typeof(long)), endianness);
                case TypeCode.UInt64: return GetBytes((ulong)Convert.ChangeType(value, typeof(ulong)), endianness);
                case TypeCode.Single: return GetBytes((float)Convert.ChangeType(value, typeof(float)), endianness);
                case TypeCode.Double: return GetBytes((double)Convert.ChangeType(value, typeof(double)), endianness);
                case TypeCode.Decimal: return GetBytes((decimal)Convert.ChangeType(value, typeof(decimal)), endianness);

                // This is reached for any underlying type without a case above, such as bool or
                // char.
                default: throw new NotSupportedException("Invalid underlying enumeration type: " + type);
            }
        }

        /// <summary>
        /// Converts an array of bytes into an <see cref="Enum"/> value, based on the specified 
        /// enumeration type, by interpreting the value at the specified start index.
        /// </summary>
        /// <param name="enumType">The enumeration type which determines the value type.</param>
        /// <param name="value">The value to transform.</param>
        /// <param name="startIndex">The starting index of the <paramref name="value"/> from which to transform the bytes.</param>
        /// <returns>An <see cref="Enum"/> value.</returns>
        /// <exception cref="ArgumentNullException"> parameter is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="NotSupportedException"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Enum ToEnum(Type enumType, byte[] value, int startIndex)
            => ToEnum(enumType, value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts an array of bytes into an <see cref="Enum"/> value, based on the specified 
        /// enumeration type, by interpreting the value at the specified start index.
        /// </summary>
        /// <param name="enumType">The enumeration type which determines the value type.</param>
        /// <param name="value">The value to transform.</param>
        /// <param name="startIndex">The starting index of the <paramref name="value"/> from which to transform the bytes.</param>
        /// <param name="endianness">The endianness of the <paramref name="value"/>. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An <see cref="Enum"/> value.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        /// <exception cref="NotSupportedException"></exception>
        public static Enum ToEnum(Type enumType, byte[] value, int startIndex, Endianness endianness)
        {
            // All arguments are validated before the underlying type is read through reflection.
            Checks.CheckArgNotNull(enumType, nameof(enumType));
            Checks.CheckArgNotNull(value, nameof(value));
            // Only a negative start index is checked here. The typed readers called below check
            // that enough bytes remain.
            Checks.CheckArgNotNegative(startIndex, nameof(startIndex));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // GetEnumUnderlyingType throws ArgumentException when enumType is not an enum type.
            var type = enumType.GetEnumUnderlyingType();

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                // A single byte is read directly with no endianness applied.
                case TypeCode.Byte: return (Enum)Enum.ToObject(enumType, value[startIndex]);
                case TypeCode.Int16: return (Enum)Enum.ToObject(enumType, ToInt16(value, startIndex, endianness));
                case TypeCode.UInt16: return (Enum)Enum.ToObject(enumType, ToUInt16(value, startIndex, endianness));
                case TypeCode.Int32: return (Enum)Enum.ToObject(enumType, ToInt32(value, startIndex, endianness));
                case TypeCode.UInt32: return (Enum)Enum.ToObject(enumType, ToUInt32(value, startIndex, endianness));
                case TypeCode.Int64: return (Enum)Enum.ToObject(enumType, ToInt64(value, startIndex, endianness));
                case TypeCode.UInt64: return (Enum)Enum.ToObject(enumType, ToUInt64(value, startIndex, endianness));
                case TypeCode.Single: return (Enum)Enum.ToObject(enumType, ToSingle(value, startIndex, endianness));
                case TypeCode.Double: return (Enum)Enum.ToObject(enumType, ToDouble(value, startIndex, endianness));
                case TypeCode.Decimal: return (Enum)Enum.ToObject(enumType, ToDecimal(value, startIndex, endianness));

                // This is reached for any underlying type without a case above.
                default: throw new NotSupportedException("Invalid underlying enumeration type: " + type);
            }
        }

        #endregion

        #region Half

        /// <summary>
        /// Converts the specified <see cref="Half"/> (half-precision floating point number) value into an <see cref="short"/> (16-bit signed integer).
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An <see cref="short"/> representing the specified <see cref="Half"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe short HalfToInt16Bits(Half value)
            => *(short*)&value;

        /// <summary>
        /// Converts the specified <see cref="short"/> (16-bit signed integer) value into an <see cref="Half"/> (half-precision floating point number).
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An <see cref="Half"/> representing the specified <see cref="short"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe Half Int16BitsToHalf(short value)
            => *(Half*)&value;

        /// <summary>
        /// Converts the specified <see cref="Half"/> (half-precision floating point number) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="Half"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(Half value)
            => GetBytes(HalfToInt16Bits(value), SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="Half"/> (half-precision floating point number) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="Half"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(Half value, Endianness endianness)
            => GetBytes(HalfToInt16Bits(value), endianness);

        /// <summary>
        /// Returns a <see cref="Half"/> (half-precision floating point number) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Half"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="Half"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Half ToHalf(byte[] value, int startIndex)
            => Int16BitsToHalf(ToInt16(value, startIndex, SystemEnvironment.Endianness));

        /// <summary>
        /// Returns a <see cref="Half"/> (half-precision floating point number) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Half"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="Half"/>.</param>
        /// <returns>A <see cref="Half"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Half ToHalf(byte[] value, int startIndex, Endianness endianness)
            => Int16BitsToHalf(ToInt16(value, startIndex, endianness));

        #endregion

        #region Rune

        /// <summary>
        /// Converts the specified <see cref="Rune"/> (Unicode scalar value) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="Rune"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(Rune value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="Rune"/> (Unicode scalar value) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="Rune"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(Rune value, Endianness endianness)
        {
            // The endianness is validated before the Rune is serialized.
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // A Rune is always written as its 4-byte scalar value, even when it would fit in fewer
            // bytes.
            return GetBytes(value.Value, endianness);
        }

        /// <summary>
        /// Returns a <see cref="Rune"/> (Unicode scalar value) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Rune"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="Rune"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Rune ToRune(byte[] value, int startIndex)
            => ToRune(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="Rune"/> (Unicode scalar value) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Rune"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="Rune"/>.</param>
        /// <returns>A <see cref="Rune"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static Rune ToRune(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // Four bytes must remain after startIndex.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - 4);
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // The Rune constructor throws ArgumentOutOfRangeException for surrogate values and
            // values above 0x10FFFF, so invalid input fails here.
            return new Rune(ToInt32(value, startIndex, endianness));
        }

        #endregion

        #region DateOnly

        /// <summary>
        /// Converts the specified <see cref="DateOnly"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="DateOnly"/> value.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(DateOnly value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="DateOnly"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="DateOnly"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(DateOnly value, Endianness endianness)
            => GetBytes(value.DayNumber, endianness);

        /// <summary>
        /// Returns a <see cref="DateOnly"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="DateOnly"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="DateOnly"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateOnly ToDateOnly(byte[] value, int startIndex)
            => ToDateOnly(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="DateOnly"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="DateOnly"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="DateOnly"/>.</param>
        /// <returns>A <see cref="DateOnly"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateOnly ToDateOnly(byte[] value, int startIndex, Endianness endianness)
            => DateOnly.FromDayNumber(ToInt32(value, startIndex, endianness));

        #endregion

        #region TimeOnly

        /// <summary>
        /// Converts the specified <see cref="TimeOnly"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="TimeOnly"/> value.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(TimeOnly value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="TimeOnly"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="TimeOnly"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(TimeOnly value, Endianness endianness)
            => GetBytes(value.Ticks, endianness);

        /// <summary>
        /// Returns a <see cref="TimeOnly"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="TimeOnly"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="TimeOnly"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TimeOnly ToTimeOnly(byte[] value, int startIndex)
            => ToTimeOnly(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="TimeOnly"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="TimeOnly"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="TimeOnly"/>.</param>
        /// <returns>A <see cref="TimeOnly"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TimeOnly ToTimeOnly(byte[] value, int startIndex, Endianness endianness)
            => new TimeOnly(ToInt64(value, startIndex, endianness));

        #endregion

        #region Int128

        /// <summary>
        /// Converts the specified <see cref="Int128"/> (128-bit signed integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="Int128"/> value.</returns>
        public static byte[] GetBytes(Int128 value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="Int128"/> (128-bit signed integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="Int128"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(Int128 value, Endianness endianness)
        {
            // The endianness is validated before the value is written.
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // Int128 is always 16 bytes.
            byte[] array = new byte[16];

            // MemoryMarshal.Write copies the value in the machine's own byte order.
            MemoryMarshal.Write(array, in value);

            // Reversing the whole 16 bytes converts between the two byte orders, because Int128 is
            // a single 128-bit integer rather than two separate halves.
            if (endianness != SystemEnvironment.Endianness)
                Array.Reverse(array);

            return array;
        }

        /// <summary>
        /// Returns a <see cref="Int128"/> (128-bit signed integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Int128"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="Int128"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        public static Int128 ToInt128(byte[] value, int startIndex)
            => ToInt128(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="Int128"/> (128-bit signed integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Int128"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="Int128"/>.</param>
        /// <returns>A <see cref="Int128"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static Int128 ToInt128(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // Sixteen bytes must remain after startIndex.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - 16);
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // The bytes are copied into a fresh array so the optional reversal leaves the caller's
            // array unchanged.
            byte[] subArray = new byte[16];

            Buffer.BlockCopy(value, startIndex, subArray, 0, 16);

            if (endianness != SystemEnvironment.Endianness)
            {
                Array.Reverse(subArray);
            }

            // MemoryMarshal.Read interprets the bytes in the machine's own order, which is why any
            // reversal has to happen first.
            return MemoryMarshal.Read<Int128>(subArray);
        }

        #endregion

        #region UInt128

        /// <summary>
        /// Converts the specified <see cref="UInt128"/> (128-bit unsigned integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="UInt128"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(UInt128 value)
            => GetBytes((Int128)value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="UInt128"/> (128-bit unsigned integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="UInt128"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(UInt128 value, Endianness endianness)
            => GetBytes((Int128)value, endianness);

        /// <summary>
        /// Returns a <see cref="UInt128"/> (128-bit unsigned integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="UInt128"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="UInt128"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static UInt128 ToUInt128(byte[] value, int startIndex)
            => (UInt128)ToInt128(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="UInt128"/> (128-bit unsigned integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="UInt128"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="UInt128"/>.</param>
        /// <returns>A <see cref="UInt128"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static UInt128 ToUInt128(byte[] value, int startIndex, Endianness endianness)
            => (UInt128)ToInt128(value, startIndex, endianness);

        #endregion

        #region IntPtr

        /// <summary>
        /// Converts the specified <see cref="IntPtr"/> (Signed size integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="IntPtr"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(nint value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="IntPtr"/> (Signed size integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="IntPtr"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(nint value, Endianness endianness)
            => GetBytes(value.ToInt64(), endianness);

        /// <summary>
        /// Returns a <see cref="IntPtr"/> (Signed size integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="IntPtr"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="IntPtr"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static nint ToIntPtr(byte[] value, int startIndex)
            => ToIntPtr(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="IntPtr"/> (Signed size integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="IntPtr"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="IntPtr"/>.</param>
        /// <returns>A <see cref="IntPtr"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static nint ToIntPtr(byte[] value, int startIndex, Endianness endianness)
            => new IntPtr(ToInt64(value, startIndex, endianness));

        #endregion

        #region UIntPtr

        /// <summary>
        /// Converts the specified <see cref="UIntPtr"/> (Unsigned size integer) value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="UIntPtr"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(nuint value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="UIntPtr"/> (Unsigned size integer) value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="UIntPtr"/> value with the specified endianness.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(nuint value, Endianness endianness)
            => GetBytes(value.ToUInt64(), endianness);

        /// <summary>
        /// Returns a <see cref="UIntPtr"/> (Unsigned size integer) value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="UIntPtr"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="UIntPtr"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static nuint ToUIntPtr(byte[] value, int startIndex)
            => ToUIntPtr(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="UIntPtr"/> (Unsigned size integer) value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="UIntPtr"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="UIntPtr"/>.</param>
        /// <returns>A <see cref="UIntPtr"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static nuint ToUIntPtr(byte[] value, int startIndex, Endianness endianness)
            => new UIntPtr(ToUInt64(value, startIndex, endianness));

        #endregion

        #region TimeSpan

        /// <summary>
        /// Converts the specified <see cref="TimeSpan"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="TimeSpan"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(TimeSpan value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="TimeSpan"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="TimeSpan"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(TimeSpan value, Endianness endianness)
            => GetBytes(value.Ticks, endianness);

        /// <summary>
        /// Returns a <see cref="TimeSpan"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="TimeSpan"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="TimeSpan"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TimeSpan ToTimeSpan(byte[] value, int startIndex)
            => ToTimeSpan(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="TimeSpan"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="TimeSpan"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="TimeSpan"/>.</param>
        /// <returns>A <see cref="TimeSpan"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TimeSpan ToTimeSpan(byte[] value, int startIndex, Endianness endianness)
            => new TimeSpan(ToInt64(value, startIndex, endianness));

        #endregion

        #region DateTime

        /// <summary>
        /// Converts the specified <see cref="DateTime"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="DateTime"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(DateTime value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="DateTime"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="DateTime"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(DateTime value, Endianness endianness)
            => GetBytes(value.ToBinary(), endianness);

        /// <summary>
        /// Returns a <see cref="DateTime"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="DateTime"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="DateTime"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateTime ToDateTime(byte[] value, int startIndex)
            => ToDateTime(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="DateTime"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="DateTime"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="DateTime"/>.</param>
        /// <returns>A <see cref="DateTime"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateTime ToDateTime(byte[] value, int startIndex, Endianness endianness)
            => DateTime.FromBinary(ToInt64(value, startIndex, endianness));

        #endregion

        #region DateTimeOffset

        /// <summary>
        /// Converts the specified <see cref="DateTimeOffset"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="DateTimeOffset"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(DateTimeOffset value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="DateTimeOffset"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="DateTimeOffset"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(DateTimeOffset value, Endianness endianness)
        {
            // The endianness is validated before either part is serialized.
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // The layout is 10 bytes: an 8-byte DateTime at offset 0 followed by a 2-byte offset
            // at offset 8.
            byte[] total = new byte[sizeof(long) + sizeof(short)];

            byte[] dateTime = GetBytes(value.DateTime, endianness);
            Array.Copy(dateTime, 0, total, 0, dateTime.Length);

            // The offset is stored as whole minutes. For example, +05:30 gives 330. DateTimeOffset
            // limits offsets to ±14 hours, which is ±840 minutes, well inside the short range.
            byte[] offset = GetBytes((short)(value.Offset.Ticks / TimeSpan.TicksPerMinute), endianness);
            Array.Copy(offset, 0, total, sizeof(long), offset.Length);

            return total;
        }

        /// <summary>
        /// Returns a <see cref="DateTimeOffset"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="DateTimeOffset"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="DateTimeOffset"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static DateTimeOffset ToDateTimeOffset(byte[] value, int startIndex)
            => ToDateTimeOffset(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="DateTimeOffset"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="DateTimeOffset"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="DateTimeOffset"/>.</param>
        /// <returns>A <see cref="DateTimeOffset"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static DateTimeOffset ToDateTimeOffset(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // Only a negative start index is checked here. The two readers below reject an array
            // too short for the 10-byte layout.
            Checks.CheckArgNotNegative(startIndex, nameof(startIndex));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            DateTime utcTime = ToDateTime(value, startIndex, endianness);

            short hours = ToInt16(value, startIndex + sizeof(long), endianness);
            // The stored short is a count of minutes and is scaled back to ticks. For example, 330
            // becomes a TimeSpan of 5 hours 30 minutes.
            var offset = new TimeSpan(hours * TimeSpan.TicksPerMinute);

            // The DateTimeOffset constructor throws ArgumentException when the DateTime's kind
            // conflicts with the offset, or when the offset is not in whole minutes or exceeds ±14
            // hours.
            return new DateTimeOffset(utcTime, offset);
        }

        #endregion

        #region Version

        /// <summary>
        /// Converts the specified <see cref="Version"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="Version"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(Version value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="Version"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="Version"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(Version value, Endianness endianness)
        {
            // The null check comes first because the version's fields are read below.
            Checks.CheckArgNotNull(value, nameof(value));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // Every component is written as a 4-byte int, even when it is unset.
            byte[] allBytes = new byte[4 * 4]; // each part have 4 bytes

            Array.Copy(GetBytes(value.Major, endianness), 0, allBytes, 0, 4);
            Array.Copy(GetBytes(value.Minor, endianness), 0, allBytes, 4, 4);
            // An unset Build or Revision is -1 in Version, so it is written as four 0xFF bytes,
            // which the reader uses to tell how many parts the version had.
            Array.Copy(GetBytes(value.Build, endianness), 0, allBytes, 8, 4);
            Array.Copy(GetBytes(value.Revision, endianness), 0, allBytes, 12, 4);

            return allBytes;
        }

        /// <summary>
        /// Returns a <see cref="Version"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Version"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="Version"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Version ToVersion(byte[] value, int startIndex)
            => ToVersion(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="Version"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="Version"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="Version"/>.</param>
        /// <returns>A <see cref="Version"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static Version ToVersion(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // Sixteen bytes must remain after startIndex.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - 4 * 4); // each part have 4 bytes, there is 4 parts
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            int m1 = ToInt32(value, startIndex, endianness);
            int m2 = ToInt32(value, startIndex + 4, endianness);
            int m3 = ToInt32(value, startIndex + 8, endianness);
            int m4 = ToInt32(value, startIndex + 12, endianness);

            // A negative third component marks a two-part version, such as "1.2" written with
            // Build = -1. The choice of constructor reproduces that shape so ToString and equality
            // match the original.
            if (m3 < 0)
            {
                return new Version(m1, m2);
            }
            else if (m4 < 0)
            {
                return new Version(m1, m2, m3);
            }
            else
            {
                // The Version constructor throws ArgumentOutOfRangeException if any of these
                // components is negative.
                return new Version(m1, m2, m3, m4);
            }
        }

        #endregion

        #region PhysicalAddress

        /// <summary>
        /// Converts the specified <see cref="PhysicalAddress"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="PhysicalAddress"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(System.Net.NetworkInformation.PhysicalAddress value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="PhysicalAddress"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="PhysicalAddress"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(System.Net.NetworkInformation.PhysicalAddress value, Endianness endianness)
        {
            // The null check comes first because the address bytes are read below.
            Checks.CheckArgNotNull(value, nameof(value));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // GetAddressBytes returns a copy, so returning it directly does not expose the
            // address's internal state.
            byte[] array = value.GetAddressBytes();

            if (array.Length == 0)
            {
                // a PhysicalAddress.None have no bytes, even if the PhysicalAddress should be 6 bytes long
                // so this code ensure that if their is no array, a new 6 bytes array is created with just default values (just 0)
                return new byte[6];
            }

            return array;
        }

        /// <summary>
        /// Returns a <see cref="PhysicalAddress"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="PhysicalAddress"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="PhysicalAddress"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static System.Net.NetworkInformation.PhysicalAddress ToPhysicalAddress(byte[] value, int startIndex)
            => ToPhysicalAddress(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="PhysicalAddress"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="PhysicalAddress"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="PhysicalAddress"/>.</param>
        /// <returns>A <see cref="PhysicalAddress"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static System.Net.NetworkInformation.PhysicalAddress ToPhysicalAddress(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // Exactly six bytes are read, so a longer address cannot be recovered by this method.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - 6);
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            byte[] array = new byte[6];
            // The bytes are copied into a fresh array so the returned address does not share
            // storage with the caller's buffer.
            Array.Copy(value, startIndex, array, 0, array.Length);

            // for case of a PhysicalAddress.None, so that you don't get a PhysicalAddress with a byte array with 6 zero
            // but instead a PhysicalAddress with no byte
            bool isEmpty = array.All(x => x == 0);

            // This is the inverse of the writer, which emits six zero bytes for an address with no
            // bytes.
            return new System.Net.NetworkInformation.PhysicalAddress(isEmpty ? [] : array);
        }

        #endregion

        #region IPAddress

        /// <summary>
        /// Converts the specified <see cref="IPAddress"/> value into an array of bytes.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>An array of bytes representing the specified <see cref="IPAddress"/> value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte[] GetBytes(System.Net.IPAddress value)
            => GetBytes(value, SystemEnvironment.Endianness);

        /// <summary>
        /// Converts the specified <see cref="IPAddress"/> value into an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="endianness">The endianness of the resulting byte array. <see cref="Endianness.System"/> is invalid.</param>
        /// <returns>An array of bytes representing the specified <see cref="IPAddress"/> value with the specified endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static byte[] GetBytes(System.Net.IPAddress value, Endianness endianness)
        {
            // The null check comes first because the address family and bytes are read below.
            Checks.CheckArgNotNull(value, nameof(value));
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            // all bytes of the IPAddress (4 bytes for IPv4 or 16 bytes for IPv6)
            bool isIPv4 = value.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;
            byte[] ipBytes = value.GetAddressBytes();

            // create an array that can contain the longest IPAddress possible, which is 20 bytes long
            // IPv6 is 16 bytes long and +4 bytes are added for its scope id
            byte[] array = new byte[16 + 4];

            // IPv4 is only 4 bytes long, so it is needed to just do Array.Copy so all other bytes stay 0
            if (isIPv4)
            {
                // The IPv4 bytes are kept in network order because GetAddressBytes already returns
                // them that way, so endianness does not apply to them.
                Array.Copy(ipBytes, 0, array, 12, 4); // copy always 4 bytes and skip first 12 bytes (just stays zero)
            }
            else
            {
                // copy all bytes of the IPv6
                Array.Copy(ipBytes, 0, array, 0, ipBytes.Length);

                // append the 4 bytes of the scope id, only in case of IPv6
                Array.Copy(GetBytes((uint)value.ScopeId, endianness), 0, array, 16, 4);
            }

            return array;
        }

        /// <summary>
        /// Returns a <see cref="IPAddress"/> value converted from an array of bytes using the system endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="IPAddress"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <returns>A <see cref="IPAddress"/> value that represents the specified array of bytes using the system endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static System.Net.IPAddress ToIPAddress(byte[] value, int startIndex)
            => ToIPAddress(value, startIndex, SystemEnvironment.Endianness);

        /// <summary>
        /// Returns a <see cref="IPAddress"/> value converted from an array of bytes with the specified endianness.
        /// </summary>
        /// <param name="value">The value to convert into an <see cref="IPAddress"/>.</param>
        /// <param name="startIndex">The start index of the sequence.</param>
        /// <param name="endianness">The endianness of the specified <paramref name="value"/> to convert into an <see cref="IPAddress"/>.</param>
        /// <returns>A <see cref="IPAddress"/> value that represents the specified array of bytes and endianness.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex"/> was out of the range of valid indices for the <paramref name="value"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="endianness"/> is not a valid value.</exception>
        public static System.Net.IPAddress ToIPAddress(byte[] value, int startIndex, Endianness endianness)
        {
            Checks.CheckArgNotNull(value, nameof(value));
            // Twenty bytes must remain after startIndex, even when the block holds an IPv4
            // address.
            Checks.CheckIndexArgInRange(startIndex, nameof(startIndex), 0, value.Length - 16 - 4); // read 16 bytes for IPv4 and 20 for IPv6
            Checks.CheckArgIsDefined(endianness, nameof(endianness));

            bool isIPv4 = true;

            // A block whose first 12 bytes are all zero is read back as IPv4, matching the writer,
            // which leaves those bytes zero for IPv4.
            for (int j = 0; j < 12; j++)
            {
                if (value[startIndex + j] != 0)
                {
                    isIPv4 = false;
                    break;
                }
            }

            if (isIPv4)
            {
                var ipv4 = new byte[4];
                // The IPv4 address occupies the last 4 bytes of the 16-byte address area, at
                // offsets 12 to 15.
                Array.Copy(value, startIndex + 12, ipv4, 0, 4);
                return new System.Net.IPAddress(ipv4);
            }

            var ipv6 = new byte[16];
            // The 16 address bytes are copied as they stand, in network order, with no endianness
            // applied.
            Array.Copy(value, startIndex, ipv6, 0, 16);

            // The scope id follows the address at offset 16 and is the only field decoded with the
            // requested endianness.
            uint scopeId = ToUInt32(value, startIndex + 16, endianness);

            return new System.Net.IPAddress(ipv6, scopeId);
        }

        #endregion
    }
}
