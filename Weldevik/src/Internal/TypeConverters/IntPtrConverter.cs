/*
 * Converts nint by way of its 64-bit value from ToInt64.
 */
using System;

namespace Weldevik.Internal.TypeConverters
{
    internal class IntPtrConverter : BaseConverter<nint, long>
    {
        public IntPtrConverter()
            : base(x => x.ToInt64())
        {
        }


    }
}
