using Weldevik.DirectoryServices.Linq;

namespace Weldevik.Tests.DirectoryServices;

public class DirectoryContextTests
{
    [DirectoryClass(Name = "person")]
    public class Person : IDirectoryEntity
    {
        public string Path { get; set; } = "";
    }

    [Fact]
    public void DisposedContext_RefusesQueries()
    {
        var context = new DirectoryContext("LDAP://127.0.0.1/dc=example,dc=org");
        Assert.NotNull(context.GetQueryable<Person>());

        context.Dispose();

        Assert.True(context.IsDisposed);
        Assert.Throws<ObjectDisposedException>(() => context.GetQueryable<Person>());
    }
}
