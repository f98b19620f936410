namespace draderex.DataContainerContract
{
  /// <summary>
  /// Succeeded is zero; MoreResultsAvailable means the rows returned are only part of the matches.
  /// </summary>
  public enum LookupSearchResultState
  {
    Succeeded = 0,
    MoreResultsAvailable,
    NoResultsFound,
    TimedOut,
    Failed
  }
}
