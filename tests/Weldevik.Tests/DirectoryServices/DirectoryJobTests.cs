/*
 * Runs each job of the directory services through DirectoryContext against the shared slapd
 * fixture. The jobs are querying, mapping member kinds, loading, changing with events, attaching
 * and detaching, checking against the schema, and reading the schema. Open builds a context on a
 * container with the fixture's admin credentials and sets whether object tracking is on, which
 * every change needs. Uids flattens a query into its sorted uids for comparison. Each test that
 * inserts an entry deletes it again, several in a finally block, so the seed of three people and
 * the staff group stays as other tests expect.
 */
using System.DirectoryServices;
using System.Linq.Expressions;
using ActiveDirectorySyntax = System.DirectoryServices.ActiveDirectory.ActiveDirectorySyntax;
using SchemaClassType = System.DirectoryServices.ActiveDirectory.SchemaClassType;
using System.Runtime.InteropServices;
using Weldevik.DirectoryServices;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.Tests.DirectoryServices;

/// <summary>The jobs of the directory services, through DirectoryContext against the tests' slapd.</summary>
[Collection(SlapdCollection.Name)]
public class DirectoryJobTests(SlapdFixture slapd)
{
    /// <summary>
    /// People is the default container, and entities inserted with only a relative name land in it.
    /// </summary>
    internal const string People = "ou=People,dc=example,dc=com";

    internal static DirectoryContext Open(SlapdFixture slapd, string dn = People, bool tracking = false)
    {
        var context = new DirectoryContext(slapd.LdapPath(dn), slapd.AdminDn, slapd.AdminPassword);
        context.Configuration.IsObjectTrackingEnabled = tracking;
        return context;
    }

    /// <summary>
    /// Selecting uid and sorting on the client makes the string independent of server order; an
    /// empty query gives "".
    /// </summary>
    internal static string Uids(IQueryable<Person> query) => string.Join(",", query.Select(x => x.Uid).AsEnumerable().Order());

    private DirectoryContext Open(string dn = People, bool tracking = false) => Open(slapd, dn, tracking);

    [Fact]
    public void Context_OpensWithCredentialsAndConfiguration()
    {
        var log = new List<string>();
        // ConfigureLogging returns the context so it chains, and log.Add receives each line the
        // context writes.
        var context = new DirectoryContext(slapd.LdapPath("dc=example,dc=com"), slapd.AdminDn, slapd.AdminPassword).ConfigureLogging(log.Add);
        context.Configuration.ClientTimeout = TimeSpan.FromSeconds(30);
        context.Configuration.ServerTimeout = TimeSpan.FromSeconds(30);

        Assert.Equal("alice,bob,carol", Uids(context.GetQueryable<Person>()));
        // The unfiltered query sends only the object class filter of Person.
        Assert.Contains("Query: objectClass=inetOrgPerson", log);

        // The people stand two levels down: one level finds none of them.
        context.Configuration.Scope = SearchScope.OneLevel;
        Assert.Empty(context.GetQueryable<Person>().ToList());

        // Changes need object tracking.
        Assert.Throws<InvalidOperationException>(() => context.InsertOnSubmit(new Person(), "cn=Nobody"));

        log.Clear();
        // ConfigureLogging(null) removes the logger, so the log stays empty.
        context.ConfigureLogging(null).GetQueryable<Person>().ToList();
        Assert.Empty(log);

        context.Dispose();
        // After Dispose, any further call throws ObjectDisposedException.
        Assert.Throws<ObjectDisposedException>(() => context.GetQueryable<Person>());
    }

    /// <summary>
    /// Each row pairs a failure with the COM error code the test expects: a wrong password against
    /// the base, and a container that does not exist.
    /// </summary>
    [Theory]
    [InlineData("dc=example,dc=com", "wrong", unchecked((int)0x8007052E))]
    [InlineData("ou=Nowhere,dc=example,dc=com", null, unchecked((int)0x80072030))]
    public void Context_WithWrongPasswordOrMissingPath_Fails(string dn, string? password, int errorCode)
    {
        var log = new List<string>();
        // The null password of the second row falls back to the admin password, so only the
        // missing path fails.
        using var context = new DirectoryContext(slapd.LdapPath(dn), slapd.AdminDn, password ?? slapd.AdminPassword).ConfigureLogging(log.Add);

        var ex = Assert.Throws<COMException>(() => context.GetQueryable<Person>().ToList());

        Assert.Equal(errorCode, ex.ErrorCode);
        // The failure is also logged, with a line that includes the exception message.
        Assert.Contains(log, x => x.Contains(ex.Message));
    }

    [Fact]
    public void Entities_MapEveryMemberKind()
    {
        using var context = Open(tracking: true);
        // dan fills every member kind: multi-valued strings, a nullable int, an enum, a bool,
        // bytes and a list.
        var dan = new Person { Name = "Dan Dale", Surname = "Dale", Uid = "dan", Number = 1004, Room = 12, Mail = ["dan@example.com", "d@example.com"], Kind = PersonKind.Guest, Active = true, Secret = [1, 2, 3], Notes = ["one", "two"] };
        var guests = new Group { Name = "guests", GroupId = 6000, Members = ["dan", "erin"] };
        context.InsertOnSubmit(dan, "cn=Dan Dale");
        // The group goes under the Groups unit by passing its container, while the person lands in
        // the default People container.
        context.InsertOnSubmit(guests, "cn=guests", slapd.LdapPath("ou=Groups,dc=example,dc=com"));
        context.SubmitChanges();
        try
        {
            // A second context without tracking reads everything back from the server, not from
            // the inserted objects.
            using var reader = Open("dc=example,dc=com");
            var read = reader.GetQueryable<Person>().Single(x => x.Uid == "dan");
            Assert.Equal(("Dan Dale", "Dale", 1004, 12, PersonKind.Guest, true), (read.Name, read.Surname, read.Number, read.Room, read.Kind, read.Active));
            Assert.Equal(["dan@example.com", "d@example.com"], read.Mail!);
            Assert.Equal([1, 2, 3], read.Secret!);
            Assert.Equal(["one", "two"], read.Notes!);
            Assert.Equal("dan", Uids(reader.GetQueryable<Person>().Where(x => x.Active)));
            // Only dan is Active. For the seed, !Active is true and Uid != "dan" makes the inner
            // part true, so all three seed uids remain.
            Assert.Equal("alice,bob,carol", Uids(reader.GetQueryable<Person>().Where(x => !x.Active && (x.Active || x.Uid != "dan"))));
            // The server set createTimestamp at insert, so it must fall in a window from five
            // minutes before now to one minute after.
            Assert.InRange(read.Created, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(1));

            var group = reader.GetQueryable<Group>().Single(x => x.Name == "guests");
            Assert.Equal(6000, group.GroupId);
            Assert.Equal(["dan", "erin"], group.Members!.Order());

            // Absent values read as the member's empty value.
            var bob = reader.GetQueryable<Person>().Single(x => x.Uid == "bob");
            Assert.Equal((null, PersonKind.None, false, null), (bob.Room, bob.Kind, bob.Active, bob.Secret));
        }
        finally
        {
            // Cleanup runs even when an assertion fails, so a later run can insert the same
            // entries again.
            context.DeleteOnSubmit(dan);
            context.DeleteOnSubmit(guests);
            context.SubmitChanges();
        }
    }

    [Fact]
    public void Query_WhereTranslatesToFilters()
    {
        using var context = Open("dc=example,dc=com");
        var people = context.GetQueryable<Person>();
        var surname = "Baker";

        // A captured variable, and a method called on it, are evaluated to a value before the
        // filter is built.
        Assert.Equal("bob", Uids(people.Where(x => x.Surname == surname)));
        Assert.Equal("bob", Uids(people.Where(x => x.Surname == surname.Trim())));
        Assert.Equal("alice,carol", Uids(people.Where(x => x.Surname != "Baker")));
        Assert.Equal("bob", Uids(people.Where(x => x.Surname == "Baker" && x.GivenName == "Bob")));
        Assert.Equal("alice,bob", Uids(people.Where(x => x.Surname == "Baker" || x.Uid == "alice")));
        Assert.Equal("alice,carol", Uids(people.Where(x => !(x.Uid == "bob"))));
        Assert.Equal("alice", Uids(people.Where(x => (x.Surname == "Baker" || x.Uid == "alice") && !(x.GivenName == "Bob" || x.Uid == "carol"))));
        // Room == null matches entries without roomNumber and GivenName != null those with
        // givenName, which holds for all three seed people.
        Assert.Equal("alice,bob,carol", Uids(people.Where(x => x.Room == null && x.GivenName != null)));
        Assert.Equal("", Uids(people.Where(x => x.GivenName == null)));
        // StartsWith, EndsWith and Contains each turn into a substring filter on the attribute.
        Assert.Equal("bob", Uids(people.Where(x => x.Surname!.StartsWith("Ba"))));
        Assert.Equal("carol", Uids(people.Where(x => x.Surname!.EndsWith("ter"))));
        Assert.Equal("alice", Uids(people.Where(x => x.Surname!.Contains("rch"))));
        Assert.Equal("bob", Uids(people.Where(x => x.Uid!.Equals("bob"))));

        // staff has gidNumber 5000 = 4096 + 512 + 256 + 128 + 8.
        var groups = context.GetQueryable<Group>();
        // The filter runs on the server, and the matches are counted on the client.
        int Count(Expression<Func<Group, bool>> predicate) => groups.Where(predicate).ToList().Count;
        // Only staff exists, so > 4999 and >= 5000 find it while < 5000 and <= 4999 do not.
        Assert.Equal([1, 0, 1, 0], [Count(x => x.GroupId > 4999), Count(x => x.GroupId < 5000), Count(x => x.GroupId >= 5000), Count(x => x.GroupId <= 4999)]);
        // A constant on the left mirrors the comparison.
        Assert.Equal([1, 0, 1], [Count(x => 4999 < x.GroupId), Count(x => 5000 > x.GroupId), Count(x => 5000 == x.GroupId)]);
        // BitwiseAnd needs every given bit: 136 = 128 + 8 matches, while 24 = 16 + 8 lacks 16 and
        // fails. BitwiseOr needs any bit: 24 matches through 8, while 3 = 2 + 1 matches nothing.
        Assert.Equal([1, 0, 1, 0], [Count(x => DirectoryFunctions.BitwiseAnd(x.GroupId, 136)), Count(x => DirectoryFunctions.BitwiseAnd(x.GroupId, 24)),
            Count(x => DirectoryFunctions.BitwiseOr(x.GroupId, 24)), Count(x => DirectoryFunctions.BitwiseOr(x.GroupId, 3))]);
    }

    [Fact]
    public void Query_SelectsOrdersAndPicksOne()
    {
        using var context = Open();
        var people = context.GetQueryable<Person>();

        // Ordering follows the mapped attribute, so descending surnames give carol, bob, alice.
        Assert.Equal(["carol", "bob", "alice"], people.OrderByDescending(x => x.Surname).Select(x => x.Uid).ToList());
        Assert.Equal(["alice", "bob", "carol"], people.OrderBy(x => x.GivenName).Select(x => x.Uid).ToList());
        // The anonymous projection reads only the chosen members, and anonymous types compare by
        // value.
        Assert.Equal(new { Name = (string?)"Bob Baker", Number = 1002 }, people.Where(x => x.Uid == "bob").Select(x => new { x.Name, x.Number }).Single());

        Assert.Equal("Bob Baker", people.First(x => x.Uid == "bob").Name);
        Assert.Equal("carol", people.OrderByDescending(x => x.Uid).First().Uid);
        Assert.Equal("Carol Carter", people.Single(x => x.Uid == "carol").Name);
        // The OrDefault forms give null when nothing matches. First with no match throws
        // InvalidOperationException, and so does Single over three entries.
        Assert.Null(people.FirstOrDefault(x => x.Uid == "nobody"));
        Assert.Null(people.SingleOrDefault(x => x.Uid == "nobody"));
        Assert.Throws<InvalidOperationException>(() => people.First(x => x.Uid == "nobody"));
        Assert.Throws<InvalidOperationException>(() => people.Single());
    }

    [Fact]
    public void Load_ReadsOneEntry()
    {
        using var context = Open(tracking: true);
        string path = slapd.LdapPath("cn=Carol Carter," + People);

        // Load takes a full LDAP path and sets Path to it.
        var carol = context.Load<Person>(path);

        Assert.Equal(("Carol Carter", "Carter", "carol", 1003, path), (carol!.Name, carol.Surname, carol.Uid, carol.Number, carol.Path));
        // A path with no entry gives null rather than throwing.
        Assert.Null(context.Load<Person>(slapd.LdapPath("cn=Nobody," + People)));
    }

    [Fact]
    public void Changes_InsertUpdateAndDeleteRaiseEvents()
    {
        using var context = Open(tracking: true);
        var events = new List<string>();
        // Insert and update events list the written members with their values, and the delete
        // event carries the entity.
        context.EntityInserted += (_, e) => events.Add("inserted " + string.Join(",", e.Members.Select(x => x.Member.Name + "=" + x.Value)));
        context.EntityUpdated += (_, e) => events.Add("updated " + string.Join(",", e.Members.Select(x => x.Member.Name + "=" + x.Value)));
        context.EntityDeleted += (_, e) => events.Add("deleted " + ((Person)e.Entity).Uid);
        var erin = new Person { Name = "Erin Ebb", Surname = "Ebb", Uid = "erin" };

        context.InsertOnSubmit(erin, "cn=Erin Ebb");
        context.SubmitChanges();
        // Insert sets Path to the relative name under the context's container.
        Assert.Equal(slapd.LdapPath("cn=Erin Ebb," + People), erin.Path);
        erin.GivenName = "Erin";
        // Only GivenName changed, so the update event lists just that member.
        context.SubmitChanges();
        Assert.Equal("Erin", Open().Load<Person>(erin.Path)!.GivenName);
        context.DeleteOnSubmit(erin);
        context.SubmitChanges();

        Assert.Null(Open().Load<Person>(erin.Path));
        Assert.Equal(["inserted Name=Erin Ebb,Surname=Ebb,Uid=erin", "updated GivenName=Erin", "deleted erin"], events);
    }

    [Fact]
    public void Changes_AttachAndDetach()
    {
        using var context = Open(tracking: true);
        var unit = new Unit { Name = "Temp" };
        // The unit goes under the base, and the group is then placed under unit.Path.
        context.InsertOnSubmit(unit, "ou=Temp", slapd.LdapPath("dc=example,dc=com"));
        context.SubmitChanges();
        context.InsertOnSubmit(new Group { Name = "temps", GroupId = 7000 }, "cn=temps", unit.Path);
        context.SubmitChanges();
        string path = slapd.LdapPath("cn=temps,ou=Temp,dc=example,dc=com");

        using var other = Open(tracking: true);
        var attached = new Group { Path = path, Name = "temps", GroupId = 7000 };
        // Attach starts tracking an object this context never loaded, so its later GroupId change
        // is written on submit.
        other.Attach(attached);
        attached.GroupId = 7001;
        other.SubmitChanges();
        Assert.Equal(7001, Open().Load<Group>(path)!.GroupId);

        // After Detach the object is no longer tracked, so 7002 never reaches the server.
        other.Detach(attached);
        attached.GroupId = 7002;
        other.SubmitChanges();
        Assert.Equal(7001, Open().Load<Group>(path)!.GroupId);

        // Deleting the unit deletes the group under it first.
        context.DeleteOnSubmit(unit);
        context.SubmitChanges();
        Assert.Null(Open().Load<Group>(path));
        Assert.Null(Open().Load<Unit>(unit.Path));
    }

    [Fact]
    public void Changes_CheckMandatoryMembersAndSchema()
    {
        // Each call opens its own tracking context, so a failed submit leaves nothing pending for
        // the next call.
        void Submit(IDirectoryEntity entity, bool ignoreSchemaErrors = false)
        {
            using var context = Open(tracking: true);
            context.Configuration.IgnoreSchemaErrors = ignoreSchemaErrors;
            context.InsertOnSubmit(entity, "cn=Odd");
            context.SubmitChanges();
        }

        // The missing mandatory Surname stops the submit, and the message names the member.
        Assert.Contains("Surname", Assert.Throws<InvalidOperationException>(() => Submit(new Person { Name = "Odd" })).Message);
        // An unknown class, and on the next line an unknown attribute, raise MappingException
        // naming it.
        Assert.Contains("noSuchClass", Assert.Throws<MappingException>(() => Submit(new OddEntry { Name = "Odd" })).Message);
        Assert.Contains("noSuchAttribute", Assert.Throws<MappingException>(() => Submit(new OddPerson { Name = "Odd", Surname = "Odd", Odd = "x" })).Message);
        // None of the failed submits created an entry.
        Assert.Null(Open().Load<Person>(slapd.LdapPath("cn=Odd," + People)));

        // With schema errors ignored the unknown member is left out.
        var odd = new OddPerson { Name = "Odd", Surname = "Odd", Odd = "x" };
        // With IgnoreSchemaErrors the unknown attribute is skipped and the entry is still created;
        // the lines after read it back and delete it.
        Submit(odd, ignoreSchemaErrors: true);
        using var context = Open(tracking: true);
        Assert.Equal("Odd", context.Load<Person>(odd.Path)!.Surname);
        context.DeleteOnSubmit(context.Load<Person>(odd.Path)!);
        context.SubmitChanges();
    }

    [Fact]
    public void Schema_ReadsClassesAndProperties()
    {
        using var context = Open();
        var schema = context.Schema;

        var person = Assert.Single(schema.AllClasses, x => x.Name == "inetOrgPerson");
        // The OID, the structural class type and the base class name come from the server's
        // schema.
        Assert.Equal(("2.16.840.1.113730.3.2.2", SchemaClassType.Structural, "organizationalPerson"), (person.Oid, person.ClassType, person.BaseClass?.Name));
        // objectClass counts as mandatory next to cn and sn.
        Assert.Equal(["cn", "objectClass", "sn"], person.MandatoryProperties.Select(x => x.Name).Order());
        Assert.Contains(person.OptionalProperties, x => x.Name == "mail");

        var gid = Assert.Single(schema.AllProperties, x => x.Name == "gidNumber");
        // gidNumber maps to a single-valued int with integer syntax, and mail maps to a
        // multi-valued string.
        Assert.Equal(("1.3.6.1.1.1.1.1", ActiveDirectorySyntax.Int, typeof(int), false), (gid.Oid, gid.Syntax, gid.ManagedType, gid.IsMultiValued));
        var mail = Assert.Single(schema.AllProperties, x => x.Name == "mail");
        Assert.Equal((typeof(string), true), (mail.ManagedType, mail.IsMultiValued));
    }
}
