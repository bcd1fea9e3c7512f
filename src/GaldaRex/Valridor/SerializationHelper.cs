/*
 * Turns objects into XML strings and back through extension methods. Each type reuses one
 * XmlSerializer taken from a dictionary cache guarded by a lock. The serializer is chosen by the
 * type argument T, not by the runtime type of the object.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace GaldaRex.Valridor
{
    public static class SerializationHelper
    {
        /// <summary>
        /// One serializer per type is cached because building an XmlSerializer is expensive. The
        /// Dictionary is locked, so concurrent first use from several threads is safe.
        /// </summary>
        private static Dictionary<Type, XmlSerializer> _serializers = new Dictionary<Type, XmlSerializer>();

        private static XmlSerializer GetSerializer(Type type)
        {
            lock (_serializers)
            {
                // The check and the insert happen under the same lock, so each type gets exactly
                // one serializer. Reads of the dictionary also stay inside the lock.
                if (!_serializers.ContainsKey(type))
                {
                    _serializers.Add(type, new XmlSerializer(type));
                }
                return _serializers[type];
            }
        }

        private static string DoSerialize<T>(T it)
        {
            var ser = GetSerializer(typeof(T));
            var buffer = new StringWriter();
            ser.Serialize(buffer, it);
            return buffer.ToString();
        }

        private static T DoDeserialize<T>(string s)
        {
            var ser = GetSerializer(typeof(T));
            var buffer = new StringReader(s);
            return (T)ser.Deserialize(buffer);
        }

        /// <summary>
        /// T is inferred at compile time, so a derived object passed as its base type is handled by
        /// the serializer for the base type.
        /// </summary>
        public static string Serialize<T>(this T it)
        {
            return DoSerialize(it);
        }

        /// <summary>
        /// T cannot be inferred from a string argument, so it must be given explicitly, as in
        /// s.Deserialize&lt;MyType&gt;().
        /// </summary>
        public static T Deserialize<T>(this string s)
        {
            return DoDeserialize<T>(s);
        }
    }
}
