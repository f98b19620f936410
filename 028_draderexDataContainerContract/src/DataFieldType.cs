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
    Unknown = 0,

    String,
    Boolean,
    Enum,
    Int32,
    Numeric,
    DoubleNumeric,
    SingleNumeric,
    DateTimeMillis,
    DateTime,
    Time,
    GuidString,

    /// <summary>
    /// These members are kinds of string content rather than distinct storage types.
    /// </summary>
    RgbColor,
    Filename,
    Password,
    StringTrimmed,
    DescriptionVariableLength,
    DescriptionFixedLength
  }
}
