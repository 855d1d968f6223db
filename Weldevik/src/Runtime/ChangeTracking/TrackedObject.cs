/*
 * Holds one entity, the members to watch, and a cloned copy of each member's value taken at
 * construction. Change detection re-reads the members and deep-compares them with those copies.
 * Cloning matters because members holding reference types can be mutated in place, which a stored
 * reference would simply follow.
 */
namespace Weldevik.Runtime.ChangeTracking;

using Collections;
using System.Reflection;

internal class TrackedObject<T>
   where T: class
{
   private readonly T _entity ;
   private readonly IEnumerable<MemberInfo> _members ;
   private readonly Dictionary<MemberInfo, object> _originalValues ;

   public TrackedObject ( T entity, IEnumerable<MemberInfo> members )
   {
      this._entity = entity ;
      this._members = members ;
      this._originalValues = GetOriginalValues () ;
   }

   public T Entity => _entity ;

   public ChangeTrackingState State { get; set; }

   /// <summary>
   /// Any stops at the first differing member, so this is cheaper than building the full
   /// GetModifiedMembers dictionary.
   /// </summary>
   public bool IsModified => this.EnumModifiedMembers ().Any () ;

   public Dictionary<MemberInfo, object> OriginalValues => this._originalValues ;

   public IDictionary<MemberInfo, object> GetModifiedMembers ()
   {
      Dictionary<MemberInfo, object> result = CreateMemberDictionary () ;
      foreach ( var item in this.EnumModifiedMembers () )
         result.Add ( item.Item1, item.Item2 ) ;
      return result ;
   }

   private Dictionary<MemberInfo, object> GetOriginalValues ()
   {
      Dictionary<MemberInfo, object> result = CreateMemberDictionary () ;
      // One container serves all members, so an object shared by two members is cloned once and
      // both snapshot values stay the same reference.
      var map = new ChangeTrackingObjectContainer () ;
      foreach ( var member in this._members )
      {
         var value = this._entity.GetMemberValue ( member ) ;
         var cloneValue = map.CreateClone ( value ) ;
         result.Add ( member, cloneValue ) ;
      }
      return result ;
   }

   private IEnumerable<Tuple<MemberInfo, object>> EnumModifiedMembers ()
   {
      foreach ( var member in this._members )
      {
         // One map per member: a pair already compared as unequal through one member (an
         // auto-property's backing field) would otherwise read as equal through the next.
         var processedObjects = new Dictionary<object, object> ( new ReferenceEqualityComparer<object> () ) ;
         var value = this._entity.GetMemberValue ( member ) ;
         // A member with no snapshot entry counts as modified, and the value yielded is the
         // current one, not the original.
         if ( !this._originalValues.TryGetValue ( member, out var origValue ) || !ChangeTrackingHelper.AreEqual ( processedObjects, origValue, value ) )
            yield return Tuple.Create ( member, value ) ;
      }
   }

   private static Dictionary<MemberInfo, object> CreateMemberDictionary ()
   {
      return new Dictionary<MemberInfo, object> ( new MemberInfoEqualityComparer<MemberInfo> () ) ;
   }
}
