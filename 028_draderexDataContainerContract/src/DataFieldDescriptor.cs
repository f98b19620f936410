/*
 * Pairs a field identifier with its data type, as passed in binding and lookup column lists. Once
 * built, neither value can be changed from outside.
 */
using System;

namespace draderex.DataContainerContract
{
  public sealed class DataFieldDescriptor
  {
    public DataFieldDescriptor(DataFieldIdentifier identifier, DataFieldType fieldType)
    {
      // The identifier is required; the type may stay Unknown.
      Identifier = identifier ?? throw new ArgumentNullException(nameof(identifier));
      FieldType = fieldType;
    }

    public DataFieldIdentifier Identifier { get; private set; }

    public DataFieldType FieldType { get; private set; }
  }
}
