/*
 * Maps each source object, by reference, to its clone for one snapshot, so an object reached
 * through several members or through a cycle is cloned only once and the copies keep the same
 * sharing.
 */
namespace Weldevik.Runtime.ChangeTracking;

using Collections;
using Cloning;
using Internal;

internal class ChangeTrackingObjectContainer
{
   public object CreateClone ( object value )
   {
      if ( value == null )
         return null ;

      if ( this._map.TryGetValue ( value, out var result ) )
         return result ;

      result = CloneHelper.CreateClone ( this, value ) ;
      // If an entry for value was already added while cloning, TryAdd keeps that entry.
      this._map.TryAdd ( value, result ) ;
      return result ;
   }

   internal object CreateNewInstance ( Type type, object originalValue )
   {
      var result = Activation.CreateInstance ( type ) ;
      // Registering the new, still empty instance before its contents are filled lets a later
      // CreateClone of originalValue return this same instance.
      this._map.TryAdd ( originalValue, result ) ;
      return result ;
   }

   private readonly Dictionary<object, object> _map = new Dictionary<object, object> ( new ReferenceEqualityComparer<object> () ) ;
}
