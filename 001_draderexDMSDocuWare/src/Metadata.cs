using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DocuWare.Platform.ServerClient;

namespace draderex.DMS.DocuWare {
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    public class Metadata : Dictionary<string, string> {
        public Metadata() { }

        public Metadata(Dictionary<string, string> dictionary) : base(dictionary) { }

        /*
         * Generate a metadata dictionary from a dictionary with object values
         * 
         * @param dictionary - The dictionary to copy
         * 
         * The object values will be converted to a string by 
         * calling their ToString() method
         */
        public Metadata(Dictionary<string, object> dictionary) :
            base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString())) { }

        // Allow an implicit conversion to dictionary<string,object> with object being a string
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator Dictionary<string, object>(Metadata metadata) {
            return metadata.ToDictionary(i => i.Key, i => (object)i.Value);
        }

        // Allow an implicit conversion to a list of DocuWare DocumentIndexField
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator List<DocumentIndexField>(Metadata metadata) {
            // Only trailing whitespace is trimmed. It is the padding added when the value was
            // stored, and leading spaces are kept.
            return new List<DocumentIndexField>(
                metadata
                    .Where(i => (i.Key.Length < 8 || i.Key.Substring(0, 8) != "draderex"))
                    .Select(i =>
                        DocumentIndexField.Create(i.Key, i.Value.TrimEnd())
                        // Remove from the end, as pattern String.PadRight was used on storage
                    )
            );
        }

        // The foreign ID value of the metadata
        public string ForeignId =>
            !ContainsKey("draderexForeignId") ? "" : this["draderexForeignId"];
    }
}
