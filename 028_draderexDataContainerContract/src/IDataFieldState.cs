/*
 * Read-only view of one field's value, display text, flags and validation message; only IsRequired
 * is also settable.
 */
namespace draderex.DataContainerContract
{
  public interface IDataFieldState
  {
    DataFieldIdentifier FieldIdentifier { get; }

    object Value { get; }

    string ValueDisplayText { get; }

    bool IsReadOnly { get; }

    bool IsVisible { get; }

    bool IsRequired { get; set; }

    bool IsValid { get; }

    string ValidationMessage { get; }
  }
}
