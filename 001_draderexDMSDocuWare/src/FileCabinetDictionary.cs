using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace draderex.DMS.DocuWare {
    /// <summary>
    /// Sorted by key, so file cabinets enumerate in ordinal key order whatever order the server
    /// returns them in.
    /// </summary>
    public class FileCabinetDictionary : SortedDictionary<string, string> {
        public FileCabinetDictionary() { }

        public FileCabinetDictionary(Dictionary<string, string> dictionary) : base(dictionary) { }

        /*
         * Generate a file cabinet dictionary from a dictionary with object values
         * 
         * @param dictionary - The dictionary to copy
         * 
         * The object values will be converted to a string by 
         * calling their ToString() method
         */
        public FileCabinetDictionary(Dictionary<string, object> dictionary) :
            base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString())) { }

        // Allow an implicit conversion to dictionary<string,object> with object being a string
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator Dictionary<string, object>(FileCabinetDictionary fileCabinetDictionary) {
            // This copies each value into a plain dictionary with object values, which is the
            // shape the serializer takes.
            return fileCabinetDictionary.ToDictionary(i => i.Key, i => (object)i.Value);
        }
    }
}
