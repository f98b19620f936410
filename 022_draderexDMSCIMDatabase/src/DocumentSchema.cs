/*
 * Holds a private copy of a JSON document schema and answers which .NET type an attribute's values
 * should take. Metadata uses the answer to convert string values before writing JSON. A lookup
 * searches the schema's attributes array by name and maps its type name to string, int, DateTime,
 * bool or double, falling back to string.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace draderex.DMS.CIMDatabase
{
    public class DocumentSchema
    {
        internal JObject jsonSchema;

        public DocumentSchema(JObject json)
        {
            // Copies the passed JObject, so later edits to the caller's object do not change
            // lookups.
            this.jsonSchema = new JObject(json);
        }

#pragma warning disable CA1024
        public Type GetAttributeType(string attributeName)  /* Make it a method to disallow changes in jsonSchema content */
#pragma warning restore CA1024
        {

            Type attributeType = typeof(string);
            if (this.jsonSchema != null && this.jsonSchema.ContainsKey("attributes"))
            {
                // Takes the first entry whose name equals attributeName exactly. The attributes
                // value must be a JSON array, or the cast throws.
                JObject schemaResult = (JObject)((JArray)this.jsonSchema["attributes"]).Where(attr => (string)attr["name"] == attributeName).FirstOrDefault();
                if (schemaResult != null)
                {
                    // Date, Time and DateTime all map to DateTime, and Float maps to double. An
                    // unknown or missing type stays string, just like an attribute that is not
                    // listed.
                    switch ((string)schemaResult["@type"])
                    {
                        case "http://schema.org/Text":
                            attributeType = typeof(string);
                            break;

                        case "http://schema.org/Integer":
                            attributeType = typeof(int);
                            break;

                        case "http://schema.org/DateTime":
                            attributeType = typeof(DateTime);
                            break;

                        case "http://schema.org/Date":
                            attributeType = typeof(DateTime);
                            break;

                        case "http://schema.org/Time":
                            attributeType = typeof(DateTime);
                            break;

                        case "http://schema.org/Boolean":
                            attributeType = typeof(Boolean);
                            break;

                        case "http://schema.org/Float":
                            attributeType = typeof(Double);
                            break;

                        default:
                            attributeType = typeof(string);
                            break;

                    }

                }
            }
            return attributeType;
        }

    }

}
