/*
 * Converts a Rune through its Unicode scalar value as an int.
 */
using System.Text;

namespace Weldevik.Internal.TypeConverters
{
    internal class RuneConverter : BaseConverter<Rune, int>
    {
        public RuneConverter()
            : base(x => x.Value)
        {

        }


    }
}
