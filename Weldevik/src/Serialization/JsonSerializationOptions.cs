/*
 * Holds the settings that control JSON parsing and output layout. The constructor calls Reset, so
 * every new instance starts from the same defaults. CreateCompactFormat and CreatePrintableFormat
 * apply their preset values in an object initializer. That initializer runs after the constructor
 * has reset the object, so any property a preset leaves out keeps its Reset value.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace Weldevik.Serialization;
public class JsonSerializationOptions
{
    public JsonSerializationOptions()
    {
        // The auto-properties have no initializers, so Reset is the only place where defaults such
        // as the indent string and separators are set.
        Reset();
    }

    public SerializationBinder SerializationBinder { get; set; }
    /// <summary>
    /// 获取或设置编码，如果未指定则使用UTF-8
    /// </summary>
    public Encoding Encoding { get; set; }
    /// <summary>
    /// 获取或设置是否允许解析注释
    /// </summary>
    public bool AllowComments { get; set; }
    /// <summary>
    /// 获取或设置是否允许对象、数组元素尾部包含逗号
    /// </summary>
    public bool AllowTrailingCommas { get; set; }
    /// <summary>
    /// 获取或设置是否采取缩进格式输出
    /// </summary>
    public bool Indent { get; set; }
    /// <summary>
    /// 获取或设置缩进字符。指定<see cref="Indent"/>为<c>true</c>时有效
    /// </summary>
    public string IndentChars { get; set; }
    /// <summary>
    /// 获取或设置是否保留<see cref="JsonSerializer.WriteToString{T}(T)"/>等方法输出中的转义符
    /// </summary>
    /// <remarks>
    /// <para>如果为<c>true</c>则源始样例为“abc\u4F60\u597D”，转换为字符串输出时<c>Serializer.WriteToString</c>方法
    /// 会将其重新编码变为“abc\\u4F60\\u597D”的形式。这样，当再次使用<c>Serializer.ReadFromString</c>方法进行
    /// 反序列化，会将“\\u4F60\\u597D”恢复为“\u4F60\u597D”，还原了最开始的样子。</para>
    /// <para>如果为<c>false</c>则源始样例的“abc\u4F60\u597D”在输出时直接转换为“abc你好”的形式。
    /// 此时若将其再次用<c>Serializer.ReadFromString</c>方法进行反序列化，反序列化的却是真正的“abc你好”文本，
    /// 不会被还原为<c>Serializer.WriteToString</c>方法输出之前的格式了。</para>
    /// <para>对于<see cref="JsonSerializer.Write{T}(System.IO.Stream, T)"/>方法转换出的输出流，
    /// 由于其编码使用了能表示文本所有字符的UTF-8，因此总是会保留文本中的转义符</para>
    /// </remarks>
    public bool Escape { get; set; }
    /// <summary>
    /// 获取或设置换行符
    /// </summary>
    public string NewLineChars { get; set; }
    /// <summary>
    /// 获取或设置名值对之间的分隔符——这是名称和分隔符之间的部分
    /// </summary>
    /// <remarks>指定<see cref="Indent"/>为<c>false</c>时，该分隔符可用于调整输出格式；为<c>true</c>时该分隔符失效。</remarks>
    public string NameSeparatorLeadingChars { get; set; }
    /// <summary>
    /// 获取或设置名值对之间的分隔符——这是分隔符和值之前的部分
    /// </summary>
    public string NameSeparatorTrailingChars { get; set; }
    /// <summary>
    /// 获取或设置属性值之间的分隔符——这是分隔符和前一个值之间的部分
    /// </summary>
    public string ValueSeparatorLeadingChars { get; set; }
    /// <summary>
    /// 获取或设置属性值之间的分隔符——这是分隔符和下一个值之前的部分
    /// </summary>
    public string ValueSeparatorTrailingChars { get; set; }
    /// <summary>
    /// 获取或设置用于Json属性排序的比较器
    /// </summary>
    /// <remarks>在序列化（你可使用<see cref="JsonSerializer.WriteToString(System.Type, object)"/>等方法进行序列化）时，
    /// 如果指定了该属性，则在输出属性列表之前进行属性排序。你可以通过该属性指定比较器进行个性化排序。</remarks>
    public IComparer<string> PropertyComparer { get; set; }
    /// <summary>
    /// 重置为默认
    /// </summary>
    public void Reset()
    {
        Encoding = null;
        AllowComments = false;
        AllowTrailingCommas = false;
        Indent = false;
        // The indent string is kept here even though Indent is false, so switching Indent to true
        // alone gives two-space indentation.
        IndentChars = "  ";
        Escape = false;
        // The defaults add a space after each name separator and each value separator and nothing
        // before them, so with Indent off a pair is written as a colon, a space and then the
        // value.
        NewLineChars = "\r\n";
        NameSeparatorLeadingChars = string.Empty;
        NameSeparatorTrailingChars = " ";
        ValueSeparatorLeadingChars = string.Empty;
        ValueSeparatorTrailingChars = " ";
        SerializationBinder = null;
        PropertyComparer = null;
    }

    /// <summary>
    /// 创建紧凑格式的Json序列化配置对象
    /// </summary>
    /// <returns>配置对象</returns>
    /// <remarks>
    /// <para>紧凑的格式没有换行与缩进，其输出的长度较小。</para>
    /// </remarks>
    public static JsonSerializationOptions CreateCompactFormat()
    {
        // Every separator, indent and newline string is empty here, and Escape is true, which
        // differs from the Reset default of false. Encoding, AllowComments, AllowTrailingCommas,
        // SerializationBinder and PropertyComparer are not set, so they keep their Reset values:
        // null encoding, both parse flags false, and no binder or comparer.
        return new JsonSerializationOptions
        {
            Indent = false,
            IndentChars = string.Empty,
            Escape = true,
            NewLineChars = string.Empty,
            NameSeparatorLeadingChars = string.Empty,
            NameSeparatorTrailingChars = string.Empty,
            ValueSeparatorLeadingChars = string.Empty,
            ValueSeparatorTrailingChars = string.Empty
        };
    }

    /// <summary>
    /// 创建易于查看的格式的Json序列化配置对象
    /// </summary>
    /// <returns>配置对象</returns>
    /// <remarks>
    /// <para>易于查看的格式具有换行与缩进、元素之间的分隔符后面只有一个空格这样的特点，其输出的长度较大。</para>
    /// </remarks>
    public static JsonSerializationOptions CreatePrintableFormat()
    {
        // Each value set here equals its Reset default except Indent, so this preset behaves like
        // a default instance with Indent turned to true.
        return new JsonSerializationOptions
        {
            Indent = true,
            IndentChars = "  ",
            Escape = false,
            NewLineChars = "\r\n",
            NameSeparatorLeadingChars = string.Empty,
            NameSeparatorTrailingChars = " ",
            ValueSeparatorLeadingChars = string.Empty,
            ValueSeparatorTrailingChars = " "
        };
    }
}
