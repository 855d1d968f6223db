/*
 * Holds the XML output settings: encoding, indentation, newline characters, attribute line breaks
 * and an optional serialization binder. The constructor calls Reset to apply the defaults.
 */
using System.Runtime.Serialization;
using System.Text;

namespace Weldevik.Serialization;
public class XmlSerializationOptions
{
    public XmlSerializationOptions()
    {
        Reset();
    }

    public Encoding Encoding { get; set; }

    public bool Indent { get; set; }

    public string IndentChars { get; set; }

    public string NewLineChars { get; set; }

    public bool NewLineOnAttributes { get; set; }

    public SerializationBinder SerializationBinder { get; set; }

    /// <summary>
    /// The defaults are no indentation, with a two-space indent string and CRLF newlines ready for
    /// when Indent is turned on, and no binder.
    /// </summary>
    public void Reset()
    {
        Encoding = null;
        Indent = false;
        IndentChars = "  ";
        NewLineChars = "\r\n";
        NewLineOnAttributes = false;
        SerializationBinder = null;
    }
}
