/*
 * Records a snapshot of an object's tracked fields and readable, non-indexed properties when it is
 * attached. It keeps a state value beside that snapshot, reports which members now differ from it,
 * and can write the snapshot back. Entities are keyed by reference, so two equal but distinct
 * objects are tracked separately. Member lists are computed once per runtime type and shared by
 * every entity of that type. The baseline only exists from Attach onward, so edits made before
 * attaching are invisible, and the queries, SetState and Reset do nothing or return empty results
 * for an entity that is not attached.
 */
namespace Weldevik.Runtime.ChangeTracking;

using Weldevik.Collections;
using System.Collections;
using System.Reflection;
using Weldevik.Diagnostics;

/// <example>
/// 
/// var tracker = new ChangeTracker () ;
/// tracker.Attach ( myTarget, ChangeTrackingState.Unchanged ) ;
/// tracker.AttachAll ( list1 ) ;
/// tracker.AttachAll ( list2, ChangeTrackingState.Added ) ;
/// tracker.Detach ( ... ) ;
/// tracker.DetachAll () ;
/// 
/// 
/// var list = tracker.GetEntities() ;
/// var list = tracker.GetEntities( ChangeTrackingState.Added ) ;
/// var list = tracker.GetModifiedEntities () ;
/// 
/// tracker.GetState( target ) ;
/// tracker.IsTracked( target ) ;
/// tracker.IsModified( target ) ;
/// tracker.SetState( target, ... ) ;
///
/// tracker.GetModifiedMembers( target) ;
/// tracker.GetModifiedMemberValues( target ) ;
/// tracker.Reset( target ) ;
/// 
/// </example>
public class ChangeTracker
{
   public ChangeTracker ()
      : this ( null )
   {
   }

   /// <summary>
   /// A null match admits every member not marked ChangeTrackingIgnored; a non-null one is
   /// consulted only for members that pass that check.
   /// </summary>
   public ChangeTracker ( Func<MemberInfo, bool> match )
   {
      _match = match ;
   }

   public void Attach ( object entity )
   {
      Checks.CheckArgNotNull ( entity, nameof ( entity ) ) ;
      
      // Attaching an entity that is already tracked changes nothing: the existing snapshot and
      // state stay, so re-attaching does not take a fresh baseline.
      var trackedObject = GetTrackedObject ( entity ) ;
      if ( trackedObject == null )
      {
         // Constructing the TrackedObject captures the original values right here, which is why
         // the baseline is the entity as it stands at attach time.
         trackedObject = new TrackedObject<object> ( entity, GetTrackedMembers ( entity ) ) ;
         this._trackedObjects.Add ( entity, trackedObject ) ;
      }
   }

   public void Attach ( object entity, ChangeTrackingState state )
   {
      Attach ( entity ) ;
      // Unchanged is skipped rather than assigned, so an entity already tracked as Added stays
      // Added after Attach(entity, Unchanged).
      if ( state != ChangeTrackingState.Unchanged )
         SetState ( entity, state ) ;
   }

   public void AttachAll ( IEnumerable<object> entities )
   {
      Checks.CheckArgNotNull ( entities, nameof ( entities ) ) ;
      
      entities.ForEach ( Attach ) ;
   }

   public void AttachAll ( IEnumerable<object> entities, ChangeTrackingState state )
   {
      Checks.CheckArgNotNull ( entities, nameof ( entities ) ) ;
      
      entities.ForEach ( x => Attach ( x, state ) ) ;
   }

   public void Detach ( object entity )
   {
      Checks.CheckArgNotNull ( entity, nameof ( entity ) ) ;

      // Removing an untracked entity does nothing, and the per-type member cache is kept.
      this._trackedObjects.Remove ( entity ) ;
   }

   public void DetachAll ()
   {
      this._trackedObjects.Clear () ;
   }

   public ChangeTrackingState? GetState ( object entity )
   {
      Checks.CheckArgNotNull ( entity, nameof ( entity ) ) ;

      // Null means not tracked, which is distinct from every real state.
      return GetTrackedObject ( entity )?.State ;
   }

   public void SetState ( object entity, ChangeTrackingState state )
   {
      Checks.CheckArgNotNull ( entity, nameof ( entity ) ) ;
      Checks.CheckArgIsDefined ( state, nameof ( state ) ) ;
      
      var trackedObject = GetTrackedObject ( entity ) ;
      // SetState never attaches; an untracked entity is ignored without error.
      if ( trackedObject != null )
         trackedObject.State = state ;
   }

   public bool IsTracked ( object entity )
   {
      return GetTrackedObject ( entity ) != null ;
   }

   public bool IsModified ( object entity )
   {
      var trackedObject = this.GetTrackedObject ( entity ) ;
      return trackedObject != null && trackedObject.IsModified ;
   }

   public IEnumerable<object> GetEntities ()
   {
      // Returns the live key collection rather than a copy, so attaching or detaching while a
      // caller enumerates it makes that enumeration throw.
      return this._trackedObjects.Keys ;
   }

   public IEnumerable<object> GetEntities ( ChangeTrackingState state )
   {
      Checks.CheckArgIsDefined ( state, nameof ( state ) ) ;
      
      // The query is deferred, so states are read when the caller enumerates, not when this method
      // is called.
      return this._trackedObjects.Values
                .Where ( x => x.State == state )
                .Select ( x => x.Entity ) ;
   }

   public IEnumerable<object> GetModifiedEntities ()
   {
      // Each enumeration re-reads every tracked member of every entity and deep-compares it with
      // its snapshot, so the cost grows with entities times members.
      return this._trackedObjects.Values
                .Where ( x => x.IsModified )
                .Select ( x => x.Entity ) ;
   }

   public IEnumerable<MemberInfo> GetModifiedMembers ( object entity )
   {
      var trackedObject = this.GetTrackedObject ( entity ) ;
      if ( trackedObject != null )
      {
         // Because this is an iterator, the lookup and comparison run on the first MoveNext, not
         // at the call.
         foreach ( var item in trackedObject.GetModifiedMembers () )
            yield return item.Key ;
      }
   }

   public IDictionary<MemberInfo, object> GetModifiedMemberValues ( object entity )
   {
      var trackedObject = this.GetTrackedObject ( entity ) ;
      if ( trackedObject == null )
         return new Dictionary<MemberInfo, object> () ;
      // The values are the entity's current values for the changed members, not the originals.
      return trackedObject.GetModifiedMembers () ;
   }

   public void Reset ( object entity )
   {
      var trackedObject = this.GetTrackedObject ( entity ) ;
      if ( trackedObject == null )
         return ;
      
      // Writes the stored snapshot values back into the entity; State is left unchanged.
      foreach ( var item in trackedObject.OriginalValues )
      {
         var member = item.Key ;
         var value = item.Value ;
         
         if ( member is PropertyInfo propertyInfo )
         {
            // Get-only properties are skipped here; their value can still come back through a
            // backing field when that field is among the tracked members.
            if ( propertyInfo.CanWrite )
               propertyInfo.SetValue ( entity, value ) ;
         }
         else if ( member is FieldInfo fieldInfo )
         {
            fieldInfo.SetValue ( entity, value ) ;
         }
      }
   }

   private TrackedObject<object> GetTrackedObject ( object entity )
   {
      if ( this._trackedObjects.TryGetValue ( entity, out TrackedObject<object> trackedObject ) )
         return trackedObject ;
      return null ;
   }

   private HashSet<MemberInfo> GetTrackedMembers ( object entity )
   {
      var type = entity.GetType () ;
      // The cache is keyed by runtime type, so a derived instance gets its own member set even
      // when passed as a base type.
      if ( !_trackedMembers.TryGetValue ( type, out HashSet<MemberInfo> trackedMembers ) )
      {
         trackedMembers = GetMembers ( type ) ;
         this._trackedMembers.Add ( type, trackedMembers ) ;
      }
      return trackedMembers ;
   }

   private HashSet<MemberInfo> GetMembers ( Type type )
   {
      const BindingFlags Flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy ;
      
      HashSet<MemberInfo> result = new HashSet<MemberInfo> ( new MemberInfoEqualityComparer<MemberInfo> () ) ;

      // Private members of base types are found only by this walk up BaseType. Inherited public
      // and protected members are reported again at each level, and the set's comparer decides
      // which of those repeats count as duplicates.
      for ( var t = type ; t != null ; t = t.BaseType )
      {
         var fields = t.GetFields ( Flags ) ;
         foreach ( var fieldInfo in fields )
         {
            if ( fieldInfo.IsDefined<ChangeTrackingIgnoredAttribute> () )
               continue ;
            if ( _match == null || _match ( fieldInfo ) )
            {
               result.Add ( fieldInfo ) ;
            }
         }
         
         var properties = t.GetProperties ( Flags ) ;
         foreach ( var propertyInfo in properties )
         {
            if ( propertyInfo.IsDefined<ChangeTrackingIgnoredAttribute> () )
               continue ;
            if ( _match == null || _match ( propertyInfo ) )
            {
               // Write-only and indexed properties are dropped because the snapshot has to read a
               // value without arguments.
               if ( propertyInfo.CanRead && propertyInfo.GetIndexParameters ().Length == 0 )
                  result.Add ( propertyInfo ) ;
            }
         }
      }
      return result ;
   }

   private readonly Dictionary<Type, HashSet<MemberInfo>> _trackedMembers = new Dictionary<Type, HashSet<MemberInfo>> () ;
   /// <summary>
   /// Reference equality keeps each entity findable under its own key even if its Equals or
   /// GetHashCode is overridden or shifts as it is edited.
   /// </summary>
   private readonly Dictionary<object, TrackedObject<object>> _trackedObjects = new Dictionary<object, TrackedObject<object>> ( new ReferenceEqualityComparer<object> () ) ;
   private readonly Func<MemberInfo, bool> _match ;
}
