/*
 * Holds the settings for binary serialization. The constructor calls Reset, so a new instance
 * starts out little-endian, with no encoding and no serialization binder.
 */
using System.Runtime.Serialization;
using System.Text;

namespace Weldevik.Serialization;
public class BinarySerializationOptions
{
    public BinarySerializationOptions()
    {
        Reset();
    }

    public SerializationBinder SerializationBinder { get; set; }

    public Endianness Endianness { get; set; }

    public Encoding Encoding { get; set; }

    /// <summary>
    /// 重置为默认
    /// </summary>
    public void Reset()
    {
        // Reset restores the state that a freshly constructed instance has.
        Endianness = Endianness.LittleEndian;
        Encoding = null;
        SerializationBinder = null;
    }
}
