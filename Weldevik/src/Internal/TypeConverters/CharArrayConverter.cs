/*
 * Lets the base converter work from a string built from the array's characters.
 */
namespace Weldevik.Internal.TypeConverters
{
    internal class CharArrayConverter : BaseConverter<char[], string>
    {
        public CharArrayConverter() : base(x => new string(x))
        {            
        }
    }
}
