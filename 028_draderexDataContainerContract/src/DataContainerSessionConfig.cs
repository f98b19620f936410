/*
 * Bundles the parent context, service name, table alias and record ID that a client session is
 * created with, plus settable bounds on the contract version range.
 */
namespace draderex.DataContainerContract
{
  public class DataContainerSessionConfig
  {
    public DataContainerSessionConfig(string parentContextId, string serviceName, string tableAlias, string recordId)
    {
      ParentContextId = parentContextId;
      ServiceName = serviceName;
      TableAlias = tableAlias;
      RecordId = recordId;

      // Both version bounds start as Unspecified (zero) until the caller sets them.
      MinContractVersion = DataContainerContractVersion.Unspecified;
      MaxContractVersion = DataContainerContractVersion.Unspecified;
    }

    public DataContainerContractVersion MinContractVersion { get; set; }
    public DataContainerContractVersion MaxContractVersion { get; set; }

    public string ParentContextId { get; private set; }
    public string ServiceName { get; private set; }
    public string TableAlias { get; private set; }
    public string RecordId { get; private set; }
  }
}
