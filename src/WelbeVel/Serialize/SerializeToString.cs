/*
 * Extension methods that turn objects into XML or JSON strings and back. The XML pair catches
 * every exception and returns an empty string or null instead, and QualityManager uses that result
 * to fall back to defaults. The JSON methods pass straight through to Unity's JsonUtility with no
 * such handling.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using System.Xml.Serialization;

namespace WelbeVel.Serialize
{
#pragma warning disable IDE1006 // Naming Styles
    public static class SerializeToString
    {
        /// <summary>
        /// Serializes using the runtime type, so XmlSerializer needs that type to be public with a
        /// parameterless constructor.
        /// </summary>
        public static string XmlSerializeToString(this object objectInstance)
        {
            try
            {
                // A null instance throws here, and the method returns the empty string.
                XmlSerializer serializer = new XmlSerializer(objectInstance.GetType());
                StringBuilder sb = new StringBuilder();

                using (TextWriter writer = new StringWriter(sb))
                {
                    serializer.Serialize(writer, objectInstance);
                }

                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        public static T XmlDeserializeFromString<T>(this string objectData)
        {
            // For a reference type T a failed parse gives null, and any exception from the cast
            // itself is not caught.
            return (T)XmlDeserializeFromString(objectData, typeof(T));
        }

        public static object XmlDeserializeFromString(this string objectData, Type type)
        {
            try
            {
                var serializer = new XmlSerializer(type);
                object result;

                using (TextReader reader = new StringReader(objectData))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    result = serializer.Deserialize(xmlReader);
                }

                return result;
            }
            catch
            {
                return null;
            }
        }

        public static string JsonSerializeToString(this object objectInstance)
        {
            // JsonUtility writes only the fields Unity can serialize, and exceptions are not
            // caught here.
            return JsonUtility.ToJson(objectInstance);
        }

        public static object JsonDeserializeFromString(this string objectData, Type type)
        {
            return JsonUtility.FromJson(objectData, type);
        }

        public static T JsonDeserializeFromString<T>(this string objectData)
        {
            return JsonUtility.FromJson<T>(objectData);
        }
    }
#pragma warning restore IDE1006 // Naming Styles
}
