/*
 * Writes query diagnostics to the log callback in the context's configuration, and only while
 * logging is enabled. An operation is framed by WriteStartOperation and WriteEndOperation, which
 * share the Stopwatch that the first returns to the caller. Between them, WriteInfo logs an
 * exception or a DirectorySearcher's filter, root, scope, properties, size limit and sort. ToText
 * and ToReadableText turn mapped members and their values into short strings for those lines.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.DirectoryServices;
using System.Globalization;
using System.Linq;
using System.Text;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Diagnostics;

internal class DirectoryLogger
{
    private readonly DirectoryContext _context;

    public DirectoryLogger( DirectoryContext context )
    {
        _context = context;
    }

    public void Write( string text )
    {
        // The flag and callback are read again on every call, so a configuration change applies to
        // the next write; null text is dropped rather than handed to the callback.
        if ( _context.Configuration.IsLoggingEnabled && _context.Configuration.Log != null && text != null )
        {
            _context.Configuration.Log( text );
        }
    }

    public void WriteLine()
    {
        Write( Environment.NewLine );
    }

    public void WriteLine( string text )
    {
        // The text and the line break reach the callback as two separate calls.
        Write( text );
        Write( Environment.NewLine );
    }

    public string ToText( DirectoryMetaMember member )
    {
        // With MemberName "Name" and MappedName "cn" this yields Name ("cn") with a trailing
        // space.
        return member.MemberName + " (\"" +
               member.MappedName + "\") ";
    }

    public string ToText( DirectoryMetaMember member, object value )
    {
        return member.MemberName + " (\"" +
               member.MappedName + "\"): " +
               ToReadableText( value );
    }

    public Stopwatch WriteStartOperation( string action )
    {
        // The stopwatch starts before the header is written and is handed back, so the caller must
        // pass it to WriteEndOperation to log the duration.
        var stopwatch = new Stopwatch();
        stopwatch.Start();

        WriteLine();
        WriteLine( "*** " + action + " ***" );

        return stopwatch;
    }

    public void WriteEndOperation( Stopwatch stopwatch )
    {
        // A null stopwatch skips the duration, but the closing blank line is still written.
        if ( stopwatch != null )
        {
            stopwatch.Stop();
            WriteLine( "Duration: " + stopwatch.Elapsed.ToString() );
        }

        WriteLine();
    }

    public void WriteInfo( Exception ex )
    {
        WriteLine( ex.ToString() );
    }

    internal void WriteInfo(
        DirectorySearcher directorySearcher,
        bool addPropertiesToLoad )
    {
        WriteLine( "Query: " + directorySearcher.Filter );

        WriteLine( "Root Path: " + directorySearcher.SearchRoot?.Path );
        WriteLine( "Scope: " + directorySearcher.SearchScope.ToString() );

        if ( addPropertiesToLoad )
        {
            // The names are copied and sorted, so the log is alphabetical whatever the load order:
            // "sn" then "cn" logs as Properties to load (2): "cn", "sn".
            var propertiesToLoad = directorySearcher.PropertiesToLoad.Cast< string >().ToList();

            propertiesToLoad.Sort();
            var builder = new StringBuilder();
            foreach ( var property in propertiesToLoad )
            {
                if ( builder.Length > 0 ) builder.Append( ", " );
                builder.Append( '"' ).Append( property ).Append( '"' );
            }

            WriteLine( $@"Properties to load ({propertiesToLoad.Count}): " + builder );
        }

        // A limit of zero or less is logged as "max".
        WriteLine( "Number of objects to load: " +
                   (directorySearcher.SizeLimit > 0
                       ? directorySearcher.SizeLimit.ToString(
                           CultureInfo.CurrentUICulture )
                       : "max") );

        var sort = "none";
        // With no sort property the line reads Sorting: none.
        if ( !string.IsNullOrEmpty( directorySearcher.Sort.PropertyName ) )
        {
            sort = string.Format( CultureInfo.InvariantCulture,
                @"""{0}"", {1}",
                directorySearcher.Sort.PropertyName,
                (directorySearcher.Sort.Direction == SortDirection.Ascending
                    ? "ascending"
                    : "descending") );
        }

        WriteLine( "Sorting: " + sort );
    }

    internal static string ToReadableText( object value )
    {
        // Strings are quoted so an empty string can be told apart from the null marker.
        if ( value == null ) return "<null>";

        if ( value is string stringValue ) return "\"" + stringValue + "\"";

        // Elements are bracketed and rendered recursively, so nested collections give nested
        // braces: {1, 2} gives {[1] [2]}. After 16 elements "..." is appended directly, with no
        // space, and the rest are skipped.
        if ( value is ICollection col )
        {
            var builder = new StringBuilder( "{" );
            var valueCount = 0;
            foreach ( var val in col )
            {
                if ( valueCount >= 16 )
                {
                    builder.Append( "..." );
                    break;
                }

                if ( valueCount > 0 ) builder.Append( ' ' );

                builder.Append( '[' ).Append( ToReadableText( val ) ).Append( ']' );
                valueCount++;
            }

            builder.Append( '}' );
            return builder.ToString();
        }

        return value.ToString().GetValueOrEmpty();
    }
}
