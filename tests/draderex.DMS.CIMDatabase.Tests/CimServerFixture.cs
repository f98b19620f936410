using Program.Tests;
using Xunit;

namespace draderex.DMS.CIMDatabase.Tests
{
    /// <summary>The CIM stand-in server from bin/ with a fresh store, for the tests of one collection.</summary>
    public sealed class CimServerFixture : StoreServerFixture
    {
        public CimServerFixture()
            : base("CimServer.exe", "cim")
        {
        }
    }

    [CollectionDefinition("CimServer")]
    public class CimServerCollection : ICollectionFixture<CimServerFixture>
    {
    }
}
