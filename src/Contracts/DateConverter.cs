/*
 * Converts DateTime and nullable DateTime values to and from JSON strings in one fixed layout for
 * Json.NET, which applies it through JsonConverter attributes such as those on the License dates.
 * WriteJson only formats. ReadJson checks the token, then parses, and uses IsNullableType to
 * decide whether null or empty input may come back as null.
 */
using System;
using System.Globalization;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYLATRO.Wawi.License.Contracts
{
    [UsedImplicitly]
    class DateConverter : DateTimeConverterBase
    {
        private const string DefaultDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        public static bool IsNullableType(Type t)
        {
            if (t == null)
            {
                throw new ArgumentNullException(nameof(t));
            }

            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        /// <summary>
        /// Any value that is not a DateTime, null included, is written as an empty JSON string
        /// rather than a JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter oWriter, object oValue, JsonSerializer oSerializer)
        {
            var strValue = "";

            if (oValue is DateTime v)
            {
                strValue = v.ToString(DefaultDateTimeFormat);
            }

            oWriter.WriteValue(strValue);
            return;
        }

        public override object ReadJson(JsonReader oReader, Type oType, object oExistingValue, JsonSerializer oSerializer)
        {
            bool bIsNullable = IsNullableType(oType);
            Type tUnderlyingType = bIsNullable ? Nullable.GetUnderlyingType(oType) : oType;

            // Null tokens are handled before the string check. A nullable target gets null from a
            // JSON null, while a plain DateTime target throws.
            if (oReader.TokenType == JsonToken.Null)
            {
                if (!IsNullableType(oType))
                {
                    throw new Exception("Cannot convert null value to {0}.");
                }

                return null;
            }

            if (oReader.TokenType != JsonToken.String)
            {
                throw new Exception("Unexpected token parsing date. Expected String.");
            }

            var strValue = oReader.Value.ToString();
            // An empty string yields null only for nullable targets. For a plain DateTime it falls
            // through to ParseExact, fails and ends as DateTime.MinValue.
            if (string.IsNullOrEmpty(strValue) && bIsNullable)
            {
                return null;
            }

            DateTime typedValue;
            // Text that does not match the layout exactly, including a date without a time part,
            // becomes DateTime.MinValue instead of an error.
            try
            {
                typedValue = DateTime.ParseExact(strValue, DefaultDateTimeFormat, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                typedValue = DateTime.MinValue;
            }

            return typedValue;
        }
    }
}
