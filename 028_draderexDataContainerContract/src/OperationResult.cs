/*
 * Base for operation outcomes: a success flag and message fixed at construction by subclasses.
 */
namespace draderex.DataContainerContract
{
  public abstract class OperationResult
  {
    protected OperationResult(bool success, string message)
    {
      Success = success;
      Message = message;
    }

    public bool Success { get; private set; }

    public string Message { get; private set; }
  }
}
