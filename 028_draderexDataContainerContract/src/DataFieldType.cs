namespace draderex.DataContainerContract
{
  /// <summary>
  /// Types of data that a field in a data container can hold.
  /// </summary>
  public enum DataFieldType
  {
    /// <summary>
    /// Zero means no type was given.
    /// </summary>
    Unspecified = 0,

    String,
    Boolean,
    Enum,
    Int,
    Decimal,
    Double,
    Single,
    DateTime,
    Date,
    Time,
    Guid,

    /// <summary>
    /// These members are kinds of string content rather than distinct storage types.
    /// </summary>
    Color,
    Filename,
    Password
  }
}
