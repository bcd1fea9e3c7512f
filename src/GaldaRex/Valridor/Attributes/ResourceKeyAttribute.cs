/*
 * Reads the resource keys attached to properties and methods through ResourceKeyAttribute, which
 * one member may carry several times and which is marked inherited. Each reader asks reflection
 * for the attribute instances and projects each to its key string. The Safe variants wrap that
 * call and return an empty sequence when reflection throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GaldaRex.Valridor.Attributes
{
    public static class ResourceKeyExtensions
    {
        public static IEnumerable<string> GetResourceKeys(this PropertyInfo @this)
        {
            return @this.GetCustomAttributes(typeof(ResourceKeyAttribute), true).Cast<ResourceKeyAttribute>().Select(x => x.ResourceKey);
        }
        public static IEnumerable<string> GetResourceKeysSafe(this PropertyInfo @this)
        {
            // The returned sequence is lazy, so any work deferred until the caller enumerates it
            // runs outside this try.
            try
            {
                return GetResourceKeys(@this);
            }
            catch (Exception)
            {
                // ignore
            }

            return Enumerable.Empty<string>();
        }
        public static IEnumerable<string> GetResourceKeys(this MethodInfo @this)
        {
            return @this.GetCustomAttributes(typeof(ResourceKeyAttribute), true).Cast<ResourceKeyAttribute>().Select(x => x.ResourceKey);
        }
        public static IEnumerable<string> GetResourceKeysSafe(this MethodInfo @this)
        {
            try
            {
                return GetResourceKeys(@this);
            }
            catch (Exception)
            {
                // ignore
            }

            return Enumerable.Empty<string>();
        }
    }

    /// <summary>
    /// Because AllowMultiple is true, one member can carry several keys, and each comes back as a
    /// separate string. Fields may take the attribute, but the readers above read only properties
    /// and methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public sealed class ResourceKeyAttribute : Attribute
    {
        public ResourceKeyAttribute(string resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public string ResourceKey { get; set; }
    }
}
