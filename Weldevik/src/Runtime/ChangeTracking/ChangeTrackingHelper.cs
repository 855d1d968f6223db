/*
 * Deep-compares two values for change detection. It checks nulls and identical references first,
 * then the exact runtime type, then value-type Equals or an Equals declared by that type.
 * Otherwise it compares enumerables item by item, or walks every instance field and non-indexed
 * property up to object. A caller-supplied map of already paired objects stops cycles.
 */
namespace Weldevik.Runtime.ChangeTracking;

using System.Collections;
using System.Reflection;

using ReferenceMap = Dictionary<object, object>;

internal static class ChangeTrackingHelper
{
   private const BindingFlags InstanceBindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance ;
   
   public static bool AreEqual ( ReferenceMap processedObjects, object value1, object value2 )
   {
      if ( value1 == null )
         return value2 == null ;

      if ( value2 == null )
         return false ;

      if ( value1 == value2 )
         return true ;

      var type = value1.GetType () ;
      if ( type != value2.GetType () )
         return false ;

      // Boxed value types use their own Equals, so 3 and 3 compare true and their fields are never
      // walked.
      if ( value1 is ValueType )
         return value1.Equals ( value2 ) ;

      if ( type != typeof (object)  )
      {
         var m = type.GetMethod ( "Equals", new [] { typeof ( object ) } ) ;
         // Only an Equals(object) declared on the exact runtime type is used. String declares one,
         // so strings compare by content, while a type that inherits an override from its base
         // falls through to the structural walk.
         if ( type == m.DeclaringType )
            return value1.Equals ( value2 ) ;
      }

      // An object seen before is equal only if it was paired with this same value2 reference. The
      // pair is recorded before its contents are compared, so a cycle such as A.Next = A against
      // B.Next = B is treated as equal when the walk returns to A. A pair later found unequal also
      // stays recorded.
      if ( processedObjects.ContainsKey ( value1 ) )
         return processedObjects.TryGetValue ( value1, out var value ) && value2 == value ;
      processedObjects.Add ( value1, value2 ) ;

      var value1Enum = value1 as IEnumerable ;
      var value2Enum = value2 as IEnumerable ;
      // Enumerables are compared only by their items in order; the returns inside the loop mean
      // their fields are never walked. For example, two List<int> holding 1 and 2 match item by
      // item, then both MoveNext calls return false and the result is true, while {1,2} against
      // {1} fails when the second MoveNext calls disagree.
      if (  value1Enum != null && value2Enum != null )
      {
         var enum1 = value1Enum.GetEnumerator () ;
         var enum2 = value2Enum.GetEnumerator () ;

         enum1.Reset () ;
         enum2.Reset () ;

         while ( true )
         {
            var moveResult1 = enum1.MoveNext () ;
            var moveResult2 = enum2.MoveNext () ;

            if ( moveResult1 != moveResult2 )
               return false ;

            if ( !moveResult1 )
               return true ;

            var item1 = enum1.Current ;
            var item2 = enum2.Current ;

            if ( !AreEqual ( processedObjects, item1, item2 ) )
               return false ;
         }
      }

      // Reading each level separately reaches private fields of base types, which a single
      // GetFields on the runtime type would miss.
      for ( var t = type ; t is not null && t != typeof ( object ) ; t = t.BaseType )
      {
         var fields = t.GetFields ( InstanceBindingFlags ) ;
         foreach ( var field in fields )
         {
            var fieldValue1 = field.GetValue ( value1 ) ;
            var fieldValue2 = field.GetValue ( value2 ) ;

            if ( !AreEqual ( processedObjects, fieldValue1, fieldValue2 ) )
               return false ;
         }

         var properties = t.GetProperties ( InstanceBindingFlags ) ;
         foreach ( var property in properties )
         {
            if ( property.GetIndexParameters ().Length > 0 )
               continue ;

            var propertyValue1 = property.GetValue ( value1 ) ;
            var propertyValue2 =  property.GetValue ( value2 ) ;

            if ( !AreEqual ( processedObjects, propertyValue1, propertyValue2 ) )
               return false ;
         }
      }

      return true ;
   }
}
