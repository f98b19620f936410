/*
 * Event data listing the changed field states of a record; a null sequence is stored as given.
 */
using System;
using System.Collections.Generic;

namespace draderex.DataContainerContract
{
  public sealed class RecordChangedEventArgs : EventArgs
  {
    public RecordChangedEventArgs(IEnumerable<IDataFieldState> changes)
    {
      Changes = changes;
    }

    public IEnumerable<IDataFieldState> Changes { get; private set; }
  }
}
