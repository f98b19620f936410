/*
 * Result of a commit: a success flag and message, via OperationResult.
 */
namespace draderex.DataContainerContract
{
  public sealed class CommitResult : OperationResult
  {
    public CommitResult(bool success, string message) : base(success, message)
    {
    }
  }
}
