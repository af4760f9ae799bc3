/*
 * Small helpers for the connector model. Values go to and from XML strings through a
 * caller-supplied XmlSerializer, sequences are compared with null handled, and .NET values are
 * wrapped in Variants of the matching type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using com.melmedex.ingress.commons.serializable;
using com.melmedex.ingress.connector.model;

namespace com.melmedex.ingress.connector.utils
{
    public static class Utils
    {
        public static string SerializeObjectToString(object value, XmlSerializer serializer)
        {
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                // Because a StringWriter is UTF-16, the XML declaration names utf-16.
                return writer.ToString();
            }
        }

        public static object DeserializeStringToObject(string xml, XmlSerializer serializer)
        {
            using (StringReader reader = new StringReader(xml))
            {
                // The caller casts the result to the serializer's type.
                return serializer.Deserialize(reader);
            }
        }

        /// <summary>Equal when both are null or both hold equal items in the same order.</summary>
        public static bool ArrayEquals<T>(T[] first, T[] second)
        {
            return CollectionEquals<T>(first, second);
        }

        public static bool CollectionEquals<T>(IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null || second == null)
                return first == null && second == null;
            // Items are compared in order with their own Equals, so {1,2} and {2,1} differ.
            return first.SequenceEqual(second);
        }
    }

    public static class VariantFactory
    {
        public static Variant CreateVariant(bool value)
        {
            return new Variant(VariantDataType.BOOLEAN, value);
        }

        public static Variant CreateVariant(DateTime value)
        {
            return new Variant(VariantDataType.DATE, value);
        }

        public static Variant CreateVariant(double value)
        {
            return new Variant(VariantDataType.DOUBLE, value);
        }

        public static Variant CreateVariant(long value)
        {
            return new Variant(VariantDataType.LONG, value);
        }

        public static Variant CreateVariant(string value)
        {
            return new Variant(VariantDataType.STRING, value);
        }

        /// <summary>A LIST of STRING variants.</summary>
        public static Variant CreateVariant(List<string> value)
        {
            // Each string goes through the string overload into a STRING Variant; a null list
            // throws, while a null element gives a STRING Variant holding null.
            return new Variant(VariantDataType.LIST, value.Select(CreateVariant).ToArray());
        }
    }
}
