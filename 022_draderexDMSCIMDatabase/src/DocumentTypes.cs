/*
 * Keeps document types as a string-to-string map sorted by key, and converts to and from the
 * object-valued dictionaries the serializer uses. The object-valued constructor stores each
 * value's ToString, so a null value throws.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace draderex.DMS.CIMDatabase
{
    public class DocumentTypes : SortedDictionary<string, string>
    {

        public DocumentTypes() : base() { }

        public DocumentTypes(Dictionary<string, string> dictionary) : base(dictionary) { }
        public DocumentTypes(Dictionary<string, object> dictionary) : base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString())) { }

        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator Dictionary<string, object>(DocumentTypes documentTypes)
        {
            return documentTypes.ToDictionary(i => i.Key, i => (object)i.Value);
        }

    }

}
