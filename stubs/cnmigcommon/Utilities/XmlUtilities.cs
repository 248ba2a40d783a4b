// Stand-in for the host application: one XmlSerializer per type, made once and reused.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class XmlUtilities
    {
        private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

        public static void PrecompileXmlSerializer<T>()
        {
            GetPrecompiledXmlSerializer<T>();
        }

        public static XmlSerializer GetPrecompiledXmlSerializer<T>()
        {
            lock (serializers)
            {
                XmlSerializer serializer;
                if (!serializers.TryGetValue(typeof(T), out serializer))
                {
                    serializer = new XmlSerializer(typeof(T));
                    serializers.Add(typeof(T), serializer);
                }
                return serializer;
            }
        }
    }
}
