/*
 * Outcome of running a named action: a success flag and message from OperationResult.
 */
namespace draderex.DataContainerContract
{
  public sealed class ExecuteActionResult : OperationResult
  {
    public ExecuteActionResult(bool success, string message) : base(success, message)
    {
    }
  }
}
