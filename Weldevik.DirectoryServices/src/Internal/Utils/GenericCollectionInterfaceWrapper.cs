/*
 * Calls ICollection<T> members on an object whose element type is known only at run time. The
 * constructor finds IsReadOnly, Clear and Add in the interface map that the given type has for
 * ICollection<genericArgumentType>. Each method then invokes the matching member through
 * reflection on the instance passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal class GenericCollectionInterfaceWrapper
{
    private readonly MethodInfo _readOnlyMethod;
    private readonly MethodInfo _clearMethod;
    private readonly MethodInfo _addMethod;

    public GenericCollectionInterfaceWrapper(Type typeThatImplementsInterface, Type genericArgumentType)
    {
        Type iCollectionType = typeof(ICollection<>).MakeGenericType(genericArgumentType);
        // GetInterfaceMap throws ArgumentException when the type does not implement that
        // ICollection<T>.
        var map = typeThatImplementsInterface.GetInterfaceMap(iCollectionType);
        _readOnlyMethod = map.InterfaceMethods.First(item => item.Name == "get_IsReadOnly");
        _clearMethod = map.InterfaceMethods.First(item => item.Name == "Clear");
        _addMethod = map.InterfaceMethods.First(item => item.Name == "Add");
    }

    public bool IsReadOnly(object instance)
    {
        return (bool)_readOnlyMethod.Invoke(instance, null);
    }

    public void Clear(object instance)
    {
        _clearMethod.Invoke(instance, null);
    }

    public void Add(object instance, object arg)
    {
        _addMethod.Invoke(instance, new object[] { arg });
    }
}
