/*
 * One lookup search hit: a key value, which may be null, and the display record shown for it,
 * which is required.
 */
using System;

namespace draderex.DataContainerContract
{
  public sealed class LookupSearchResultRow
  {
    public LookupSearchResultRow(object keyValue, LookupDisplayRecord displayRecord)
    {
      KeyValue = keyValue;
      DisplayRecord = displayRecord ?? throw new ArgumentNullException(nameof(displayRecord));
    }

    public object KeyValue { get; private set; }

    public LookupDisplayRecord DisplayRecord { get; private set; }
  }
}
