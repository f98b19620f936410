/*
 * Exception for a refused open of the data container service, with the usual constructor set,
 * including one with a default message.
 */
using System;
using System.Runtime.Serialization;

namespace draderex.DataContainerContract
{
  [Serializable]
  public class OpenDeniedException : Exception
  {
    public OpenDeniedException()
      : base("Operation Open on DataContainerService was denied (probably caused by a lack of permission).")
    {
    }

    public OpenDeniedException(string message) : base(message)
    {
    }

    public OpenDeniedException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Serialization constructor used when the exception is deserialized.
    /// </summary>
    protected OpenDeniedException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}
