namespace draderex.DataContainerContract
{
  /// <summary>
  /// Complete is zero; InComplete means the rows returned are only part of the matches.
  /// </summary>
  public enum LookupSearchResultState
  {
    Complete = 0,
    InComplete,
    NoResultsFound,
    TimedOut,
    Failed
  }
}
