/*
 * Keeps an ordered list of distinguished-name components and formats it as a comma-separated name.
 * The typed Add, Insert and AddRange overloads build components from designator and value strings.
 * Equality compares components position by position, so order counts.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal class DirectoryPathComponentCollection : Collection<DirectoryPathComponent>
{
    public DirectoryPathComponentCollection()
    {
    }

    /// <summary>
    /// Null entries in the source are skipped here, unlike AddRange(items), which adds every item
    /// as given.
    /// </summary>
    public DirectoryPathComponentCollection(System.Collections.Generic.IEnumerable<DirectoryPathComponent> items)
    {
        if (items != null)
        {
            foreach (var iteem in items)
            {
                if (iteem != null)
                {
                    Add(iteem);
                }
            }
        }
    }

    /// <summary>
    /// A null or empty designator or value adds nothing; the Insert overload below follows the same
    /// rule.
    /// </summary>
    public void Add(string designator, string value)
    {
        if (!string.IsNullOrEmpty(designator) && !string.IsNullOrEmpty(value))
        {
            Add(new DirectoryPathComponent(designator, value));
        }
    }

    /// <summary>
    /// Null values are skipped, but empty strings are still added as components.
    /// </summary>
    public void AddRange(string designator, System.Collections.Generic.IEnumerable<string> values)
    {
        if (!string.IsNullOrEmpty(designator) && (values != null))
        {
            foreach (var iteem in values)
            {
                if (iteem != null)
                {
                    Add(new DirectoryPathComponent(designator, iteem));
                }
            }
        }
    }

    public void AddRange(System.Collections.Generic.IEnumerable<DirectoryPathComponent> items)
    {
        if (items != null)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }

    /// <summary>
    /// Matches only another collection of the same count whose components are equal at every index,
    /// so [DC=a, DC=b] and [DC=b, DC=a] differ.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is not DirectoryPathComponentCollection other)
        {
            return false;
        }

        if (Count != other.Count)
        {
            return false;
        }

        for (int i = 0; i < Count; ++i)
        {
            if (!object.Equals(this[i], other[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Hashes the upper-cased formatted name, so collections that differ only in letter case hash
    /// alike.
    /// </summary>
    public override int GetHashCode()
    {
        return ToString().GetValueOrEmpty().ToUpperInvariant().GetHashCode();
    }

    /// <summary>
    /// The designator match ignores case, so 'dc' finds DC components; a null or empty designator
    /// returns an empty array.
    /// </summary>
    public DirectoryPathComponent[] GetComponents(string designator)
    {
        if (!string.IsNullOrEmpty(designator))
        {
            return this.Where(x => x != null &&
                                string.Equals(x.Designator, designator, System.StringComparison.OrdinalIgnoreCase))
                                .ToArray();
        }

        return System.Array.Empty<DirectoryPathComponent>();
    }

    public void Insert(int index, string designator, string value)
    {
        if (!string.IsNullOrEmpty(designator) && !string.IsNullOrEmpty(value))
        {
            Insert(index, new DirectoryPathComponent(designator, value));
        }
    }

    public override string ToString()
    {
        return ToDirectoryPathString();
    }

    /// <summary>
    /// Null entries are skipped and a comma goes between the rest: [DC=example, DC=com] gives
    /// 'DC=example,DC=com', and an empty collection gives an empty string.
    /// </summary>
    public string ToDirectoryPathString()
    {
        var builder = new StringBuilder();

        foreach (var item in this)
        {
            if (item != null)
            {
                if (builder.Length > 0)
                {
                    builder.Append(',');
                }

                builder.Append(item.ToDirectoryPathString());
            }
        }

        return builder.ToString();
    }
}
