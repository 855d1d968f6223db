/*
 * Base for objects that move one entity member's values to and from directory properties. Create
 * picks the subclass from the member's type and builds the converter for it. Subclasses read
 * directory values into the member and gather the member's values for writing; all writes end in
 * SetDirectoryPropertyValueCore, which applies the schema's single- or multi-valued rule, clears
 * the property and adds the non-null values, turning Int64-syntax values into large integers.
 */
using System.Collections;
using System.DirectoryServices;

using Weldevik.DirectoryServices.Internal.Converters;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Interop;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.Internal;
using Weldevik.Metadata;

namespace Weldevik.DirectoryServices.Internal.ValueManagers;

internal abstract class ValueManager
{
    public abstract object? GetEntityMemberValueFromPropertyCollection(DirectoryContext context, ICollection directoryPropertyValues);
    public abstract void SetEntityMemberValueFromPropertyCollection(DirectoryContext context, object? entity, ICollection directoryPropertyValues);

    public abstract void SetDirectoryPropertyValue(DirectoryContext context, object? entity, PropertyValueCollection directoryProperties);

    protected ValueManager(DirectoryMetaMember member, IConverter converter)
    {
        this.Member = member;
        this.Converter = converter;
    }

    public DirectoryMetaMember Member { get; }
    public IConverter Converter { get; }

    public IMemberAccessor Accessor => this.Member.Accessor;


    /// <summary>
    /// byte[] is checked before the general array case, so binary data is treated as one value, not
    /// an array of bytes. Other arrays, then collections, get element converters. Each converter
    /// request carries an error describing the unsupported type.
    /// </summary>
    public static ValueManager Create(DirectoryMetaMember member)
    {
        var type = member.MemberType;

        // The type of member is byte[]
        if (type == typeof(byte[])) {
            return new BaseTypeValueManager(member, ConverterFactory.Create(member, type, Errors.InvalidMemberType(member, type)));
        }

        if (type.IsArray) {
            var elementType = type.GetElementType();
            var converter = ConverterFactory.Create(member, elementType!, Errors.InvalidArrayElementType(member, elementType!));
            return new ArrayValueManager(member, converter, elementType!);
        }

        if (type.IsCollection()) {
            var elementType = GetElementType(member, type);
            var converter = ConverterFactory.Create(member, elementType, Errors.InvalidCollectionElementType(member, elementType));

            if (type.IsGenericCollection()) {
                // Built by reflection because the generic argument is the element type found at
                // run time.
                return (ValueManager)Activation.CreateInstance(
                    typeof(GenericCollectionValueManager<>).MakeGenericType(elementType), member, converter);
            }
            return new NonGenericCollectionValueManager(member, converter, elementType);
        }

        {
            var converter = ConverterFactory.Create(member, type, Errors.InvalidMemberType(member, type));

            return new BaseTypeValueManager(member, converter);
        }
    }

    public bool IsEmpty(object? value) => this.Converter.IsEmpty(value);

    protected void SetDirectoryPropertyValueCore(DirectoryContext context, PropertyValueCollection directoryPropertyValues, IEnumerable<object?> directoryValues)
    {
        // A member with no schema property writes nothing and leaves the directory property as it
        // was.
        var schemaProperty = context.GetSchemaProperty(Member);
        if (schemaProperty == null) {
            return;
        }

        var singleValued = (schemaProperty.IsMultiValued == false);

        var directoryValuesList = new List<object?>();
        // A single-valued property keeps only the first value. When that value is null and the
        // property is numeric with a lower range, the lower bound is written; for example
        // RangeLower 0 writes 0 instead of clearing the property.
        if (singleValued) {
            var directoryValue = directoryValues.FirstOrDefault();
            if (directoryValue == null) {
                if (schemaProperty.IsNumeric) {
                    var lowerRange = schemaProperty.RangeLower;
                    if (lowerRange != null) {
                        directoryValue = lowerRange.Value;
                    }
                }
            }
            directoryValuesList.Add(directoryValue);
        }
        else {
            directoryValuesList.AddRange(directoryValues);
        }

        // Existing values are cleared first, so the result holds only the new values and an
        // all-null input clears the property.
        if (directoryPropertyValues.Count > 0) {
            directoryPropertyValues.Clear();
        }

        foreach (var _directoryValue in directoryValuesList.Where(x => x != null)) {
            var directoryValue = _directoryValue;
            directoryValue = ConvertToAdsi(schemaProperty, directoryValue);

            // Contains skips duplicates, so the values "a", "a" store "a" once.
            if (!directoryPropertyValues.Contains(directoryValue)) {
                directoryPropertyValues.Add(directoryValue!);
            }
        }
    }

    /// <summary>
    /// The element type comes from the sequence's generic IEnumerable argument, then the member's
    /// ElementType, and is object if neither is known.
    /// </summary>
    private static Type GetElementType(DirectoryMetaMember dataMember, Type sequenceType)
    {
        var type = sequenceType.GetGenericIEnumerable();
        if (type != null) {
            return type.GetGenericArguments()[0];
        }

        type = dataMember.ElementType;

        return type ?? typeof(object);
    }

    private static object? ConvertToAdsi(DirectorySchemaProperty schemaProperty, object? value)
    {
        object? _value;
        // Only Int64-syntax properties are converted; every other value is passed through
        // unchanged.
        if (schemaProperty.Syntax == System.DirectoryServices.ActiveDirectory.ActiveDirectorySyntax.Int64) // Large Integer Type(IADsLargeInteger)
        {
            _value = ConvertToLargeInteger(value);
        }
        else {
            _value = value;
        }

        return _value;
    }

    private static object ConvertToLargeInteger(object? value)
    {
        long _value;

        // A long is used as is and null becomes 0; other values go through Convert.ChangeType, so
        // an int 5 becomes 5L, while a type with no long conversion throws.
        if (value is long) {
            _value = (long)value;
        }
        else if (value == null) {
            _value = default(long);
        }
        else {
            _value = (long)Convert.ChangeType(value, typeof(long));
        }

        // ADSI exposes Large Integer Type(IADsLargeInteger) as an IDispatch interface.
        // We need to go win32 to support those.
        return NativeMethods.CreateLargeInteger(value: _value);
    }
}
