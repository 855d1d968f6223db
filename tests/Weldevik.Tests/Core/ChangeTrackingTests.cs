/*
 * Tests ChangeTracker and ChangeTracker<T>. Entities are attached, mutated, then queried for
 * modified members, values, states and entities, and then reset or detached. The nested classes
 * are fixtures that cover collections, a self-reference, an ignored field, inheritance, an
 * auto-property, indexers and arrays of objects. Each test builds its own tracker, so no state is
 * shared between tests.
 */
using Weldevik.Runtime.ChangeTracking;

namespace Weldevik.Tests.Core;

public class ChangeTrackingTests
{
    /// <summary>
    /// Parent lets a test point an order at itself. Ignored carries ChangeTrackingIgnored, so edits
    /// to it must never show up as modifications.
    /// </summary>
    public class Order
    {
        public string? Name;
        public int Size;
        public List<string> Lines = [];
        public Dictionary<string, int> Counts = [];
        public Order? Parent;
        [ChangeTrackingIgnored] public int Ignored;
    }

    public class RushOrder : Order { public int Priority; }

    public class Customer { public string Name { get; set; } = ""; }

    public class Shelf { public int Size; public int this[int i] => i; }

    /// <summary>
    /// Covers several snapshot cases: an array of mutable objects, a Stack, an array of equal
    /// strings, and an indexer, which needs an argument to be read.
    /// </summary>
    public class Basket
    {
        public Shelf[] Shelves = [new Shelf()];
        public Stack<string> Steps = new(["a", "b"]);
        public string[] Tags = ["x", "x"];
        public Shelf Top = new();
        public string this[int i] => Tags[i];
    }

    [Fact]
    public void ChangeTracker_AttachDetectModifiedMembersAndReset()
    {
        var order = new Order { Name = "a", Lines = ["x"], Counts = { ["k"] = 1 } };
        // Creates a cycle, so Attach must cope with the order reaching itself through Parent.
        order.Parent = order;
        var tracker = new ChangeTracker();
        tracker.Attach(order);
        Assert.False(tracker.IsModified(order));
        order.Lines.Add("y");
        order.Counts["k"] = 2;
        order.Ignored = 5;
        // Parent counts as modified because it points at this same order, whose collections
        // changed, so comparison reaches into referenced objects. Name and Size are unchanged, and
        // Ignored is excluded by its attribute. Order() sorts the names, so member order does not
        // matter.
        Assert.Equal(new[] { "Counts", "Lines", "Parent" }, tracker.GetModifiedMembers(order).Select(m => m.Name).Order());
        // The reported value is the live list with both items, not the snapshot.
        Assert.Equal(new[] { "x", "y" }, (List<string>)tracker.GetModifiedMemberValues(order).Single(p => p.Key.Name == "Lines").Value);
        Assert.Equal(new[] { order }, tracker.GetModifiedEntities());
        // Reset writes the snapshot back into the live object, as the next three assertions show.
        tracker.Reset(order);
        Assert.Equal(new[] { "x" }, order.Lines);
        Assert.Equal(1, order.Counts["k"]);
        Assert.False(tracker.IsModified(order));
    }

    [Fact]
    public void ChangeTracker_SnapshotsEqualValuesStacksArrayItemsAndSkipsIndexers()
    {
        var basket = new Basket();
        var tracker = new ChangeTracker();
        tracker.Attach(basket);
        // A second, generic tracker on the same basket must not throw on the indexer either.
        new ChangeTracker<Basket>().Attach(basket);
        // Nothing differs right after Attach, so the Stack snapshot must compare equal in its
        // original order.
        Assert.False(tracker.IsModified(basket));
        basket.Shelves[0].Size = 2;
        basket.Tags = [new string('x', 1), new string('x', 1)]; // equal values, distinct instances
        // Only Shelves is reported. A change inside an array element is detected, while new string
        // instances with equal content are not a change.
        Assert.Equal(new[] { "Shelves" }, tracker.GetModifiedMembers(basket).Select(m => m.Name));
    }

    [Fact]
    public void ChangeTracker_StatesAndDetach()
    {
        var tracker = new ChangeTracker();
        object a = new Order(), b = new Order();
        tracker.AttachAll([a, b], ChangeTrackingState.New);
        // Re-attaching an entity that is already tracked leaves its state New; only SetState
        // changes it.
        tracker.Attach(a, ChangeTrackingState.Unchanged);
        tracker.SetState(b, ChangeTrackingState.Deleted);
        Assert.Equal((ChangeTrackingState.New, ChangeTrackingState.Deleted), (tracker.GetState(a), tracker.GetState(b)));
        Assert.Equal(new[] { b }, tracker.GetEntities(ChangeTrackingState.Deleted));
        tracker.Detach(b);
        Assert.Null(tracker.GetState(b));
        // SetState on a detached entity does not re-attach it. Querying that entity afterwards
        // gives an empty result instead of an exception.
        tracker.SetState(b, ChangeTrackingState.New);
        Assert.False(tracker.IsTracked(b));
        Assert.Empty(tracker.GetModifiedMembers(b));
        tracker.DetachAll();
        Assert.Empty(tracker.GetEntities());
        // By now a is detached as well, so the undefined state value is rejected before any
        // tracking check.
        Assert.ThrowsAny<ArgumentException>(() => tracker.SetState(a, (ChangeTrackingState)9));
    }

    [Fact]
    public void ChangeTracker_TracksEachMemberOfADerivedClassOnce()
    {
        var order = new RushOrder { Size = 1 };
        var tracker = new ChangeTracker<RushOrder>();
        tracker.Attach(order);
        order.Size = 3;
        order.Priority = 2;
        Assert.Equal(new[] { "Priority", "Size" }, tracker.GetModifiedMembers(order).Select(m => m.Name).Order());
        // Two entries means inherited Size is not reported a second time through the derived type.
        Assert.Equal(2, tracker.GetModifiedMemberValues(order).Count);
    }

    [Fact]
    public void ChangeTracker_ReportsAChangedAutoProperty()
    {
        var customer = new Customer { Name = "a" };
        var tracker = new ChangeTracker();
        tracker.Attach(customer);
        customer.Name = "b";
        // Contains only checks that Name appears, whatever else is listed for the auto-property.
        Assert.Contains("Name", tracker.GetModifiedMembers(customer).Select(m => m.Name));
    }

    [Fact]
    public void GenericChangeTracker_UsesComparerAndMemberFilter()
    {
        var byName = EqualityComparer<Order>.Create((x, y) => x!.Name == y!.Name, x => x.Name?.GetHashCode() ?? 0);
        // Entities are matched by Name alone, and the filter drops Lines from tracking, so the
        // Lines edit below changes nothing.
        var tracker = new ChangeTracker<Order>(byName, m => m.Name != "Lines");
        var order = new Order { Name = "n" };
        tracker.Attach(order, ChangeTrackingState.New);
        // A different instance with the same Name counts as tracked through the comparer.
        Assert.True(tracker.IsTracked(new Order { Name = "n" }));
        order.Lines.Add("ignored by filter");
        Assert.False(tracker.IsModified(order));
        order.Parent = new Order();
        Assert.Equal(new[] { order }, tracker.GetModifiedEntities());
        Assert.Equal(new[] { order }, tracker.GetEntities(ChangeTrackingState.New));
    }
}
