using System.Reflection;

namespace Weldevik;

/// <summary>
/// Base class of an enumeration class: a type whose values are the static instances it declares,
/// each with an id and a name.
/// </summary>
public abstract class Enumeration
{
    protected Enumeration(int id, string name)
    {
        Id = id;
        Name = name;
    }

    public int Id { get; }

    public string Name { get; }

    /// <summary>
    /// Returns the static instance of <paramref name="type"/> with the given name, or null if none has it.
    /// </summary>
    public static Enumeration? GetEnumerationByName(Type type, string? name)
        => name == null ? null : GetEnumerations(type).FirstOrDefault(x => x.Name == name);

    /// <summary>
    /// Returns the static instance of <paramref name="type"/> with the given id, or null if none has it.
    /// </summary>
    public static Enumeration? GetEnumerationById(Type type, int id)
        => GetEnumerations(type).FirstOrDefault(x => x.Id == id);

    private static IEnumerable<Enumeration> GetEnumerations(Type type)
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        var fields = type.GetFields(flags).Select(x => x.GetValue(null));
        var properties = type.GetProperties(flags).Where(x => x.GetIndexParameters().Length == 0).Select(x => x.GetValue(null));

        return fields.Concat(properties).OfType<Enumeration>().Where(type.IsInstanceOfType);
    }
}
