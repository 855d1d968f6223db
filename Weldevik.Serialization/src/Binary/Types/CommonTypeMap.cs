/*
 * Holds the fixed two-way tables between types and CommonTypeId values that the binary type writer
 * and reader use. One table maps non-generic and specific closed types to ids. The other maps open
 * generic definitions, whose closed forms are written as the definition id followed by their
 * arguments. Both tables are built on first use from yield-based lists, and the callers handle an
 * id found in neither through their own branches.
 */
using Weldevik.Collections;
using Weldevik.Serialization.Utils;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Text;

namespace Weldevik.Serialization.Binary.Types;

internal static class CommonTypeMap
{
  static CommonTypeMap()
  {
    // Lazy defers building each table until a lookup first needs it, and Lazy<T> in its default
    // mode lets only one thread run the factory.
    _commonTypeMap = new(() =>
    {
      BiMap<Type, CommonTypeId> typeIdByType = new();
      foreach (Tuple<Type, CommonTypeId> item in GetCommonTypeMap())
      {
        // Each entry is stored in both directions, so a type and an id must each pair with a
        // single partner for round trips to work.
        typeIdByType.Add(item.Item1, item.Item2);
      }

      return typeIdByType;
    });

    // Kept apart from the first table because these keys are open definitions, and the callers
    // treat their ids as followed by an argument count.
    _genericTypeMap = new(() =>
    {
      BiMap<Type, CommonTypeId> typeIdByType = new();
      foreach (Tuple<Type, CommonTypeId> item in GetGenericTypeMap())
      {
        typeIdByType.Add(item.Item1, item.Item2);
      }

      return typeIdByType;
    });
  }

  /// <summary>
  /// Writer direction, from a type to its id; the reader uses the reverse lookup below.
  /// </summary>
  public static bool TryGetTypeId(Type type, out CommonTypeId typeId) => _commonTypeMap.Value.TryGetValue(type, out typeId);
  public static bool TryGetType(CommonTypeId typeId, out Type type) => _commonTypeMap.Value.TryGetKey(typeId, out type);
  /// <summary>
  /// Expects an open definition, which is why TryWriteGenericType passes GetGenericTypeDefinition
  /// for closed types.
  /// </summary>
  public static bool TryGetGenericTypeId(Type type, out CommonTypeId typeId) => _genericTypeMap.Value.TryGetValue(type, out typeId);
  /// <summary>
  /// Returns the open definition; the reader then closes it with the arguments that follow.
  /// </summary>
  public static bool TryGetGenericType(CommonTypeId typeId, out Type type) => _genericTypeMap.Value.TryGetKey(typeId, out type);

  /// <summary>
  /// Order has no meaning here; only the pairings are stored.
  /// </summary>
  private static IEnumerable<Tuple<Type, CommonTypeId>> GetCommonTypeMap()
  {
    yield return new(typeof(void), CommonTypeId.Void);
    yield return new(typeof(object), CommonTypeId.Object);
    yield return new(typeof(sbyte), CommonTypeId.SByte);
    yield return new(typeof(short), CommonTypeId.Int16);
    yield return new(typeof(int), CommonTypeId.Int32);
    yield return new(typeof(long), CommonTypeId.Int64);
    yield return new(typeof(byte), CommonTypeId.Byte);
    yield return new(typeof(ushort), CommonTypeId.UInt16);
    yield return new(typeof(uint), CommonTypeId.UInt32);
    yield return new(typeof(ulong), CommonTypeId.UInt64);
    yield return new(typeof(float), CommonTypeId.Single);
    yield return new(typeof(double), CommonTypeId.Double);
    yield return new(typeof(decimal), CommonTypeId.Decimal);
    yield return new(typeof(string), CommonTypeId.String);
    yield return new(typeof(char), CommonTypeId.Char);
    yield return new(typeof(bool), CommonTypeId.Bool);
    yield return new(typeof(DateTime), CommonTypeId.DateTime);
    yield return new(typeof(DateTimeOffset), CommonTypeId.DateTimeOffset);
    yield return new(typeof(DBNull), CommonTypeId.DBNull);
    yield return new(typeof(Guid), CommonTypeId.Guid);
    // nint and nuint are the language names for IntPtr and UIntPtr, matching the id names.
    yield return new(typeof(nint), CommonTypeId.IntPtr);
    yield return new(typeof(TimeSpan), CommonTypeId.TimeSpan);
    yield return new(typeof(TimeZoneInfo), CommonTypeId.TimeZoneInfo);
    yield return new(typeof(nuint), CommonTypeId.UIntPtr);
    yield return new(typeof(Uri), CommonTypeId.Uri);
    yield return new(typeof(Version), CommonTypeId.Version);
    // Non-generic Action and EventHandler live here, while their generic forms are in the second
    // table.
    yield return new(typeof(Action), CommonTypeId.Action);
    yield return new(typeof(EventHandler), CommonTypeId.EventHandler);
    yield return new(typeof(Half), CommonTypeId.Half);
    yield return new(typeof(DateOnly), CommonTypeId.DateOnly);
    yield return new(typeof(TimeOnly), CommonTypeId.TimeOnly);
    yield return new(typeof(Int128), CommonTypeId.Int128);
    yield return new(typeof(UInt128), CommonTypeId.UInt128);
    // byte[] and char[] get their own ids, so they take one byte instead of the Array id plus an
    // element type.
    yield return new(typeof(byte[]), CommonTypeId.ByteArray);
    yield return new(typeof(char[]), CommonTypeId.CharArray);
    // Non-generic collections are listed as plain types since they have no type arguments.
    yield return new(typeof(ArrayList), CommonTypeId.ArrayList);
    yield return new(typeof(BitArray), CommonTypeId.BitArray);
    yield return new(typeof(Hashtable), CommonTypeId.Hashtable);
    yield return new(typeof(Queue), CommonTypeId.Queue);
    yield return new(typeof(SortedList), CommonTypeId.SortedList);
    yield return new(typeof(Stack), CommonTypeId.Stack);
    yield return new(typeof(ExpandoObject), CommonTypeId.ExpandoObject);
    yield return new(typeof(IPAddress), CommonTypeId.IPAddress);
    yield return new(typeof(PhysicalAddress), CommonTypeId.PhysicalAddress);
    yield return new(typeof(BigInteger), CommonTypeId.BigInteger);
    yield return new(typeof(Complex), CommonTypeId.Complex);
    yield return new(typeof(StringBuilder), CommonTypeId.StringBuilder);
    yield return new(typeof(Rune), CommonTypeId.Rune);
  }

  /// <summary>
  /// Keys are open definitions written with empty angle brackets, one per arity.
  /// </summary>
  private static IEnumerable<Tuple<Type, CommonTypeId>> GetGenericTypeMap()
  {
    // For int? the writer emits NullableT, count 1 and Int32.
    yield return new(typeof(Nullable<>), CommonTypeId.NullableT);
    yield return new(typeof(Lazy<>), CommonTypeId.LazyT);
    yield return new(typeof(Comparison<>), CommonTypeId.ComparisonT);
    yield return new(typeof(Converter<,>), CommonTypeId.ConverterT2);
    yield return new(typeof(Predicate<>), CommonTypeId.PredicateT);
    yield return new(typeof(EventHandler<>), CommonTypeId.EventHandlerT);
    yield return new(typeof(Action<>), CommonTypeId.ActionT);
    yield return new(typeof(Action<,>), CommonTypeId.ActionT2);
    yield return new(typeof(Action<,,>), CommonTypeId.ActionT3);
    yield return new(typeof(Action<,,,>), CommonTypeId.ActionT4);
    yield return new(typeof(Action<,,,,>), CommonTypeId.ActionT5);
    yield return new(typeof(Action<,,,,,>), CommonTypeId.ActionT6);
    yield return new(typeof(Action<,,,,,,>), CommonTypeId.ActionT7);
    yield return new(typeof(Action<,,,,,,,>), CommonTypeId.ActionT8);
    yield return new(typeof(Action<,,,,,,,,>), CommonTypeId.ActionT9);
    yield return new(typeof(Action<,,,,,,,,,>), CommonTypeId.ActionT10);
    yield return new(typeof(Action<,,,,,,,,,,>), CommonTypeId.ActionT11);
    yield return new(typeof(Action<,,,,,,,,,,,>), CommonTypeId.ActionT12);
    yield return new(typeof(Action<,,,,,,,,,,,,>), CommonTypeId.ActionT13);
    yield return new(typeof(Action<,,,,,,,,,,,,,>), CommonTypeId.ActionT14);
    yield return new(typeof(Action<,,,,,,,,,,,,,,>), CommonTypeId.ActionT15);
    yield return new(typeof(Action<,,,,,,,,,,,,,,,>), CommonTypeId.ActionT16);
    // Func<> already has one argument, its result, so Func runs to 17 arguments where Action stops
    // at 16.
    yield return new(typeof(Func<>), CommonTypeId.FuncT);
    yield return new(typeof(Func<,>), CommonTypeId.FuncT2);
    yield return new(typeof(Func<,,>), CommonTypeId.FuncT3);
    yield return new(typeof(Func<,,,>), CommonTypeId.FuncT4);
    yield return new(typeof(Func<,,,,>), CommonTypeId.FuncT5);
    yield return new(typeof(Func<,,,,,>), CommonTypeId.FuncT6);
    yield return new(typeof(Func<,,,,,,>), CommonTypeId.FuncT7);
    yield return new(typeof(Func<,,,,,,,>), CommonTypeId.FuncT8);
    yield return new(typeof(Func<,,,,,,,,>), CommonTypeId.FuncT9);
    yield return new(typeof(Func<,,,,,,,,,>), CommonTypeId.FuncT10);
    yield return new(typeof(Func<,,,,,,,,,,>), CommonTypeId.FuncT11);
    yield return new(typeof(Func<,,,,,,,,,,,>), CommonTypeId.FuncT12);
    yield return new(typeof(Func<,,,,,,,,,,,,>), CommonTypeId.FuncT13);
    yield return new(typeof(Func<,,,,,,,,,,,,,>), CommonTypeId.FuncT14);
    yield return new(typeof(Func<,,,,,,,,,,,,,,>), CommonTypeId.FuncT15);
    yield return new(typeof(Func<,,,,,,,,,,,,,,,>), CommonTypeId.FuncT16);
    yield return new(typeof(Func<,,,,,,,,,,,,,,,,>), CommonTypeId.FuncT17);
    yield return new(typeof(Tuple<>), CommonTypeId.TupleT);
    yield return new(typeof(Tuple<,>), CommonTypeId.TupleT2);
    yield return new(typeof(Tuple<,,>), CommonTypeId.TupleT3);
    yield return new(typeof(Tuple<,,,>), CommonTypeId.TupleT4);
    yield return new(typeof(Tuple<,,,,>), CommonTypeId.TupleT5);
    yield return new(typeof(Tuple<,,,,,>), CommonTypeId.TupleT6);
    yield return new(typeof(Tuple<,,,,,,>), CommonTypeId.TupleT7);
    // The eighth argument of Tuple<,,,,,,,> is the rest tuple, so a nine-element tuple is written
    // as TupleT8 with a nested TupleT2 among its arguments.
    yield return new(typeof(Tuple<,,,,,,,>), CommonTypeId.TupleT8);
    yield return new(typeof(ValueTuple<>), CommonTypeId.ValueTupleT);
    yield return new(typeof(ValueTuple<,>), CommonTypeId.ValueTupleT2);
    yield return new(typeof(ValueTuple<,,>), CommonTypeId.ValueTupleT3);
    yield return new(typeof(ValueTuple<,,,>), CommonTypeId.ValueTupleT4);
    yield return new(typeof(ValueTuple<,,,,>), CommonTypeId.ValueTupleT5);
    yield return new(typeof(ValueTuple<,,,,,>), CommonTypeId.ValueTupleT6);
    yield return new(typeof(ValueTuple<,,,,,,>), CommonTypeId.ValueTupleT7);
    // ValueTuple nests the same way through its eighth argument.
    yield return new(typeof(ValueTuple<,,,,,,,>), CommonTypeId.ValueTupleT8);
    // List<> and Dictionary<,> are the only generic collections here; other closed generics fall
    // back to their name string.
    yield return new(typeof(List<>), CommonTypeId.ListT);
    yield return new(typeof(Dictionary<,>), CommonTypeId.DictionaryT2);
  }

  /// <summary>
  /// Both fields are assigned once in the static constructor and read only through Value.
  /// </summary>
  private static readonly Lazy<BiMap<Type, CommonTypeId>> _commonTypeMap;
  private static readonly Lazy<BiMap<Type, CommonTypeId>> _genericTypeMap;
}
