/*
 * Holds typed property values and converts them to and from VariantData, their XML-serializable
 * form. CreateVariant parses scalar text with XmlConvert and recurses into lists, maps and
 * references. CreateSerializable goes the other way: booleans and doubles through XmlConvert,
 * every other scalar through ToString. The getters convert on demand with the invariant culture
 * and throw when Value does not fit the requested type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using com.melmedex.ingress.commons.serializable;

namespace com.melmedex.ingress.connector.model
{
    /// <summary>
    /// A typed property value. LIST holds a Variant[], MAP a Dictionary of Variants, the reference
    /// types a Reference; the other types hold the matching .NET value.
    /// </summary>
    public class Variant
    {
        public Variant(VariantDataType type, object value)
        {
            Type = type;
            Value = value;
        }

        public VariantDataType Type { get; set; }

        public object Value { get; set; }

        public string GetString()
        {
            return Value == null ? null : Value.ToString();
        }

        public bool GetBoolean()
        {
            // Convert gives false for a null Value, as GetLong and GetDouble give 0.
            return Convert.ToBoolean(Value, CultureInfo.InvariantCulture);
        }

        public long GetLong()
        {
            return Convert.ToInt64(Value, CultureInfo.InvariantCulture);
        }

        public double GetDouble()
        {
            return Convert.ToDouble(Value, CultureInfo.InvariantCulture);
        }

        public DateTime GetDate()
        {
            // Unlike the numeric getters, this throws for a null Value, because a null cannot be
            // unboxed to DateTime.
            return (DateTime)Value;
        }

        public object GetObject()
        {
            return Value;
        }

        public Variant[] GetVariants()
        {
            return (Variant[])Value;
        }

        public List<string> GetStringList()
        {
            // Value must be a Variant[] with no null elements.
            return GetVariants().Select(v => v.GetString()).ToList();
        }

        public bool IsMultivalued()
        {
            return Type == VariantDataType.LIST;
        }

        /// <summary>The value's text; a list's values are joined with commas, null gives "".</summary>
        public override string ToString()
        {
            if (Value == null)
                return "";
            if (IsMultivalued())
                return string.Join(",", GetVariants().Select(v => v.ToString()));
            if (Value is Reference)
                return ((Reference)Value).Path;
            // Dates use the round-trip XML form, which keeps the DateTime kind so CreateVariant
            // reads them back. Other values use invariant text, so 2.5 gives "2.5" in any locale.
            return Type == VariantDataType.DATE ? XmlConvert.ToString(GetDate(), XmlDateTimeSerializationMode.RoundtripKind)
                : Convert.ToString(Value, CultureInfo.InvariantCulture);
        }

        public static Variant CreateVariant(VariantData data)
        {
            if (data == null)
                return null;
            // Types without a case below, such as STRING, keep the raw text.
            object value = data.value;
            switch (data.type)
            {
                case VariantDataType.LIST:
                    value = (data.list ?? new VariantData[0]).Select(CreateVariant).ToArray();
                    break;
                case VariantDataType.MAP:
                    // ToDictionary throws on a duplicate or null key.
                    value = (data.map ?? new VariantDataMapEntry[0]).ToDictionary(e => e.key, e => CreateVariant(e.value));
                    break;
                case VariantDataType.HARD_REFERENCE:
                case VariantDataType.SOFT_REFERENCE:
                    value = Reference.CreateReference(data.reference);
                    break;
                case VariantDataType.BOOLEAN:
                    value = data.value == null ? null : (object)XmlConvert.ToBoolean(data.value);
                    break;
                case VariantDataType.LONG:
                    value = data.value == null ? null : (object)XmlConvert.ToInt64(data.value);
                    break;
                case VariantDataType.DOUBLE:
                    value = data.value == null ? null : (object)XmlConvert.ToDouble(data.value);
                    break;
                case VariantDataType.DATE:
                    // RoundtripKind gives Utc for a trailing Z, Local for an offset and
                    // Unspecified for neither.
                    value = data.value == null ? null : (object)XmlConvert.ToDateTime(data.value, XmlDateTimeSerializationMode.RoundtripKind);
                    break;
            }
            return new Variant(data.type, value);
        }

        public VariantData CreateSerializable()
        {
            VariantData data = new VariantData();
            data.type = Type;
            // A null Value writes only the type; CreateVariant then reads a null value back.
            if (Value == null)
                return data;
            switch (Type)
            {
                case VariantDataType.LIST:
                    // Null elements stay null in the written array.
                    data.list = GetVariants().Select(v => v == null ? null : v.CreateSerializable()).ToArray();
                    break;
                case VariantDataType.MAP:
                    data.map = ((Dictionary<string, Variant>)Value).Select(e => new VariantDataMapEntry
                        { key = e.Key, value = e.Value == null ? null : e.Value.CreateSerializable() }).ToArray();
                    break;
                case VariantDataType.HARD_REFERENCE:
                case VariantDataType.SOFT_REFERENCE:
                    data.reference = Reference.CreateReferenceData((Reference)Value);
                    break;
                case VariantDataType.BOOLEAN:
                    data.value = XmlConvert.ToString(GetBoolean());
                    break;
                case VariantDataType.DOUBLE:
                    // XmlConvert writes doubles in XML form, e.g. positive infinity as "INF",
                    // which CreateVariant parses back.
                    data.value = XmlConvert.ToString(GetDouble());
                    break;
                default:
                    // LONG, STRING and DATE end up here; ToString gives invariant numbers and the
                    // round-trip date text that CreateVariant reads back.
                    data.value = ToString();
                    break;
            }
            return data;
        }
    }
}
