/*
 * Holds an immutable pair of members, source and destination, both required to be non-null. The
 * single-member constructor maps a member onto itself, and ToString renders the pair as "source
 * ==> destination".
 */
using Weldevik.Diagnostics;

namespace Weldevik.Metadata;

public class MetaMemberMapping
{
	private readonly IMetaMember _source;
	private readonly IMetaMember _destination;

	public MetaMemberMapping(IMetaMember member)
	{
		Checks.CheckArgNotNull(member, nameof(member));
		_source = member;
		_destination = member;
	}

	public MetaMemberMapping(IMetaMember source, IMetaMember destination)
	{
		Checks.CheckArgNotNull(source, nameof(source));
		Checks.CheckArgNotNull(destination, nameof(destination));
		_source = source;
		_destination = destination;
	}

	public IMetaMember Source { get { return _source; } }
	public IMetaMember Destination { get { return _destination; } }

	public override string ToString()
	{
		return $"{_source} ==> {_destination}";
	}
}
