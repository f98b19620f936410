/*
 * Outcome of a lookup search: a state plus the rows found, which must not be null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draderex.DataContainerContract
{
  public sealed class LookupSearchResult
  {
    public LookupSearchResult(LookupSearchResultState state, IEnumerable<LookupSearchResultRow> resultRows)
    {
      State = state;
      ResultRows = resultRows ?? throw new ArgumentNullException(nameof(resultRows));
    }

    public LookupSearchResultState State { get; private set; }

    public IEnumerable<LookupSearchResultRow> ResultRows { get; private set; }

    public static LookupSearchResult Empty
    {
      // Each read builds a new instance marked NoResultsFound with an empty row sequence.
      get { return new LookupSearchResult(LookupSearchResultState.NoResultsFound, Enumerable.Empty<LookupSearchResultRow>()); }
    }
  }
}
