namespace Weldevik.Serialization.Binary.Types;

/// <summary>
/// Represents the list of common types.
/// </summary>
internal enum CommonTypeId : byte
{
    #region Primitive types

    /// <summary>
    /// Represents the <c>null</c> value.
    /// </summary>
    Null = 0,
    
    /// <summary>
    /// Represents the <see cref="DBNull"/> object.
    /// </summary>
    DBNull = 1,
    
    /// <summary>
    /// Represents the type that can be encoded as string.
    /// </summary>
    EncodedAsString = 2,

    /// <summary>
    /// Represents the void type.
    /// </summary>
    Void = 3,

    /// <summary>
    /// Represents the <see cref="object"/> type.
    /// </summary>
    Object = 4,

    /// <summary>
    /// Represents the <see cref="string"/> type.
    /// </summary>
    String = 5,

    /// <summary>
    /// Represents the <see cref="char"/> type.
    /// </summary>
    Char = 6,

    /// <summary>
    /// Represents the <see cref="bool"/> type.
    /// </summary>
    Bool = 7,

    /// <summary>
    /// Represents the <see cref="sbyte"/> type.
    /// </summary>
    SByte = 8,

    /// <summary>
    /// Represents the <see cref="short"/> type.
    /// </summary>
    Int16 = 9,

    /// <summary>
    /// Represents the <see cref="int"/> type.
    /// </summary>
    Int32 = 10,

    /// <summary>
    /// Represents the <see cref="long"/> type.
    /// </summary>
    Int64 = 11,

    /// <summary>
    /// Represents the <see cref="Int128"/> type.
    /// </summary>
    Int128 = 12,

    /// <summary>
    /// Represents the <see cref="byte"/> type.
    /// </summary>
    Byte = 13,

    /// <summary>
    /// Represents the <see cref="ushort"/> type.
    /// </summary>
    UInt16 = 14,

    /// <summary>
    /// Represents the <see cref="uint"/> type.
    /// </summary>
    UInt32 = 15,

    /// <summary>
    /// Represents the <see cref="ulong"/> type.
    /// </summary>
    UInt64 = 16,

    /// <summary>
    /// Represents the <see cref="UInt128"/> type.
    /// </summary>
    UInt128 = 17,

    /// <summary>
    /// Represents the <see cref="Half"/> type.
    /// </summary>
    Half = 18,

    /// <summary>
    /// Represents the <see cref="float"/> type.
    /// </summary>
    Single = 19,

    /// <summary>
    /// Represents the <see cref="double"/> type.
    /// </summary>
    Double = 20,

    /// <summary>
    /// Represents the <see cref="decimal"/> type.
    /// </summary>
    Decimal = 21,

    /// <summary>
    /// Represents the <see cref="BigInteger"/> type.
    /// </summary>
    BigInteger = 22,

    /// <summary>
    /// Represents the <see cref="Complex"/> type.
    /// </summary>
    Complex = 23,

    /// <summary>
    /// Represents the <see cref="IntPtr"/> type.
    /// </summary>
    IntPtr = 24,

    /// <summary>
    /// Represents the <see cref="UIntPtr"/> type.
    /// </summary>
    UIntPtr = 25,

    /// <summary>
    /// Represents the <see cref="TimeSpan"/> type.
    /// </summary>
    TimeSpan = 26,

    /// <summary>
    /// Represents the <see cref="DateTime"/> type.
    /// </summary>
    DateTime = 27,

    /// <summary>
    /// Represents the <see cref="DateTimeOffset"/> type.
    /// </summary>
    DateTimeOffset = 28,

    /// <summary>
    /// Represents the <see cref="DateOnly"/> type.
    /// </summary>
    DateOnly = 29,

    /// <summary>
    /// Represents the <see cref="TimeOnly"/> type.
    /// </summary>
    TimeOnly = 30,

    /// <summary>
    /// Represents the <see cref="Guid"/> type.
    /// </summary>
    Guid = 31,

    /// <summary>
    /// Represents the <see cref="Rune"/> type.
    /// </summary>
    Rune = 32,

    /// <summary>
    /// Represents the <see cref="Version"/> type.
    /// </summary>
    Version = 33,

    /// <summary>
    /// Represents the <see cref="IPAddress"/> type.
    /// </summary>
    IPAddress = 34,

    /// <summary>
    /// Represents the <see cref="PhysicalAddress"/> type.
    /// </summary>
    PhysicalAddress = 35,

    /// <summary>
    /// Represents the <see cref="StringBuilder"/> type.
    /// </summary>
    StringBuilder = 36,

    /// <summary>
    /// Represents the <see cref="Uri"/> type.
    /// </summary>
    Uri = 37,

    /// <summary>
    /// Represents the <see cref="TimeZoneInfo"/> type.
    /// </summary>
    TimeZoneInfo = 38,

    /// <summary>
    /// Represents the <see cref="Type"/> type.
    /// </summary>
    Type = 39,

    /// <summary>
    /// Represents the <c><see cref="byte"/>[]</c> type.
    /// </summary>
    ByteArray = 40,

    /// <summary>
    /// Represents the <c><see cref="char"/>[]</c> type.
    /// </summary>
    CharArray = 41,

    /// <summary>
    /// Represents the <see cref="Action"/> type.
    /// </summary>
    Action = 42,

    /// <summary>
    /// Represents the <see cref="EventHandler"/> type.
    /// </summary>
    EventHandler = 43,

    #endregion Primitive types

    #region Collection types

    /// <summary>
    /// Represents the <see cref="Array"/> type.
    /// </summary>
    Array = 90,

    /// <summary>
    /// Represents the <see cref="ArrayList"/> type.
    /// </summary>
    ArrayList = 91,

    /// <summary>
    /// Represents the <see cref="BitArray"/> type.
    /// </summary>
    BitArray = 92,

    /// <summary>
    /// Represents the <see cref="Hashtable"/> type.
    /// </summary>
    Hashtable = 93,

    /// <summary>
    /// Represents the <see cref="Queue"/> type.
    /// </summary>
    Queue = 94,

    /// <summary>
    /// Represents the <see cref="SortedList"/> type.
    /// </summary>
    SortedList = 95,

    /// <summary>
    /// Represents the <see cref="Stack"/> type.
    /// </summary>
    Stack = 96,

    /// <summary>
    /// Represents the <see cref="System.Dynamic.ExpandoObject"/> type.
    /// </summary>
    ExpandoObject = 97,

    /// <summary>
    /// Represents the <c><see cref="List{T}"/></c> generic type.
    /// </summary>
    ListT = 98,

    /// <summary>
    /// Represents the <c><see cref="Dictionary{TKey, TValue}"/></c> generic type.
    /// </summary>
    DictionaryT2 = 99,

    #endregion Collection types

    #region Reflection types

    /// <summary>
    /// Represents the <see cref="System.Reflection.EventInfo"/> type.
    /// </summary>
    EventInfo = 120,

    /// <summary>
    /// Represents the <see cref="System.Reflection.FieldInfo"/> type.
    /// </summary>
    FieldInfo = 121,

    /// <summary>
    /// Represents the <see cref="System.Reflection.PropertyInfo"/> type.
    /// </summary>
    PropertyInfo = 122,

    /// <summary>
    /// Represents the <see cref="System.Reflection.MethodInfo"/> type.
    /// </summary>
    MethodInfo = 123,

    /// <summary>
    /// Represents the <see cref="System.Reflection.ConstructorInfo"/> type.
    /// </summary>
    ConstructorInfo = 124,

    #endregion Reflection types

    #region Generic types

    /// <summary>
    /// Represents the <c><see cref="Nullable{T}"/></c> generic type.
    /// </summary>
    NullableT = 130,

    /// <summary>
    /// Represents the <c><see cref="Lazy{T}"/></c> generic type.
    /// </summary>
    LazyT = 131,

    /// <summary>
    /// Represents the <c><see cref="Comparison{T}"/></c> generic type.
    /// </summary>
    ComparisonT = 132,

    /// <summary>
    /// Represents the <c><see cref="Converter{TInput, TOutput}"/></c> generic type.
    /// </summary>
    ConverterT2 = 133,

    /// <summary>
    /// Represents the <c><see cref="Predicate{T}"/></c> generic type.
    /// </summary>
    PredicateT = 134,

    /// <summary>
    /// Represents the <c><see cref="EventHandler{T}"/></c> generic type.
    /// </summary>
    EventHandlerT = 135,

    /// <summary>
    /// Represents the <c><see cref="Action{T}"/></c> generic type.
    /// </summary>
    ActionT = 136,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2}"/></c> generic type.
    /// </summary>
    ActionT2 = 137,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3}"/></c> generic type.
    /// </summary>
    ActionT3 = 138,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4}"/></c> generic type.
    /// </summary>
    ActionT4 = 139,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5}"/></c> generic type.
    /// </summary>
    ActionT5 = 140,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6}"/></c> generic type.
    /// </summary>
    ActionT6 = 141,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7}"/></c> generic type.
    /// </summary>
    ActionT7 = 142,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7, T8}"/></c> generic type.
    /// </summary>
    ActionT8 = 143,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7, T8, T9}"/></c> generic type.
    /// </summary>
    ActionT9 = 144,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10}"/></c> generic type.
    /// </summary>
    ActionT10 = 145,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11}"/></c> generic type.
    /// </summary>
    ActionT11 = 146,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12}"/></c> generic type.
    /// </summary>
    ActionT12 = 147,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13}"/></c> generic type.
    /// </summary>
    ActionT13 = 148,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14}"/></c> generic type.
    /// </summary>
    ActionT14 = 149,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15}"/></c> generic type.
    /// </summary>
    ActionT15 = 150,

    /// <summary>
    /// Represents the <c><see cref="Action{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16}"/></c> generic type.
    /// </summary>
    ActionT16 = 151,

    /// <summary>
    /// Represents the <c><see cref="Func{TResult}"/></c> generic type.
    /// </summary>
    FuncT = 152,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, TResult}"/></c> generic type.
    /// </summary>
    FuncT2 = 153,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, TResult}"/></c> generic type.
    /// </summary>
    FuncT3 = 154,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, TResult}"/></c> generic type.
    /// </summary>
    FuncT4 = 155,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, TResult}"/></c> generic type.
    /// </summary>
    FuncT5 = 156,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, TResult}"/></c> generic type.
    /// </summary>
    FuncT6 = 157,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, TResult}"/></c> generic type.
    /// </summary>
    FuncT7 = 158,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, TResult}"/></c> generic type.
    /// </summary>
    FuncT8 = 159,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, T8, TResult}"/></c> generic type.
    /// </summary>
    FuncT9 = 160,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, T8, T9, TResult}"/></c> generic type.
    /// </summary>
    FuncT10 = 161,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TResult}"/></c> generic type.
    /// </summary>
    FuncT11 = 162,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TResult}"/></c> generic type.
    /// </summary>
    FuncT12 = 163,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TResult}"/></c> generic type.
    /// </summary>
    FuncT13 = 164,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TResult}"/></c> generic type.
    /// </summary>
    FuncT14 = 165,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TResult}"/></c> generic type.
    /// </summary>
    FuncT15 = 166,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TResult}"/></c> generic type.
    /// </summary>
    FuncT16 = 167,

    /// <summary>
    /// Represents the <c><see cref="Func{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, TResult}"/></c> generic type.
    /// </summary>
    FuncT17 = 168,

    /// <summary>
    /// Represents the <c><see cref="Tuple{T1}"/></c> generic type.
    /// </summary>
    TupleT = 169,

    /// <summary>
    /// Represents the <c><see cref="Tuple{T1, T2}"/></c> generic type.
    /// </summary>
    TupleT2 = 170,

    /// <summary>
    /// Represents the <c><see cref="Tuple{T1, T2, T3}"/></c> generic type.
    /// </summary>
    TupleT3 = 171,

    /// <summary>
    /// Represents the <c><see cref="Tuple{T1, T2, T3, T4}"/></c> generic type.
    /// </summary>
    TupleT4 = 172,

    /// <summary>
    /// Represents the <c><see cref="Tuple{T1, T2, T3, T4, T5}"/></c> generic type.
    /// </summary>
    TupleT5 = 173,

    /// <summary>
    /// Represents the <c><see cref="Tuple{T1, T2, T3, T4, T5, T6}"/></c> generic type.
    /// </summary>
    TupleT6 = 174,

    /// <summary>
    /// Represents the <c><see cref="Tuple{T1, T2, T3, T4, T5, T6, T7}"/></c> generic type.
    /// </summary>
    TupleT7 = 175,

    /// <summary>
    /// Represents the <c><see cref="Tuple{T1, T2, T3, T4, T5, T6, T7, T8}"/></c> generic type.
    /// </summary>
    TupleT8 = 176,

    /// <summary>
    /// Represents the <c><see cref="ValueTuple{T1}"/></c> generic type.
    /// </summary>
    ValueTupleT = 177,

    /// <summary>
    /// Represents the <c><see cref="ValueTuple{T1, T2}"/></c> generic type.
    /// </summary>
    ValueTupleT2 = 178,

    /// <summary>
    /// Represents the <c><see cref="ValueTuple{T1, T2, T3}"/></c> generic type.
    /// </summary>
    ValueTupleT3 = 179,

    /// <summary>
    /// Represents the <c><see cref="ValueTuple{T1, T2, T3, T4}"/></c> generic type.
    /// </summary>
    ValueTupleT4 = 180,

    /// <summary>
    /// Represents the <c><see cref="ValueTuple{T1, T2, T3, T4, T5}"/></c> generic type.
    /// </summary>
    ValueTupleT5 = 181,

    /// <summary>
    /// Represents the <c><see cref="ValueTuple{T1, T2, T3, T4, T5, T6}"/></c> generic type.
    /// </summary>
    ValueTupleT6 = 182,

    /// <summary>
    /// Represents the <c><see cref="ValueTuple{T1, T2, T3, T4, T5, T6, T7}"/></c> generic type.
    /// </summary>
    ValueTupleT7 = 183,

    /// <summary>
    /// Represents the <c><see cref="ValueTuple{T1, T2, T3, T4, T5, T6, T7, T8}"/></c> generic type.
    /// </summary>
    ValueTupleT8 = 184,

    #endregion Generic types

    #region Extended types

    /// <summary>
    /// Represents the <see cref="System.Linq.Expressions.Expression"/> type.
    /// </summary>
    Expression = 250,

    /// <summary>
    /// Represents the <see cref="Exception"/> type.
    /// </summary>
    Exception = 251,
    
    #endregion Extended types
}
