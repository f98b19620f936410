// Stand-in for the ADO type library (ADODB), a Windows data-access host this machine lacks. It holds only the
// members the project calls: the connection of the OWC data source control and its command timeout.
namespace ADODB
{
	public class Connection
	{
		// ADO's default command timeout in seconds.
		public int CommandTimeout { get; set; } = 30;

		public string ConnectionString { get; set; }
	}
}
