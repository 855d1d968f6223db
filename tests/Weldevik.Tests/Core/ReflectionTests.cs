/*
 * Checks the reflection helpers of Weldevik.Metadata on small nested types. The areas are reading
 * and writing members through MemberInfo, attribute lookup with inheritance, and creating
 * instances. Typed and untyped accessors are tested on classes and on boxed structs, along with
 * the MetaModel cache of type descriptions. Each fixture type supplies one case: a private
 * parameterless constructor, a derived class, a struct with a field and a property, a struct with
 * a static field, and an overridden attributed property.
 */
using System.ComponentModel;
using System.Reflection;
using Weldevik.Metadata;

namespace Weldevik.Tests.Core;

public class ReflectionTests
{
    public class Item
    {
        /// <summary>
        /// Only this private constructor sets Made, so a true Made proves Activation used the
        /// parameterless constructor although it is not public.
        /// </summary>
        private Item() { Made = true; }
        public Item(int count) { Count = count; }
        [Description("n")] public string? Name { get; set; }
        public int Count;
        public bool Made { get; }
        /// <summary>
        /// Computed has only a getter, which yields an accessor that can read but not write.
        /// </summary>
        public int Computed => Count * 2;
    }

    public class Special : Item { public Special() : base(1) { } public string? Extra { get; set; } }

    public struct Point { public int X; public int Y { get; set; } }

    /// <summary>
    /// Money holds a static field of its own type beside its instance field; creating one must
    /// still give a default instance with Amount 0.
    /// </summary>
    public struct Money { public static readonly Money Zero = new(); public decimal Amount; }

    public class Audited { [Description("a")] public virtual int Level { get; set; } }

    /// <summary>
    /// The override carries no attribute of its own, so only the inherit flag finds the Description
    /// on the base declaration.
    /// </summary>
    public class AuditedOverride : Audited { public override int Level { get; set; } }

    [Fact]
    public void MemberExtensions_ReadAndWritePropertiesAndFields()
    {
        var item = new Item(3);
        var name = typeof(Item).GetProperty("Name")!;
        var count = typeof(Item).GetField("Count")!;
        item.SetMemberValue(name, "x");
        item.SetMemberValue(count, 7);
        Assert.Equal(("x", 7), (item.GetMemberValue(name), item.GetMemberValue(count)));
        Assert.Equal((typeof(string), typeof(int)), (name.GetMemberType(), count.GetMemberType()));
        // A method has no member type, so GetMemberType gives null and GetMemberValue throws
        // InvalidOperationException.
        Assert.Null(typeof(Item).GetMethod("ToString")!.GetMemberType());
        Assert.Throws<InvalidOperationException>(() => item.GetMemberValue(typeof(Item).GetMethod("ToString")!));
        Assert.Throws<ArgumentNullException>(() => ((object)null!).GetMemberValue(name));
    }

    [Fact]
    public void CustomAttributeExtensions_IsDefined()
    {
        Assert.True(typeof(Item).GetProperty("Name")!.IsDefined<DescriptionAttribute>());
        Assert.True(typeof(Special).GetProperty("Name")!.IsDefined<DescriptionAttribute>(true));
        Assert.True(typeof(AuditedOverride).GetProperty("Level")!.IsDefined<DescriptionAttribute>(true));
        Assert.False(typeof(Item).GetField("Count")!.IsDefined<DescriptionAttribute>());
        // A null member answers false rather than throwing.
        Assert.False(((MemberInfo)null!).IsDefined<DescriptionAttribute>());
        Assert.True(typeof(Item).Assembly.IsDefined<System.Runtime.Versioning.TargetFrameworkAttribute>());
    }

    [Fact]
    public void Activation_UsesParameterlessOrMatchingConstructor()
    {
        Assert.True(Assert.IsType<Item>(Activation.CreateInstance(typeof(Item))).Made);
        Assert.Equal(4, ((Item)Activation.CreateInstance(typeof(Item), 4)!).Count);
        // Structs without a declared constructor are still created, as their zeroed default.
        Assert.Equal(0, Activation.CreateInstance<Point>().X);
        Assert.Equal(0m, Activation.CreateInstance<Money>().Amount);
        // No constructor of Item takes a string, so creation fails with MissingMethodException.
        Assert.Throws<MissingMethodException>(() => Activation.CreateInstance(typeof(Item), "bad"));
    }

    [Fact]
    public void MemberAccessors_ReadAndWriteClassesAndStructs()
    {
        var name = MemberAccessors.CreateAccessor<Item, string?>(x => x.Name);
        var item = new Item(1);
        name.SetValue(ref item, "n");
        Assert.Equal("n", name.GetValue(item));

        // The struct is boxed and passed by ref so that each setter writes into the one boxed copy
        // that the final cast reads back.
        object boxed = new Point();
        MemberAccessors.CreateAccessor(typeof(Point).GetField("X")!).SetValue(ref boxed, 5);
        var y = MemberAccessors.CreateAccessor(typeof(Point).GetProperty("Y")!);
        y.SetValue(ref boxed, 6);
        Assert.Equal((5, 6), (((Point)boxed).X, y.GetValue(boxed)));

        var computed = MemberAccessors.CreateAccessor(typeof(Item).GetProperty("Computed")!);
        Assert.Equal((true, false, typeof(int)), (computed.CanRead, computed.CanWrite, computed.MemberType));
        // A method call is not a member path, so building a typed accessor from it throws.
        Assert.ThrowsAny<Exception>(() => MemberAccessors.CreateAccessor<Item, string>(x => x.ToString()!));
    }

    [Fact]
    public void MetaModel_DescribesTypesAndTheirMembersOnce()
    {
        var model = new MetaModel();
        var meta = model.GetMetaType<Special>();
        // The model caches per type: the generic and Type overloads return the same instance.
        Assert.Same(meta, model.GetMetaType(typeof(Special)));
        var names = meta.Members.Select(m => m.MemberName).ToList();
        // Name is declared on Item and inherited by Special, yet it appears once, and no member
        // name repeats.
        Assert.Equal(names.Distinct(), names);
        Assert.Contains("Extra", names);
        Assert.Single(names, "Name");

        var special = new Special();
        object target = special;
        // The member found through Item's PropertyInfo writes to a Special instance. It also
        // equals the member that Item's own meta type returns for that property.
        var nameMember = meta.GetMember(typeof(Item).GetProperty("Name")!);
        nameMember.SetValue(ref target, "s");
        Assert.Equal("s", nameMember.GetValue(special));
        Assert.Equal(nameMember, model.GetMetaType<Item>().GetMember(typeof(Item).GetProperty("Name")!));
        Assert.Equal(2, meta.GetMembers([typeof(Item).GetField("Count")!, typeof(Special).GetProperty("Extra")!]).Count);
        // A member of an unrelated type gives null.
        Assert.Null(meta.GetMember(typeof(string).GetProperty("Length")!));
        // Meta types built by two separate models compare equal.
        Assert.Equal(meta, new MetaModel().GetMetaType<Special>());
        Assert.Contains(meta, model.GetMetaTypes());
    }
}
