/*
 * Assigns sequential ids to object instances by reference identity in a two-way map, so a repeated
 * instance gives back its earlier id and ids resolve back to instances.
 */
using Weldevik.Collections;

namespace Weldevik.Serialization.Binary;

internal class ObjectContainer
{
    private readonly BiMap<ulong, object> _map = new( null, new ReferenceEqualityComparer<object>(), null );
    private ulong _currentObjectId;

    /// <summary>
    /// Id 0 marks a repeat, with refId holding the earlier id; new ids count up from 1.
    /// </summary>
    public void AddInstance( object instance, out ulong id, out ulong refId )
    {
        var exists = _map.TryGetKey( instance, out refId );

        if ( exists )
        {
            id = 0;
            return;
        }

        _currentObjectId += 1;
        _map.Add( _currentObjectId, instance );
        id = _currentObjectId;
    }

    public void Add( object instance, ulong id )
    {
        _map.Add( id, instance );
    }

    public object? GetInstance( ulong id )
    {
        return _map.TryGetValue( id, out var instance ) ? instance : null;
    }
}
