namespace draderex.DataContainerContract
{
  /// <summary>
  /// Form verbs that can be used to open a service.
  /// </summary>
  public enum FormVerb
  {
    /// <summary>
    /// Zero is the default and means the service was not opened with a verb.
    /// </summary>
    Unknown = 0,
    Run,
    Display,
    Modify,
    Insert
  }
}
