/*
 * Tests the collection helpers: in-place sorting and ranged binary search on lists, chainable add,
 * insert and remove helpers, dictionary add-or-update helpers, key- and predicate-based set
 * operations and ordering, one-to-one bidirectional maps, and several comparers. Each test builds
 * its own inputs.
 */
using System.Globalization;
using System.Reflection;
using Weldevik.Collections;

namespace Weldevik.Tests.Core;

public class CollectionsTests
{
    [Fact]
    public void CollectionExtensions_SearchAndSort()
    {
        var list = new List<int> { 5, 3, 9, 1, 7 };
        list.QuickSort();
        Assert.Equal(new[] { 1, 3, 5, 7, 9 }, list);
        // 7 sits at index 3. The extension overload is chosen because List<T> has no BinarySearch
        // overload with an out parameter.
        Assert.True(list.BinarySearch(7, out var found));
        Assert.Equal(3, found);
        Assert.False(list.BinarySearch(4, out var insertAt));
        // On a miss, the out value is the insertion point: 4 belongs between 3 at index 1 and 5 at
        // index 2, which gives 2.
        Assert.Equal(2, insertAt);
        list.QuickSort((a, b) => b.CompareTo(a));
        Assert.Equal(new[] { 9, 7, 5, 3, 1 }, list);
        list.QuickSort(Comparer<int>.Default, 1, 3);
        // Only positions 1 through 3 are sorted. The values 7, 5, 3 become 3, 5, 7, while 9 and 1
        // stay in place.
        Assert.Equal(new[] { 9, 3, 5, 7, 1 }, list);
        Assert.Equal(2, list.FindIndex(x => x == 5));
    }

    [Fact]
    public void BinarySearch_AcceptsEveryRangeInsideTheList()
    {
        var list = Enumerable.Range(0, 10).ToList();
        // The arguments are value, start index and count, so 6 with 4 covers positions 6 to 9, the
        // end of the list.
        Assert.True(list.BinarySearch(8, 6, 4, out var index));
        Assert.Equal(8, index);
        Assert.True(list.BinarySearch(Comparer<int>.Default, 9, 6, 4, out index));
        Assert.True(list.BinarySearch((a, b) => a.CompareTo(b), 6, 6, 4, out index));
        // A start of 6 with count 5 reaches 11, past the ten items. A start of 11 is rejected even
        // with a count of 0.
        Assert.Throws<ArgumentOutOfRangeException>(() => list.BinarySearch(8, 6, 5, out _));
        Assert.Throws<ArgumentOutOfRangeException>(() => list.BinarySearch(8, 11, 0, out _));
    }

    [Fact]
    public void BinarySearch_FindsFirstDuplicateInsideTheRange()
    {
        var list = new List<int> { 2, 2, 2, 2, 2, 3 };
        // Every item in positions 1 to 3 equals 2, and the first one inside that range, index 1,
        // is returned rather than index 0, which lies outside it.
        Assert.True(list.BinarySearch(2, 1, 3, out var index));
        Assert.Equal(1, index);
        Assert.True(list.BinarySearch(2, out index));
        Assert.Equal(0, index);
    }

    [Fact]
    public void CollectionExtensions_RangesAndWrappers()
    {
        ICollection<string?> items = new List<string?> { "a" };
        // AddIfNotNull skips the null and returns the collection, so calls chain. AddAll keeps
        // duplicates.
        items.AddIfNotNull(null).AddAll(["b", "c", "b"]);
        Assert.Equal(new[] { "a", "b", "c", "b" }, items);
        ((IList<string?>)items).InsertAll(1, ["x", "y"]);
        Assert.Equal(new[] { "a", "x", "y", "b", "c", "b" }, items);
        // RemoveAll removes every "b", including both copies.
        items.RemoveAll(["b"]).RemoveWhere(s => s == "x");
        Assert.Equal(new[] { "a", "y", "c", "b" }, items);
        // The source is a lazy query over items itself, yet the result is its three items. So
        // SetAll reads the source fully before it replaces the contents.
        items.SetAll(items.Where(s => s != "a"));
        Assert.Equal(new[] { "y", "c", "b" }, items);
        var set = new HashSet<int> { 1, 2, 3 };
        // HashSet<T> has its own RemoveWhere instance method, which member lookup picks over any
        // extension of that name.
        set.RemoveWhere(i => i > 1);
        Assert.Equal(new[] { 1 }, set);
        Assert.True(new[] { 1, 2 }.IsEqualTo(new[] { 1, 2 }) && new List<int> { 1 }.IsNotEqualTo(new List<int> { 2 }));
        Assert.True(((int[])null!).IsNullOrEmpty() && !new[] { 1 }.IsValidIndex(1));
        var source = new List<int> { 1, 2, 2 };
        var ro = source.AsReadOnlyCollection();
        source.Add(3);
        // The read-only wrapper sees the later Add, so it is a view, not a copy.
        Assert.Equal(3, ro.Count);
        // The source is now 1, 2, 2, 3. The set drops the duplicate 2, giving 3 items, and 3 minus
        // 1 is 2.
        Assert.Equal(2, source.AsHashSet().Count - 1);
        Assert.Equal(4, source.AsReadOnlyObservableCollection().Count);
    }

    [Fact]
    public void DictionaryExtensions_AddUpdateRemove()
    {
        var d = new Dictionary<string, int>();
        Assert.Equal(1, d.AddOrUpdate("a", 1, (_, v) => v + 10));
        // The key is now present, so the update delegate runs on 1 and gives 11.
        Assert.Equal(11, d.AddOrUpdate("a", 1, (_, v) => v + 10));
        Assert.Equal(5, d.AddOrUpdate("b", _ => 5, (_, v) => v));
        // The key exists, so the stored 11 is returned and 0 is ignored.
        Assert.Equal(11, d.GetOrAdd("a", 0));
        // The key is missing, so the factory runs: "c".Length + 1 = 2.
        Assert.Equal(2, d.GetOrAdd("c", k => k.Length + 1));
        // Called statically because Dictionary<TKey, TValue> has its own instance TryAdd, which
        // would win over the extension.
        Assert.False(DictionaryExtensions.TryAdd(d, "c", 9));
        // TryUpdate compares the current value 2 with the expected value. Expecting 3 fails;
        // expecting 2 succeeds and stores 9.
        Assert.False(DictionaryExtensions.TryUpdate(d, "c", 9, 3));
        Assert.True(DictionaryExtensions.TryUpdate(d, "c", 9, 2));
        Assert.True(DictionaryExtensions.TryRemove(d, "c", out var removed));
        Assert.Equal((9, 2), (removed, d.Count));
        Assert.Throws<ArgumentNullException>(() => ((IDictionary<string, int>)null!).GetOrAdd("x", 1));
    }

    private record Person(string Name, int Age);

    [Fact]
    public void EnumerableExtensions_SetOperationsAndOrdering()
    {
        var people = new[] { new Person("a", 1), new Person("b", 1), new Person("c", 2) };
        // Of the two people aged 1, only the first, a, is kept.
        Assert.Equal(new[] { "a", "c" }, people.DistinctExtended(p => p.Age).Select(p => p.Name));
        Assert.Equal(new[] { "a", "c" }, people.DistinctExtended((x, y) => x.Age == y.Age).Select(p => p.Name));
        Assert.Equal(new[] { "c" }, people.ExceptExtended([new Person("z", 1)], (x, y) => x.Age == y.Age).Select(p => p.Name));
        // b also has age 1 but is absent, so the result is distinct under the comparison.
        Assert.Equal(new[] { "a" }, people.IntersectExtended([new Person("z", 1)], (x, y) => x.Age == y.Age).Select(p => p.Name));
        // Ages descend, and a and b tie, so they keep their input order.
        Assert.Equal(new[] { "c", "a", "b" }, people.OrderByDescendingExtended(p => p.Age, (x, y) => x.CompareTo(y)).Select(p => p.Name));
        Assert.Equal(new[] { "a", "b", "c" }, people.OrderByExtended(p => p.Name, string.CompareOrdinal).Select(p => p.Name));
    }

    [Fact]
    public void BiMap_KeepsBothDirectionsOneToOne()
    {
        foreach (var map in new BaseBiMap<int, string>[] { new BiMap<int, string>(), new ConcurrentBiMap<int, string>() })
        {
            map.Add(1, "a");
            map.Add(2, "b");
            Assert.True(map.TryGetKey("b", out var key) && key == 2);
            IDictionary<int, string> dictionary = map;
            // Values are unique, so assigning "b" to key 1 drops the pair 2 to "b" as well as key
            // 1's old value "a". One pair remains.
            dictionary[1] = "b";
            Assert.Equal((1, "b"), (map.Count, dictionary[1]));
            Assert.False(map.ContainsValue("a") || map.ContainsKey(2));
            Assert.True(map.RemoveValue("b"));
            Assert.Empty(map);
            // The second Add fails on the duplicate value "c". The first Add stays in place, as
            // the next line shows.
            Assert.ThrowsAny<ArgumentException>(() => { map.Add(3, "c"); map.Add(4, "c"); });
            Assert.Equal(new[] { 3 }, map.Keys);
        }
        var ci = new BiMap<string, string>(StringComparer.OrdinalIgnoreCase, StringComparer.OrdinalIgnoreCase) { { "K", "V" } };
        Assert.True(ci.ContainsKey("k") && ci.TryGetKey("v", out _));
    }

    private class Base { public int X { get; set; } }
    private class Derived : Base { }

    [Fact]
    public void MemberInfoEqualityComparer_HashesEqualMembersAlike()
    {
        var comparer = new MemberInfoEqualityComparer<MemberInfo>();
        // Getting the property through Derived gives a separate MemberInfo object for the same
        // member.
        MemberInfo viaBase = typeof(Base).GetProperty("X")!, viaDerived = typeof(Derived).GetProperty("X")!;
        Assert.NotSame(viaBase, viaDerived);
        Assert.True(comparer.Equals(viaBase, viaDerived));
        Assert.Equal(comparer.GetHashCode(viaBase), comparer.GetHashCode(viaDerived));
        Assert.Single(new HashSet<MemberInfo>([viaBase, viaDerived], comparer));
        Assert.False(comparer.Equals(viaBase, typeof(Base).GetMethod("ToString")));
    }

    [Fact]
    public void OtherComparers_OrderNullsFirstAndCompareAsConfigured()
    {
        var byLength = new ComparisonComparer<string>((a, b) => a.Length.CompareTo(b.Length));
        // The comparison would fail on null.Length, so the comparer puts null first without
        // calling it.
        Assert.Equal(new[] { null, "a", "bbb" }, new[] { "bbb", null, "a" }.Order(byLength));
        Assert.True(byLength.Equals("ab", "cd") && !byLength.Equals(null, "a"));
        // Equal lengths must hash alike, so the set keeps only one string.
        Assert.Single(new HashSet<string>(["ab", "cd"], byLength));
        var culture = new CultureAwareStringComparer(CultureInfo.InvariantCulture, ignoreCase: true);
        Assert.True(culture.Equals("ABC", "abc") && culture.Compare(null, "a") < 0);
        Assert.Equal(culture.GetHashCode("ABC"), culture.GetHashCode("abc"));
        var refs = new ReferenceEqualityComparer<string>();
        Assert.False(refs.Equals(new string('a', 2), new string('a', 2)));
    }
}
