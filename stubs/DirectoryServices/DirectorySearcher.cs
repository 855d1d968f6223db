// A stand-in replacement of System.DirectoryServices over LDAP for non-Windows machines:
// DirectorySearcher and its results, searching through LdapConnection.
using System.Collections;
using System.Collections.Specialized;
using P = System.DirectoryServices.Protocols;

namespace System.DirectoryServices;

/// <summary>Searches under SearchRoot with SearchRoot's connection. A filter not in parentheses is
/// enclosed, as ADSI does; Sort goes as the server-side sort control, PageSize as paged results.</summary>
public class DirectorySearcher : IDisposable
{
    /// <summary>
    /// Defaults as on .NET: a match-everything filter, a subtree scope and -1 second timeouts,
    /// which the search below treats as no limit.
    /// </summary>
    public DirectorySearcher(DirectoryEntry searchRoot) => SearchRoot = searchRoot;

    public DirectoryEntry SearchRoot { get; set; }

    public string? Filter { get; set; } = "(objectClass=*)";

    public SearchScope SearchScope { get; set; } = SearchScope.Subtree;

    public TimeSpan ClientTimeout { get; set; } = TimeSpan.FromSeconds(-1);

    public TimeSpan ServerTimeLimit { get; set; } = TimeSpan.FromSeconds(-1);

    public int SizeLimit { get; set; }

    public int PageSize { get; set; }

    /// <summary>Kept for the callers; results are always read in full.</summary>
    public bool CacheResults { get; set; } = true;

    public SortOption Sort { get; set; } = new();

    public StringCollection PropertiesToLoad { get; } = [];

    public SearchResult? FindOne() => Search(1).FirstOrDefault();

    public SearchResultCollection FindAll() => new(Search(SizeLimit));

    private List<SearchResult> Search(int sizeLimit)
    {
        var root = SearchRoot;
        string filter = string.IsNullOrWhiteSpace(Filter) ? "(objectClass=*)" : Filter.Trim();
        if (!filter.StartsWith('('))
            filter = "(" + filter + ")";
        // adsPath is no attribute: every result carries it.
        var attributes = PropertiesToLoad.Cast<string>().Where(x => !x.Equals("adsPath", StringComparison.OrdinalIgnoreCase)).ToArray();
        if (attributes.Length == 0 && PropertiesToLoad.Count > 0)
            attributes = ["1.1"];
        var request = new P.SearchRequest(root.Dn, filter, (P.SearchScope)SearchScope, attributes.Length == 0 ? null : attributes)
        {
            SizeLimit = Math.Max(sizeLimit, 0),
            TimeLimit = ServerTimeLimit > TimeSpan.Zero ? ServerTimeLimit : TimeSpan.Zero,
        };
        var schema = root.Schema;
        if (!string.IsNullOrEmpty(Sort.PropertyName))
        {
            var key = new P.SortKey(Sort.PropertyName, schema.FindProperty(Sort.PropertyName)?.OrderingRule, Sort.Direction == SortDirection.Descending);
            request.Controls.Add(new P.SortRequestControl(key) { IsCritical = true });
        }
        var paging = PageSize > 0 ? new P.PageResultRequestControl(PageSize) : null;
        if (paging != null)
            request.Controls.Add(paging);

        var results = new List<SearchResult>();
        while (true)
        {
            var response = Ldap.Run(() => Send(root.Connection, request));
            foreach (P.SearchResultEntry entry in response.Entries)
                results.Add(new SearchResult(root.ChildPath(entry.DistinguishedName), Ldap.ReadAttributes(entry, schema)));
            var cookie = response.Controls.OfType<P.PageResultResponseControl>().FirstOrDefault()?.Cookie;
            if (paging == null || cookie == null || cookie.Length == 0 || (sizeLimit > 0 && results.Count >= sizeLimit))
                return results;
            paging.Cookie = cookie;
        }
    }

    /// <summary>A search stopped by the size limit returns the entries found, as ADSI does.</summary>
    private P.SearchResponse Send(P.LdapConnection connection, P.SearchRequest request)
    {
        try
        {
            return ClientTimeout > TimeSpan.Zero
                ? (P.SearchResponse)connection.SendRequest(request, ClientTimeout)
                : (P.SearchResponse)connection.SendRequest(request);
        }
        catch (P.DirectoryOperationException ex) when (ex.Response is P.SearchResponse response && response.ResultCode == P.ResultCode.SizeLimitExceeded)
        {
            return response;
        }
    }

    public void Dispose()
    {
    }
}

public class SearchResultCollection : ReadOnlyCollectionBase, IDisposable
{
    internal SearchResultCollection(List<SearchResult> results) => InnerList.AddRange(results);

    public SearchResult this[int index] => (SearchResult)InnerList[index]!;

    /// <summary>
    /// Nothing is released here because FindAll has already read every result, whereas .NET's
    /// SearchResultCollection frees the search handle it holds.
    /// </summary>
    public void Dispose()
    {
    }
}

public class SearchResult
{
    internal SearchResult(string path, IEnumerable<(string Name, object[] Values)> attributes)
    {
        Path = path;
        foreach (var (name, values) in attributes)
            Properties.Set(name, values);
        Properties.Set("adspath", [path]);
    }

    public string Path { get; }

    public ResultPropertyCollection Properties { get; } = new();
}

/// <summary>A result's properties by name, ignoring case; a missing name gives an empty collection.</summary>
public class ResultPropertyCollection
{
    private readonly Dictionary<string, ResultPropertyValueCollection> _values = new(StringComparer.OrdinalIgnoreCase);

    internal ResultPropertyCollection()
    {
    }

    public ResultPropertyValueCollection this[string name] => _values.TryGetValue(name, out var values) ? values : new([]);

    public int Count => _values.Count;

    public ICollection PropertyNames => _values.Keys;

    public bool Contains(string propertyName) => _values.ContainsKey(propertyName);

    internal void Set(string name, object[] values) => _values[name] = new(values);
}

public class ResultPropertyValueCollection : ReadOnlyCollectionBase
{
    internal ResultPropertyValueCollection(object[] values) => InnerList.AddRange(values);
}
