/*
 * WCF service contract with one operation, Test, taking no arguments and returning nothing.
 */
using System.ServiceModel;

namespace draderex.Remote.Contracts
{
	[ServiceContract]
	public interface IRemoteService
	{
		[OperationContract]
		void Test();
	}
}
