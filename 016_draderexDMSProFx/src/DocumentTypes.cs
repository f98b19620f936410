/*
 * Provides a key-sorted string map of document types. It can be built from string or object
 * dictionaries and converts implicitly back to Dictionary<string, object>.
 */
#define CODE_ANALYSIS
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace draderex.DMS.ProFx
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class DocumentTypes : SortedDictionary<string, string>
    {
        public DocumentTypes()
        {
        }

        public DocumentTypes(Dictionary<string, string> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Values are turned into text with ToString, so a null value throws
        /// NullReferenceException.
        /// </summary>
        public DocumentTypes(Dictionary<string, object> dictionary) : base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString()))
        {
        }

        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public static implicit operator Dictionary<string, object>(DocumentTypes documentTypes)
        {
            return documentTypes.ToDictionary(i => i.Key, i => (object)i.Value);
        }
    }
}
