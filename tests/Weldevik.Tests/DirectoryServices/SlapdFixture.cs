/*
 * Runs an OpenLDAP slapd server for the directory tests. The constructor reads slapd.conf from
 * stubs/slapd and takes its suffix, rootdn and rootpw. It writes a copy with @DATA@ replaced by a
 * new temporary folder, starts slapd on a free loopback port, polls until the port accepts TCP
 * connections, and then seeds the entries with ldapadd. Output from both child processes goes into
 * one shared buffer, which error messages quote. SlapdCollection lets xUnit share one instance
 * across every test marked with its collection name.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Weldevik.Tests.DirectoryServices;

/// <summary>
/// A slapd (OpenLDAP, Debian package slapd) of the tests' own: the configuration and seed entries of
/// stubs/slapd, in a temporary folder, on a free port of 127.0.0.1. Dispose stops it and removes the folder.
/// </summary>
public sealed class SlapdFixture : IDisposable
{
    public const string Host = "127.0.0.1";

    private readonly string _folder;
    private readonly Process? _slapd;
    private readonly StringBuilder _output = new();

    public SlapdFixture()
    {
        string source = FindSource();
        string config = File.ReadAllText(Path.Combine(source, "slapd.conf"));
        BaseDn = Setting(config, "suffix");
        AdminDn = Setting(config, "rootdn");
        AdminPassword = Setting(config, "rootpw");

        _folder = Directory.CreateTempSubdirectory("weldevik-slapd-").FullName;
        Directory.CreateDirectory(Path.Combine(_folder, "db"));
        string configPath = Path.Combine(_folder, "slapd.conf");
        File.WriteAllText(configPath, config.Replace("@DATA@", _folder));
        // Binding to port 0 makes the operating system pick a free port; the listener is stopped
        // again so that slapd can bind to that number.
        Port = FreePort();

        try
        {
            // -d keeps slapd in the foreground, as this process's child, so that Dispose can stop it.
            _slapd = Start(File.Exists("/usr/sbin/slapd") ? "/usr/sbin/slapd" : "slapd", "-f", configPath, "-h", Url + "/", "-d", "0");
            // Seeding has to wait until the port accepts connections, because ldapadd cannot
            // connect to a server that is not listening yet.
            WaitUntilListening(_slapd);
            var ldapadd = Start("ldapadd", "-x", "-H", Url, "-D", AdminDn, "-w", AdminPassword, "-f", Path.Combine(source, "seed.ldif"));
            ldapadd.WaitForExit();
            // The error message quotes the shared buffer, which holds ldapadd's stderr along with
            // slapd's output.
            if (ldapadd.ExitCode != 0)
                throw new InvalidOperationException("ldapadd could not seed slapd: " + _output);
        }
        catch
        {
            // Dispose copes with a null _slapd, so cleanup also works when slapd itself failed to
            // start.
            Dispose();
            throw;
        }
    }

    public int Port { get; }

    /// <summary>The suffix of the configuration, such as dc=example,dc=com.</summary>
    public string BaseDn { get; }

    /// <summary>The rootdn, which binds with <see cref="AdminPassword"/> and may do everything.</summary>
    public string AdminDn { get; }

    public string AdminPassword { get; }

    /// <summary>127.0.0.1:port, as a DirectoryServer context names the server.</summary>
    public string HostAndPort => $"{Host}:{Port}";

    public string Url => $"ldap://{Host}:{Port}";

    /// <summary>LDAP://127.0.0.1:port/DN, the base DN when no DN is given.</summary>
    public string LdapPath(string? dn = null) => $"LDAP://{Host}:{Port}/{dn ?? BaseDn}";

    public void Dispose()
    {
        // Kill and WaitForExit are wrapped so that an InvalidOperationException, raised when the
        // process state no longer allows them, does not stop the folder from being removed.
        try
        {
            if (_slapd is { HasExited: false })
            {
                _slapd.Kill();
                // Waiting for exit means slapd has stopped before its folder is deleted below.
                _slapd.WaitForExit();
            }
        }
        catch (InvalidOperationException)
        {
        }
        _slapd?.Dispose();
        try
        {
            // An IOException during deletion is swallowed, but other exceptions still propagate
            // out of Dispose.
            Directory.Delete(_folder, recursive: true);
        }
        catch (IOException)
        {
        }
    }

    private Process Start(string fileName, params string[] arguments)
    {
        var info = new ProcessStartInfo(fileName, arguments) { RedirectStandardOutput = true, RedirectStandardError = true };
        try
        {
            var process = Process.Start(info)!;
            // The events fire on background threads, possibly from two processes at once, so
            // appends lock the shared builder.
            process.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            process.ErrorDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }
        catch (Win32Exception ex)
        {
            // Process.Start raises Win32Exception when the executable cannot be found, and that is
            // reported as a missing package.
            throw new InvalidOperationException($"{fileName} is missing: the directory-services tests need OpenLDAP (Debian packages slapd and ldap-utils).", ex);
        }
    }

    private void WaitUntilListening(Process slapd)
    {
        var stopwatch = Stopwatch.StartNew();
        while (true)
        {
            // An exited slapd ends the wait at once with its output, instead of polling until the
            // timeout.
            if (slapd.HasExited)
                throw new InvalidOperationException("slapd stopped at start: " + _output);
            try
            {
                using var client = new TcpClient();
                client.Connect(IPAddress.Loopback, Port);
                return;
            }
            catch (SocketException) when (stopwatch.Elapsed < TimeSpan.FromSeconds(20))
            {
                // The exception filter retries every 50 ms only while less than 20 seconds have
                // passed; after that the SocketException propagates.
                Thread.Sleep(50);
            }
        }
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Takes the first trimmed line that starts with the name followed by a space or tab, for
    /// example suffix "dc=example,dc=com" gives dc=example,dc=com; First throws when no such line
    /// exists.
    /// </summary>
    private static string Setting(string config, string name)
        => config.Split('\n').Select(x => x.Trim()).Where(x => x.StartsWith(name + " ", StringComparison.Ordinal) || x.StartsWith(name + "\t", StringComparison.Ordinal))
            .Select(x => x[name.Length..].Trim().Trim('"')).First();

    /// <summary>stubs/slapd, found upwards from the test assembly's folder.</summary>
    private static string FindSource()
    {
        // The search walks up through every parent folder to the root of the file system before
        // giving up.
        for (var folder = new DirectoryInfo(AppContext.BaseDirectory); folder != null; folder = folder.Parent)
        {
            string candidate = Path.Combine(folder.FullName, "stubs", "slapd");
            if (File.Exists(Path.Combine(candidate, "slapd.conf")))
                return candidate;
        }
        throw new DirectoryNotFoundException("stubs/slapd not found above " + AppContext.BaseDirectory);
    }
}

/// <summary>The tests that share one slapd: mark them [Collection(SlapdCollection.Name)].</summary>
[CollectionDefinition(Name)]
public class SlapdCollection : ICollectionFixture<SlapdFixture>
{
    public const string Name = "slapd";
}
