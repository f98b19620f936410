/*
 * Checks three contract types: case-insensitive field identifiers, the one-time client factory and
 * the empty lookup result. The factory test relies on static state, so it is the only test here
 * that sets the factory up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using draderex.DataContainerContract;
using Xunit;

namespace draderex.DataContainerContract.Tests
{
  public class ContractTests
  {
    [Fact]
    public void DataFieldIdentifier_IgnoresCaseInEqualityAndHash()
    {
      // Both parts differ only in case, so a and b count as the same key.
      var a = new DataFieldIdentifier("ORD", "Qty");
      var b = new DataFieldIdentifier("ord", "qty");
      var fields = new Dictionary<DataFieldIdentifier, int> { { a, 1 } };

      Assert.True(a == b);
      Assert.True(a.Equals((object)b));
      Assert.Equal(a.GetHashCode(), b.GetHashCode());
      Assert.Equal(1, fields[b]);
      Assert.True(a != new DataFieldIdentifier("ORD", "Price"));
      // The == operator handles null on either side without throwing.
      Assert.False(a == null);
      Assert.True((DataFieldIdentifier)null == null);
      // An empty first part throws ArgumentNullException, not ArgumentException.
      Assert.Throws<ArgumentNullException>(() => new DataFieldIdentifier("", "Qty"));
    }

    [Fact]
    public void ClientFactory_IsSetUpOnceAndPassesTheConfigThrough()
    {
      var config = new DataContainerSessionConfig("0x10", "ADRESSEN", "ADR", "1") { MinContractVersion = DataContainerContractVersion.Min };

      // Before SetupFactory runs, creating a client throws.
      Assert.Throws<InvalidOperationException>(() => DataContainerClientFactory.CreateClient(config));

      DataContainerSessionConfig seen = null;
      DataContainerClientFactory.SetupFactory(c => { seen = c; return null; });
      // Whatever the factory returns, null here, is passed through unchanged, and the same config
      // object reaches the factory.
      Assert.Null(DataContainerClientFactory.CreateClient(config));
      Assert.Same(config, seen);
      // Min reads back as Version9, and a max that was never set stays Unspecified.
      Assert.Equal(DataContainerContractVersion.Version9, seen.MinContractVersion);
      Assert.Equal(DataContainerContractVersion.Unspecified, seen.MaxContractVersion);

      // A second setup throws, so the factory can be set only once per process.
      Assert.Throws<InvalidOperationException>(() => DataContainerClientFactory.SetupFactory(c => null));
      // A null config throws ArgumentNullException even though a factory is in place.
      Assert.Throws<ArgumentNullException>(() => DataContainerClientFactory.CreateClient(null));
    }

    [Fact]
    public void LookupSearchResult_EmptyIsAFreshResultWithoutRows()
    {
      var empty = LookupSearchResult.Empty;

      Assert.Equal(LookupSearchResultState.NoResultsFound, empty.State);
      Assert.Empty(empty.ResultRows);
      // Empty builds a new result on each access, so one caller cannot change the result another
      // caller gets.
      Assert.NotSame(empty, LookupSearchResult.Empty);
    }
  }
}
