/*
 * Checks edge cases of the directory LINQ provider against the shared slapd fixture. The cases are
 * constant predicates, tracked entities returned by queries and by Load, an insert with no values,
 * and a distinguished name holding an escaped comma. Two more check the filter string for nested
 * conditions and schema names that differ only in case. The xUnit collection makes these tests
 * share one server and run one after another. Each test that writes undoes its change at the end,
 * so the seed stays as other tests expect.
 */
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Query;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.Tests.DirectoryServices;

/// <summary>Wrong results once seen when run against a directory (the query jobs of
/// DirectoryJobTests cover the nested conditions, OrderBy and the string methods).</summary>
[Collection(SlapdCollection.Name)]
public class DirectoryEdgeCaseTests(SlapdFixture slapd)
{
    [Fact]
    public void Where_ConstantPredicate_MatchesNothingOrAll()
    {
        using var context = DirectoryJobTests.Open(slapd);
        var people = context.GetQueryable<Person>();

        // x => false matches nothing, even after a real condition, while x => true returns the
        // same uids as no filter.
        Assert.Equal("", DirectoryJobTests.Uids(people.Where(x => false)));
        Assert.Equal("", DirectoryJobTests.Uids(people.Where(x => x.Uid == "bob").Where(x => false)));
        Assert.Equal(DirectoryJobTests.Uids(people), DirectoryJobTests.Uids(people.Where(x => true)));
    }

    [Fact]
    public void QueriedEntity_IsTracked_SoItsChangeIsWritten()
    {
        // The context is opened on the Groups unit so the staff group lies under it.
        using var context = DirectoryJobTests.Open(slapd, "ou=Groups,dc=example,dc=com", tracking: true);
        var staff = context.GetQueryable<Group>().Single(x => x.Name == "staff");

        staff.Members!.Add("carol");
        context.SubmitChanges();

        // A separate context reads the entry back, so the check sees the server and not the
        // tracked object.
        Assert.Equal(["alice", "bob", "carol"], DirectoryJobTests.Open(slapd).Load<Group>(staff.Path)!.Members!.Order());
        // Under tracking, querying again hands back the same object instead of a fresh copy.
        Assert.Same(staff, context.GetQueryable<Group>().Single(x => x.Name == "staff"));
        // Removing the member again restores the seed group.
        staff.Members.Remove("carol");
        context.SubmitChanges();
    }

    [Fact]
    public void Load_WithTracking_ReturnsTheTrackedEntity()
    {
        using var context = DirectoryJobTests.Open(slapd, tracking: true);
        string path = slapd.LdapPath("cn=Carol Carter," + DirectoryJobTests.People);
        var first = context.Load<Person>(path);
        var second = context.Load<Person>(path)!;

        // Two loads of one path give one object, so a change made through either is written by
        // SubmitChanges.
        Assert.Same(first, second);
        second.GivenName = "Caroline";
        context.SubmitChanges();
        Assert.Equal("Caroline", DirectoryJobTests.Open(slapd).Load<Person>(path)!.GivenName);
        // Writing the old given name back restores the seed.
        second.GivenName = "Carol";
        context.SubmitChanges();
    }

    [Fact]
    public void Insert_WithNoValuesSet_IsWritten()
    {
        using var context = DirectoryJobTests.Open(slapd, tracking: true);
        var unit = new Unit();
        // No member is set, so only the relative name ou=Empty supplies a value; reading the entry
        // back gives the Name Empty.
        context.InsertOnSubmit(unit, "ou=Empty", slapd.LdapPath("dc=example,dc=com"));
        context.SubmitChanges();

        Assert.Equal("Empty", DirectoryJobTests.Open(slapd).Load<Unit>(unit.Path)?.Name);
        context.DeleteOnSubmit(unit);
        context.SubmitChanges();
    }

    [Fact]
    public void Path_WithEscapedComma_KeepsItsDistinguishedName()
    {
        using var context = DirectoryJobTests.Open(slapd, tracking: true);
        var unit = new Unit { Name = "Smith, John" };
        // The backslash escapes the comma so it belongs to the value and does not separate name
        // parts.
        context.InsertOnSubmit(unit, @"ou=Smith\, John", slapd.LdapPath("dc=example,dc=com"));
        context.SubmitChanges();

        // After submit, Path holds the full path, and parsing it keeps the escaped comma in the
        // distinguished name.
        Assert.Equal(@"ou=Smith\, John,dc=example,dc=com", DirectoryPath.Parse(unit.Path).DistinguishedName, ignoreCase: true);
        context.DeleteOnSubmit(unit);
        context.SubmitChanges();
    }

    [Fact]
    public void Translator_NestedConditions_GetOneParenthesisEach()
    {
        using var context = DirectoryJobTests.Open(slapd);
        // The data source is built directly so that QueryTranslator can run on its expression
        // without querying the server.
        var source = new DirectoryDataSource<Person>(context, (DirectoryMetaType)context.MetaModel.GetMetaType(typeof(Person))!);
        var query = source.Where(x => (x.Surname == "Baker" || x.Uid == "alice") && !(x.GivenName == "Bob" || x.Uid == "carol"));

        // The object class filter leads. Each && and || operand gets one pair of parentheses, and
        // the operands appear in the reverse of their source order.
        Assert.Equal("&(objectClass=inetOrgPerson)(&(!(|(uid=carol)(givenName=Bob)))(|(uid=alice)(sn=Baker)))",
            new QueryTranslator(query.Expression).Execute().QueryString);
    }

    [Fact]
    public void SchemaNames_EqualIgnoringCase_HashAlike()
    {
        using var context = DirectoryJobTests.Open(slapd);
        var schema = context.Schema;
        var cn = Assert.Single(schema.AllProperties, x => x.Name == "cn");
        var person = Assert.Single(schema.AllClasses, x => x.Name == "person");

        // Fresh instances named CN and Person are found in sets holding cn and person, so both
        // Equals and GetHashCode ignore case.
        Assert.Contains(new DirectorySchemaProperty(schema) { Name = "CN" }, new HashSet<DirectorySchemaProperty> { cn });
        Assert.Contains(new DirectorySchemaClass(schema) { Name = "Person" }, new HashSet<DirectorySchemaClass> { person });
    }
}
