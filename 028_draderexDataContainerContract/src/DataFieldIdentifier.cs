/*
 * Names a data field by table alias and field name, both of which must be non-empty. It gives
 * identifiers value equality that ignores letter case, so they can be compared and used as
 * dictionary keys.
 */
using System;

namespace draderex.DataContainerContract
{
  public sealed class DataFieldIdentifier
  {
    public DataFieldIdentifier(string tableAlias, string fieldName)
    {
      if (String.IsNullOrEmpty(tableAlias))
        throw new ArgumentNullException(nameof(tableAlias));
      if (String.IsNullOrEmpty(fieldName))
        throw new ArgumentNullException(nameof(fieldName));

      TableAlias = tableAlias;
      FieldName = fieldName;
    }

    public string TableAlias { get; private set; }

    public string FieldName { get; private set; }

    public override int GetHashCode()
    {
      // Both parts are lowercased before hashing so that identifiers differing only in case, such
      // as CUST.NAME and cust.name, get the same hash, in line with InternalEquals.
      return TableAlias.ToLowerInvariant().GetHashCode() ^ FieldName.ToLowerInvariant().GetHashCode();
    }

    public override bool Equals(object obj)
    {
      return InternalEquals(this, obj as DataFieldIdentifier);
    }

    public bool Equals(DataFieldIdentifier other)
    {
      return InternalEquals(this, other);
    }

    public override string ToString()
    {
      return String.Format("Data field {0}.{1}", TableAlias, FieldName);
    }

    public static bool operator ==(DataFieldIdentifier id1, DataFieldIdentifier id2)
    {
      return InternalEquals(id1, id2);
    }

    public static bool operator !=(DataFieldIdentifier id1, DataFieldIdentifier id2)
    {
      return !InternalEquals(id1, id2);
    }

    private static bool InternalEquals(DataFieldIdentifier id1, DataFieldIdentifier id2)
    {
      // The same reference, including both being null, counts as equal, and exactly one null is
      // unequal. Using ReferenceEquals here keeps == against null from recursing into this
      // operator.
      if (ReferenceEquals(id1, id2))
        return true;
      if (id1 is null || id2 is null)
        return false;

      // Always use case insensitive comparison because DRADEREX ignores the case.
      return String.Equals(id1.TableAlias, id2.TableAlias, StringComparison.OrdinalIgnoreCase)
        && String.Equals(id1.FieldName, id2.FieldName, StringComparison.OrdinalIgnoreCase);
    }
  }
}
