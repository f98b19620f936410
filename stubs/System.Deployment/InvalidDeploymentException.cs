// Stand-in for System.Deployment.Application.InvalidDeploymentException of System.Deployment (Mono's assembly of
// that name holds no types): the local-copy deployment of the link helper reports a failed manifest check with it.
// Holds only the members the project calls.
namespace System.Deployment.Application
{
    public class InvalidDeploymentException : SystemException
    {
        public InvalidDeploymentException(string message)
            : base(message)
        {
        }
    }
}
