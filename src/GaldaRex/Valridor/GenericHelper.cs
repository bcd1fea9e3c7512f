using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using GaldaRex.Valridor.Attributes;

namespace GaldaRex.Valridor
{
   public static class GenericHelper
   {
      #region Null and Default Checks

      /// <summary>
      /// Tests whether the object is null.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static Boolean IsNull<T>( this T @this )
      {
         return( null == @this );
      }

      /// <summary>
      /// Tests whether the object is not null.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static Boolean IsNotNull<T>( this T @this )
      {
         return( !IsNull( @this ) );
      }

      /// <summary>
      /// Tests either the object is null of is empty.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static Boolean IsNullOrEmpty<T>( this T @this )
      {
         Boolean result = false;

         if( IsNull( @this ) )
         {
            result = true;
         }
         else
         {
            // The value's own type is tested, so an array passed as object counts too; other
            // collections such as List<T> fall through to the ToString test below.
            Boolean isArray = @this.GetType().IsArray;

            if( isArray )
            {
               ICollection collection = @this as ICollection;

               if( IsNull( collection ) || CollectionHelper.None( collection.Cast<object>() ) )
               {
                  result = true;
               }
               else
               {
                  result = @this.ToString() == string.Empty;
               }
            }
            else
            {
               // Non-array values are empty when their text is empty: a String of length zero, or
               // a type whose ToString returns "". Empty lists do not count, because their
               // ToString gives the type name.
               result = @this.ToString() == string.Empty;
            }
         }

         return( result );
      }

      /// <summary>
      /// Tests neither the object is null nor empty.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static Boolean IsNotNullOrEmpty<T>( this T @this )
      {
         return( !IsNullOrEmpty( @this ) );
      }

      /// <summary>
      /// Tests either the object is null of is equal sero.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static Boolean IsNullOrDefault<T>( this T @this )
      {
         // For reference types default(T) is null, so this equals IsNull; for value types it is
         // true for 0, false, or a zeroed struct.
         return( IsNull( @this ) || EqualityComparer<T>.Default.Equals( @this, default( T ) ) );
      }

      /// <summary>
      /// Tests neither the object is null nor is equal zero.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static Boolean IsNotNullOrDefault<T>( this T @this )
      {
         return( !IsNullOrDefault( @this ) );
      }

      /// <summary>
      ///  Tests whether the specified ype is an array.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <param name="type">Type of Value</param>
      /// <returns></returns>
      public static Boolean IsArray<T>( this Type type )
      {
         // Both conditions are needed: IsArray alone accepts any array, the equality narrows it to
         // arrays of exactly T.
         return( type.IsArray && ( type == typeof( T[] ) ) );
      }

      /// <summary>
      /// Converts the given nullable value to an array that can be empty but not null.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static T[] AsArray<T>( this T @this )
      {
         // Null gives a zero-length array, never null, so callers can loop over the result without
         // a check.
         return( IsNull( @this ) ? new T[ 0 ] : new[] { @this } );
      }

      /// <summary>
      ///  Tests whether the value is a number.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static Boolean IsNumber<T>( this T @this )
      {
         // An int also parses as decimal, so the int test only short-circuits. Both parse with the
         // current culture, so the decimal separator accepted depends on the thread culture; a
         // null value throws on ToString.
         return( int.TryParse( @this.ToString(), out _ ) || decimal.TryParse( @this.ToString(), out _ ) );
      }
      #endregion Null and Default Checks

      #region NULL ans EMPTY Properties

      /// <summary>
      /// Tests for all null values for all defined properties.
      /// </summary>
      /// <typeparam name="TSource">Generic Class Type</typeparam>
      /// <typeparam name="TProperty">Generic Property Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <param name="properties">List of Properties</param>
      /// <returns></returns>
      public static Boolean HasNullProperty<TSource, TProperty>( this TSource @this,
                                                                 params Func<TSource, TProperty>[] properties )
      {
         // Instance already NULL?
         return( IsNull( @this ) || properties.Select( func => func( @this ) ).Any( prop => IsNull( prop ) ) );
      }

      /// <summary>
      /// Tests for either a null or an empty value for all defined properties.
      /// </summary>
      /// <typeparam name="TSource">Generic Class Type</typeparam>
      /// <typeparam name="TProperty">Generic Property Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <param name="properties">List of Properties</param>
      /// <returns></returns>
      public static Boolean HasNullOrEmptyProperty<TSource, TProperty>( this TSource @this,
                                                                        params Func<TSource, TProperty>[] properties )
      {
         Boolean result;

         // Rejects the instance itself before the selectors run, so no selector is ever invoked on
         // null; an instance whose ToString is empty also counts as having an empty property.
         if( IsNull( @this ) || IsNullOrEmpty( @this ) )
         {
            result = true;
         }
         else
         {
            result = properties.Select( func => func( @this ) ).Any( prop => IsNullOrEmpty( prop ) );
         }

         return( result );
      }

      /// <summary>
      /// Tests for all null values for all defined properties.
      /// </summary>
      /// <typeparam name="TSource">Generic Class Type</typeparam>
      /// <typeparam name="TProperty">Generic Property Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <param name="properties">List of Properties</param>
      /// <returns></returns>
      public static Boolean HasNullProperty<TSource, TProperty>( this ICollection<TSource> @this,
                                                                 params Func<TSource, TProperty>[] properties )
      {
         Boolean result;

         if( IsNull( @this ) )
         {
            result = true;
         }
         else if( properties.None() )
         {
            throw new ArgumentException( "No properties to check.", nameof( properties ) );
         }
         else
         {
            // True as soon as any item is null or has a null selected value; an empty collection
            // gives false.
            result = @this.Any( value => HasNullProperty( value, properties ) );
         }

         return( result );
      }

      /// <summary>
      /// Tests for either a null or an empty value for all defined properties.
      /// </summary>
      /// <typeparam name="TSource">Generic Class Type</typeparam>
      /// <typeparam name="TProperty">Generic Property Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <param name="properties">List of Properties</param>
      /// <returns></returns>
      public static Boolean HasNullOrEmptyProperty<TSource, TProperty>( this ICollection<TSource> @this,
                                                                        params Func<TSource, TProperty>[] properties )
      {
         Boolean result;

         // Null, or a collection whose ToString is empty, returns true before the selector check,
         // so an empty selector list does not throw on such input.
         if( IsNullOrEmpty( @this ) )
         {
            result = true;
         }
         else if( properties.None() )
         {
            throw new ArgumentException( "No properties to check.", nameof( properties ) );
         }
         else
         {
            result = @this.Any( value => HasNullOrEmptyProperty( value, properties ) );
         }

         return( result );
      }

      #endregion NULL ans EMPTY Properties

      /// <summary>
      /// Clone an object as a JSON and then desearialize it to a new instance of T.
      /// </summary>
      /// <typeparam name="T">The type of the instance to clone.</typeparam>
      /// <param name="source">The instance to clone.</param>
      /// <returns>A copy of the given input.</returns>
      public static T CloneJson<T>( this T source )
      {
         T result;

         if( null == source )
         {
            result = default;
         }
         else
         {
            JsonSerializerSettings settings = new JsonSerializerSettings();

            // Replace makes the deserializer build new collections and objects instead of adding
            // to ones created by constructors, so constructor-filled lists are not doubled in the
            // copy.
            settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
            // Only what Json.NET serializes with default settings is copied: non-public members
            // and ignored members come back as their defaults, and reference cycles throw during
            // serialization.
            result = JsonConvert.DeserializeObject<T>( JsonConvert.SerializeObject( source ), settings );
         }

         return( result );
      }

      /// <summary>
      ///  Gets customer attribute from the given type.
      /// </summary>
      /// <typeparam name="T">Generic Class Type</typeparam>
      /// <typeparam name="TAttribute">Generic Attribute Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static TAttribute GetCustomAttribute<T, TAttribute>( this T @this )
         where TAttribute : Attribute
      {
         // Looks at the static type T, not the runtime type of the instance, and ignores inherited
         // attributes because inherit is false.
         TAttribute attribute = (TAttribute)( typeof( T ).GetCustomAttributes( typeof( TAttribute ), false ).FirstOrDefault() );

         return( attribute.IsNotNullOrEmpty() ? attribute : default );
      }

      /// <summary>
      /// Gets customer attribute from the given enum.
      /// </summary>
      /// <typeparam name="TEnum">Generic Enum Type</typeparam>
      /// <typeparam name="TAttribute">Generic Attribute Type</typeparam>
      /// <param name="this">Instance of Type T</param>
      /// <returns></returns>
      public static TAttribute GetCustomAttributeFromEnum<TEnum, TAttribute>( this TEnum @this )
         where TEnum : struct, IComparable, IFormattable, IConvertible
         where TAttribute : Attribute
      {
         // The name comes from ToString with the invariant format, so a value that matches no
         // declared member (a combined flag or an undefined number) has no member of that name,
         // and First() throws instead of returning null.
         TAttribute attribute = typeof( TEnum )
                                .GetMember( @this.ToString( CultureInfo.InvariantCulture ) )
                                .First()
                                .GetCustomAttributes( typeof( TAttribute ), false )
                                .Cast<TAttribute>()
                                .FirstOrDefault();

         return( attribute.IsNotNullOrEmpty() ? attribute : default );
      }

      public static string GetResourceKey<TEnum>( this TEnum @this )
         where TEnum : struct, IComparable, IFormattable, IConvertible
      {
         // A value without the attribute gives an empty string rather than null.
         return GetCustomAttributeFromEnum<TEnum, ResourceKeyAttribute>( @this )?.ResourceKey ?? string.Empty;
      }
   }
}
