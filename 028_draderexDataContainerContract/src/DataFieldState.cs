using System;

namespace draderex.DataContainerContract
{
  /// <summary>
  /// Mutable snapshot of one field; its setters are public although IDataFieldState exposes most
  /// members as read-only.
  /// </summary>
  public sealed class DataFieldState : IDataFieldState
  {
    /// <summary>
    /// Creates a new instance for the specified data field.
    /// </summary>
    public DataFieldState(DataFieldIdentifier fieldIdentifier)
    {
      // The identifier is the only required part; every flag defaults to false and Value, text and
      // message to null until assigned.
      FieldIdentifier = fieldIdentifier ?? throw new ArgumentNullException(nameof(fieldIdentifier));
    }

    /// <summary>
    /// Data field this state is for.
    /// </summary>
    public DataFieldIdentifier FieldIdentifier { get; private set; }

    /// <summary>
    /// Actual value stored in the data field.
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// Value as a formatted string (as displayed in GUI).
    /// </summary>
    public string ValueDisplayText { get; set; }

    /// <summary>
    /// Tells whether field is read-only, i.e. can't be changed by user.
    /// </summary>
    public bool IsReadOnly { get; set; }

    /// <summary>
    /// Tells whether last assigned value is valid.
    /// </summary>
    public bool IsValid { get; set; }

    /// <summary>
    /// Tells whether field is visible in GUI.
    /// </summary>
    public bool IsVisible { get; set; }

    /// <summary>
    /// Tells whether field is required. Assigning a null value to a required field will result
    /// in a validation error.
    /// </summary>
    public bool IsRequired { get; set; }

    /// <summary>
    /// If field is invalid, this is the validation error message.
    /// </summary>
    public string ValidationMessage { get; set; }

    public override string ToString()
    {
      // base.ToString() gives the type name, so output reads "<type name>, Data field T.F".
      return String.Format("{0}, {1}", base.ToString(), FieldIdentifier);
    }
  }
}
