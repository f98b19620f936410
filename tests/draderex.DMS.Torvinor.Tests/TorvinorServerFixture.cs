using Program.Tests;
using Xunit;

namespace draderex.DMS.Torvinor.Tests
{
    /// <summary>The Torvinor stand-in server from bin/ with a fresh store, for the tests of one collection.</summary>
    public sealed class TorvinorServerFixture : StoreServerFixture
    {
        public TorvinorServerFixture()
            : base("TorvinorServer.exe", "torvinor")
        {
        }
    }

    [CollectionDefinition("TorvinorServer")]
    public class TorvinorServerCollection : ICollectionFixture<TorvinorServerFixture>
    {
    }
}
