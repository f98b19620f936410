namespace draderex.DataContainerContract
{
  /// <summary>
  /// Tells the version of a DataContainerContract.
  /// </summary>
  /// <remarks>
  /// The version only changes when breaking changes are introduced that could
  /// cause problems for already existing code (for example, when classes or
  /// interfaces are removed or renamed). Changes that don't affect existing code
  /// don't change the version. Therefore, a DataContainerContract of some version
  /// is always downwards compatible.
  /// </remarks>
  public enum DataContainerContractVersion
  {
    /// <summary>
    /// Unspecified is zero, so a default-initialised value means no version was chosen.
    /// </summary>
    Unspecified = 0,
    /// <summary>
    /// Min and Max are aliases of real members; when a new version is added, Max must be moved to
    /// it.
    /// </summary>
    Min = Version9,

    Version9 = 9,
    Version10 = 10,
    Version11 = 11,
    Version12 = 12,
    Version13 = 13,

    Max = Version13,
  }
}
