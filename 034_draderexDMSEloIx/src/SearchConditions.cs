/*
 * Holds search criteria as string pairs and converts them implicitly into an index server
 * FindByIndex query. Keys without the _ELO_ prefix become index field conditions. A fixed set of
 * _ELO_ keys fills the query's mask, name, description, date and path fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using EloixClient.IndexServer;


namespace draderex.DMS.EloIx {
  /// <summary>Search conditions</summary>
  [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class SearchConditions : Dictionary<string, string> {

    #region Constructors

    public SearchConditions() {
      // nothing
    }

    public SearchConditions(Dictionary<string, string> dictionary)
      : base(dictionary) {
        // nothing
      }

    public SearchConditions(Dictionary<string, object> dictionary)
      : base(dictionary.ToDictionary(i => i.Key, i => i.Value.ToString())) {
        // nothing
      }

    #endregion

    #region Operator overloads

    /// <summary>
    /// Example: {"CUSTOMER":"a¶b", "_ELO_OBJMASKNO":"5", "_ELO_OBJGUID":"x"} gives one field
    /// condition CUSTOMER with values ["a","b"] and maskId "5". The guid key is ignored because no
    /// branch below reads it.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    public static implicit operator FindByIndex(SearchConditions searchConditions) {
      FindByIndex findByIndex = new FindByIndex();

      List<ObjKey> objKeys = new List<ObjKey>();

      foreach (var kvp in searchConditions)
        if (!kvp.Key.StartsWith("_ELO_", StringComparison.Ordinal))
          objKeys.Add(new ObjKey() { name = kvp.Key, data = kvp.Value.ToString().Split('¶') });

      // objKeys stays unset when there are no field conditions at all.
      if (objKeys.Count > 0)
        findByIndex.objKeys = objKeys.ToArray();

      // Each _ELO_ criterion is copied only when its value is non-empty; an empty value leaves
      // that query field unset.
      if (searchConditions.ContainsKey("_ELO_OBJMASKNO") && !string.IsNullOrEmpty(searchConditions["_ELO_OBJMASKNO"]))
        findByIndex.maskId = searchConditions["_ELO_OBJMASKNO"];

      if (searchConditions.ContainsKey("_ELO_OBJSHORT") && !string.IsNullOrEmpty(searchConditions["_ELO_OBJSHORT"]))
        findByIndex.name = searchConditions["_ELO_OBJSHORT"];

      if (searchConditions.ContainsKey("_ELO_OBJMEMO") && !string.IsNullOrEmpty(searchConditions["_ELO_OBJMEMO"]))
        findByIndex.desc = searchConditions["_ELO_OBJMEMO"];

      if (searchConditions.ContainsKey("_ELO_OBJIDATE") && !string.IsNullOrEmpty(searchConditions["_ELO_OBJIDATE"]))
        findByIndex.iDateIso = searchConditions["_ELO_OBJIDATE"];

      if (searchConditions.ContainsKey("_ELO_OBJXDATE") && !string.IsNullOrEmpty(searchConditions["_ELO_OBJXDATE"]))
        findByIndex.xDateIso = searchConditions["_ELO_OBJXDATE"];

      // The archive path text is passed unchanged to pathId.
      if (searchConditions.ContainsKey("_ELO_OBJARCPATH") && !string.IsNullOrEmpty(searchConditions["_ELO_OBJARCPATH"]))
        findByIndex.pathId = searchConditions["_ELO_OBJARCPATH"];

      return findByIndex;
    }

    #endregion

  }
}
