/*
 * Holds a looked-up record's ID and its column values; the values must be non-null, while the
 * record ID may be null.
 */
using System;
using System.Collections.Generic;

namespace draderex.DataContainerContract
{
  public sealed class LookupDisplayRecord
  {
    public LookupDisplayRecord(string recordId, IList<object> values)
    {
      RecordId = recordId;
      Values = values ?? throw new ArgumentNullException(nameof(values));
    }

    public string RecordId { get; private set; }

    public IList<object> Values { get; private set; }
  }
}
