/*
 * Renders expression trees and their values as indented text through a fluent writer. Every writer
 * method appends to one shared StringBuilder and returns this, so calls can be chained. The
 * indentation level is mutable state shared by all calls, so BeginBlock and EndBlock must be
 * called in pairs. FormatValue chooses a rendering from the runtime type of each value, and
 * ExpressionObject values render themselves by calling back into this same formatter.
 * Compiler-generated types get short placeholder names that stay the same for the lifetime of one
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Weldevik.Linq.Analysis;

internal class ExpressionFormatInfo
{
    private readonly StringBuilder _sb;
    /// <summary>
    /// Maps each compiler-generated type to the placeholder name it was given, so repeated
    /// occurrences of the same type print identically.
    /// </summary>
    private readonly Dictionary<Type, string> _compilerGeneratedTypes = new Dictionary<Type, string>();
    private int _id;
    private int _indentLevel;
    private bool _isIndented;
    private string _indentChars;
    private string _newLineChars;
    private bool _printGenericMethodArguments;

    /// <summary>
    /// Starts at the given indent level with indentation on, four spaces per level and the platform
    /// newline; printing of generic arguments is off until set.
    /// </summary>
    public ExpressionFormatInfo(int indentLevel = 0)
    {
        _sb = new StringBuilder();
        _indentLevel = indentLevel;
        _isIndented = true;
        _indentChars = new string(' ', 4);
        _newLineChars = Environment.NewLine;
    }

    public bool IsIndented
    {
        get { return _isIndented; }
        set { _isIndented = value; }
    }

    public string IndentChars
    {
        get { return _indentChars; }
        set { _indentChars = value; }
    }

    public string NewLineChars
    {
        get { return _newLineChars; }
        set { _newLineChars = value; }
    }

    public bool PrintGenericMethodArguments
    {
        get { return _printGenericMethodArguments; }
        set { _printGenericMethodArguments = value; }
    }

    /// <summary>
    /// Calls TrimEnd on the shared buffer before converting it to a string.
    /// </summary>
    public override string ToString()
    {
        _sb.TrimEnd();
        return _sb.ToString();
    }

    public ExpressionFormatInfo IncreaseLevel()
    {
        _indentLevel++;
        return this;
    }

    public ExpressionFormatInfo DecreaseLevel()
    {
        _indentLevel--;
        return this;
    }

    /// <summary>
    /// With IsIndented off, neither NewLine nor Indent writes anything, so the whole rendering
    /// stays on one line.
    /// </summary>
    public ExpressionFormatInfo NewLine()
    {
        if (_isIndented)
        {
            _sb.Append(_newLineChars);
        }

        return this;
    }

    public ExpressionFormatInfo Indent()
    {
        if (_isIndented)
        {
            // Repeats IndentChars once per level, so level 2 with the default writes eight spaces;
            // a zero or negative level writes nothing.
            for (int i = 0; i < _indentLevel; i++)
            {
                _sb.Append(_indentChars);
            }
        }

        return this;
    }

    public ExpressionFormatInfo Text(string value)
    {
        _sb.Append(value);
        return this;
    }

    public ExpressionFormatInfo Value(object value)
    {
        _sb.Append(FormatValue(value));
        return this;
    }

    /// <summary>
    /// Raises the level after the brace, so lines written inside the block are one step deeper;
    /// each of those lines still needs its own Indent call.
    /// </summary>
    public ExpressionFormatInfo BeginBlock()
    {
        NewLine();
        Indent();
        Text("{");
        IncreaseLevel();
        NewLine();
        return this;
    }

    public ExpressionFormatInfo EndBlock()
    {
        // Lowers the level before writing the closing brace, so the brace lines up with its
        // opening brace.
        DecreaseLevel();
        NewLine();
        Indent();
        Text("}");
        return this;
    }

    public ExpressionFormatInfo MethodCall(MethodInfo method, object instance, IEnumerable<object> arguments)
    {
        // An instance receiver is rendered through FormatValue; a static method is prefixed with
        // its declaring type, which goes through FormatType.
        if (instance != null)
        {
            Value(instance);
            Text(".");
        }
        else if (method.IsStatic && method.DeclaringType != null)
        {
            Value(method.DeclaringType);
            Text(".");
        }

        Text(method.Name);

        if (_printGenericMethodArguments && method.IsGenericMethod)
        {
            Type[] genericArguments = method.GetGenericArguments();
            Text("<");
            // Generic arguments are separated by a bare comma, while call arguments use the
            // default ", ".
            List(genericArguments, ",");
            Text(">");
        }

        Text("(");
        List(arguments);
        Text(")");
        return this;
    }

    public ExpressionFormatInfo List(IEnumerable<object> arguments, string delimiter = ", ")
    {
        if (arguments != null)
        {
            var addDelimiter = false;

            foreach (object o in arguments)
            {
                if (addDelimiter)
                {
                    Text(delimiter);
                }

                addDelimiter = true;
                Value(o);
            }
        }

        return this;
    }

    /// <summary>
    /// The checks run in a fixed order, and the first match wins. A value of a compiler-generated
    /// type is reported by its declaring type before any other check is tried. Formattable values
    /// use the invariant culture, so 1.5 prints as "1.5" whatever the current culture.
    /// </summary>
    private string FormatValue(object value)
    {
        if (value != null)
        {
            if (value.GetType().IsCompilerGenerated())
            {
                return $"<Compiler-generated: {value.GetType().DeclaringType}>";
            }

            if (value is ExpressionObject expressionObject)
            {
                return expressionObject.GetFormattedString(this, _indentLevel);
            }

            if (value is string str)
            {
                return FormatString(str);
            }

            if (value is char ch)
            {
                return FormatChar(ch);
            }

            if (value is Type type)
            {
                return FormatType(type);
            }

            if (value is MemberInfo member)
            {
                return member.Name;
            }

            if (value is IFormattable formattable)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
        }

        return value?.ToString() ?? "null";
    }

    /// <summary>
    /// Wraps the string in double quotes and escapes each character through FormatChar, so a"b
    /// becomes "a\"b".
    /// </summary>
    private static string FormatString(string str)
    {
        var sb = new StringBuilder();
        sb.Append('"');

        foreach (char ch in str)
        {
            sb.Append(FormatChar(ch));
        }

        sb.Append('"');
        return sb.ToString();
    }

    private static string FormatChar(char ch)
    {
        return ch switch
        {
            '\'' => "\\'",
            '"' => "\\\"",
            '\\' => @"\\",
            '\0' => "\\0",
            '\b' => "\\b",
            '\f' => "\\f",
            '\n' => "\\n",
            '\r' => "\\r",
            '\t' => "\\t",
            '\v' => "\\v",
            _ => ch.ToString()
        };
    }

    private string FormatType(Type type)
    {
        // A non-null keyword from GetCSharpTypeKeyword is used as is, and the steps below are
        // skipped.
        string keyword = type.GetCSharpTypeKeyword();
        if (keyword != null)
        {
            return keyword;
        }

        StringBuilder sb = new StringBuilder();

        // Arrays
        if (type.IsArray)
        {
            var elementType = type.GetElementType();
            if (elementType != null)
            {
                // The rank minus one gives the comma count, so a two-dimensional array of Foo
                // prints as Foo[,].
                var commaCount = type.GetArrayRank() - 1;
                sb.Append(FormatType(elementType));
                sb.Append('[');
                if (commaCount > 0)
                {
                    sb.Append(new string(',', commaCount));
                }

                sb.Append(']');
                return sb.ToString();
            }
        }

        string name;
        if (type.IsCompilerGenerated())
        {
            name = GetGenericTypeName(type);
        }
        else
        {
            name = type.Name;
            // Removes the generic arity suffix, so a Name such as Dictionary`2 becomes Dictionary.
            int gt = name.IndexOf('`');
            if (gt >= 0)
            {
                name = name.Substring(0, gt);
            }
        }

        sb.Append(name);
        if (_printGenericMethodArguments && type.IsGenericType)
        {
            Type[] genericArguments = type.GetGenericArguments();
            bool isGenericTypeDefinition = type.IsGenericTypeDefinition;
            // Open generic definitions use square brackets and closed types use angle brackets;
            // arguments are joined by a bare comma and formatted recursively.
            sb.Append(isGenericTypeDefinition ? '[' : '<');
            for (var index = 0; index < genericArguments.Length; index++)
            {
                if (index > 0)
                {
                    sb.Append(',');
                }

                Type arg = genericArguments[index];
                string argText = FormatType(arg);
                sb.Append(argText);
            }

            sb.Append(isGenericTypeDefinition ? ']' : '>');
        }
        return sb.ToString();
    }

    private string GetGenericTypeName(Type type)
    {
        // The first new type gets @T0 and the next @T1; a type seen before returns its stored name
        // and does not advance the counter.
        if (!_compilerGeneratedTypes.TryGetValue(type, out var name))
        {
            name = $"@T{_id}";
            Interlocked.Increment(ref _id);
            _compilerGeneratedTypes.Add(type, name);
        }

        return name;
    }
}
