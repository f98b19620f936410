/*
 * Holds document types as string pairs sorted by key. It can be built from string values or from
 * deserialized object values, each turned into a string with ToString, and it converts implicitly
 * back to a Dictionary<string, object> for the serializer.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace draderex.DMS.EloIx {

  /// <summary>Document Types dictionary</summary>
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class DocumentTypes : SortedDictionary<string, string> {

    #region Constructors

    public DocumentTypes() {
      // nothing
    }

    public DocumentTypes(Dictionary<string, string> dictionary)
      : base(dictionary) {
        // nothing
      }

    /// <summary>
    /// Each value is converted with ToString, so a null value in the source throws here.
    /// </summary>
    public DocumentTypes(Dictionary<string, object> dictionary)
      : base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString())) {
        // nothing
      }

    #endregion

    #region Operator overloads

    [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
    public static implicit operator Dictionary<string, object>(DocumentTypes documentTypes) {
      return (Dictionary<string, object>)documentTypes.ToDictionary(i => i.Key, i => (object)i.Value);
    }

    #endregion

  }
}
