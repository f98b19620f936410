/*
 * Represents document metadata as a flat string-to-string map. JSON from the server is flattened
 * into dotted and indexed keys. Typed JSON is produced again through a DocumentSchema that says
 * how to convert each value. A few properties read or write the well-known keys for document
 * category and identifier, and the conversion to an object-valued dictionary serves the string
 * serializer used by the script-facing calls.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace draderex.DMS.CIMDatabase
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class Metadata : Dictionary<string, string>
    {

        public Metadata() : base() { }

        public Metadata(Dictionary<string, string> dictionary) : base(dictionary) { }
        /// <summary>
        /// Each value is stored as its ToString, so a null value throws.
        /// </summary>
        public Metadata(Dictionary<string, object> dictionary) : base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString())) { }
        public Metadata(Newtonsoft.Json.Linq.JToken token) : base()
        {
            FromJsonToken(token);
        }

        public static implicit operator Dictionary<string, object>(Metadata metadata)
        {
            return metadata.ToDictionary(i => i.Key, i => (object)i.Value);
        }

        public string DocumentType
        {
            get
            {
                // Joins z_categ1 and z_categ2 with ':'. With "Drawing" and "PDF" it gives
                // "Drawing:PDF", with only z_categ2 set it gives ":PDF", and with neither it gives
                // an empty string.
                return ((this.ContainsKey("z_categ1") && !String.IsNullOrEmpty(this["z_categ1"])) ? this["z_categ1"] : "") +
                ((this.ContainsKey("z_categ2") && !String.IsNullOrEmpty(this["z_categ2"])) ? ":" + this["z_categ2"] : "");
            }
            set
            {
                if (value != null)
                {
                    // Parts are trimmed, so "A : B" sets "A" and "B". A value without ':' sets
                    // only z_categ1 and keeps any earlier z_categ2, and parts past the second are
                    // dropped.
                    string[] parts = value.Split(':');
                    if (parts.Length >= 1)
                    {
                        this["z_categ1"] = parts[0].Trim();
                    }
                    if (parts.Length >= 2)
                    {
                        this["z_categ2"] = parts[1].Trim();
                    }
                }
                else
                {
                    // Null clears both category keys.
                    if (this.ContainsKey("z_categ1"))
                    {
                        this.Remove("z_categ1");
                    }
                    if (this.ContainsKey("z_categ2"))
                    {
                        this.Remove("z_categ2");
                    }

                }
            }
        }

        public string ForeignId
        {
            get
            {
                // Uses the same text form as the ForeignId conversion: number, '@', index, then
                // '@' and the object id only when present, as in "4711@a@xyz".
                return
                    ((this.ContainsKey("z_nummer") && !String.IsNullOrEmpty(this["z_nummer"])) ? this["z_nummer"] : "") + "@" +
                    ((this.ContainsKey("z_index") && !String.IsNullOrEmpty(this["z_index"])) ? this["z_index"] : "") +
                    ((this.ContainsKey("cdbf:cdb_object_id") && !String.IsNullOrEmpty(this["cdbf:cdb_object_id"])) ? "@" + this["cdbf:cdb_object_id"] : "");
            }
        }

        public string ForeignIdDocOnly
        {
            get
            {
                // Same form without the object id, so the text always ends after the index.
                return
                    ((this.ContainsKey("z_nummer") && !String.IsNullOrEmpty(this["z_nummer"])) ? this["z_nummer"] : "") + "@" +
                    ((this.ContainsKey("z_index") && !String.IsNullOrEmpty(this["z_index"])) ? this["z_index"] : "");
            }
        }

        public void FromJsonToken(JToken token)
        {
            FromJsonToken(token, "");
        }

        public void FromJsonToken(JToken token, string name)
        {
            // Flattens recursively: {"a":{"b":1},"c":[true,"x"]} yields a.b=1, c[0]=True and
            // c[1]=x. Dates and numbers are turned into text with the current culture, and token
            // kinds other than object, array and value are skipped.
            if (token is JObject)
            {
                foreach (KeyValuePair<string, JToken> property in (JObject)token)
                {
                    string childName = property.Key;
                    JToken child = property.Value;

                    FromJsonToken(child, (String.IsNullOrEmpty(name) ? "" : name + ".") + childName);
                }
            }
            else if (token is JArray)
            {
                int i = 0;
                foreach (JToken child in (JArray)token)
                {
                    // The index is appended directly to the parent name, so a top-level array
                    // gives the keys [0], [1] and so on.
                    FromJsonToken(child, String.Format(name + "[{0}]", i++));
                }
            }
            else if (token is JValue)
            {
                // A JSON null gives "". A repeated flattened name overwrites the earlier value.
                this[name] = Convert.ToString(((JValue)token).Value);
            }
        }

        public string SerializeAsJson(DocumentSchema documentSchema)
        {
            if (documentSchema == null)
            {
                // Without a schema, every value is written as a JSON string.
                return JsonConvert.SerializeObject(this, Formatting.Indented);
            }
            else
            {
                // With a schema, each key's type comes from GetAttributeType, so keys the schema
                // does not list stay strings.
                return JsonConvert.SerializeObject(this.ToDictionary(i => i.Key, i => ConvertValue(i.Value.ToString(), documentSchema.GetAttributeType(i.Key))), Formatting.Indented);
            }
        }

        public static object ConvertValue(string value, Type type)
        {
            // Null is treated as empty text, which yields 0, false or an empty string depending on
            // the type.
            if (value == null)
            {
                value = "";
            }

            object ret = value.ToString();

            // Parsed with the invariant culture and any number style, so "1,234.5" becomes 1234.5.
            // Text that fails to parse leaves 0.
            if (type == typeof(double) || type == typeof(float))
            {
                double fp = 0.0;
                Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out fp);
                ret = fp;
            }
            else if (type == typeof(int))
            {
                int i = 0;
                double fp;
                // Parsed as a double and truncated toward zero, so "3.9" gives 3 and "-2.5" gives
                // -2. Unparsable text gives 0.
                if (Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out fp))
                {
                    i = (int)fp;
                }
                ret = i;
            }
            else if (type == typeof(bool))
            {
                bool b = false;
                int i;
                // A number counts as true only when it equals 1, so "2" and "0" are false. Other
                // text is true when it contains y, j or t anywhere, ignoring case, as in "yes",
                // "Ja" or "true".
                if (Int32.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out i))
                {
                    b = i == 1;
                }
                else
                {
                    if (Regex.IsMatch(value, "[yjt].*", RegexOptions.IgnoreCase))
                    {
                        b = true;
                    }
                }
                ret = b;
            }
            else if (type == typeof(DateTime))
            {
                DateTime d = new DateTime();

                // Formats are tried in order and the first match wins. Time-only input takes the
                // current date. The output drops fractions and offset, so yyyyMMdd text comes out
                // with time 00:00:00.
                if (DateTime.TryParseExact(value, "o", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) // ISO 8601
                    || DateTime.TryParseExact(value, "yyyy-MM-dd'T'HH:mm:ss.fffK", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParseExact(value, "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParseExact(value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParseExact(value, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParseExact(value, "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                    || DateTime.TryParseExact(value, "HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                {
                    ret = d.ToString("yyyy-MM-dd'T'HH:mm:ss");
                }
            }
            // Any type not handled above, and a date no format accepts, returns the input text
            // unchanged.
            return ret;
        }
    }
}
