/*
 * Checks LoadConditionHelper, which decides whether a plug-in may load from version bounds,
 * config-param tokens and installed prerequisites. Every test starts with Services.Reset, and the
 * "PlugIn services" collection keeps these tests from running at the same time as
 * PlugInManagerTests, which uses the same Services state.
 */
using System;
using draderex.Menu.Core.Foundation;
using Xunit;

namespace draderex.Menu.Core.Tests
{
	[Collection("PlugIn services")]
	public class LoadConditionTests
	{
		public LoadConditionTests()
		{
			Services.Reset();
		}

		[Fact]
		public void DraderexVersion_BoundsAreInclusive_AndNullIsUnchecked()
		{
			Assert.True(LoadConditionHelper.EvalDraderexVersion(new Version(9, 0, 0, 0), new Version(9, 0, 0, 0)));
			Assert.True(LoadConditionHelper.EvalDraderexVersion(null, null));
			Assert.False(LoadConditionHelper.EvalDraderexVersion(new Version(9, 0, 0, 1), null));
			Assert.False(LoadConditionHelper.EvalDraderexVersion(null, new Version(8, 9)));
		}

		[Fact]
		public void ConfigParams_TokenPrefixesAndSets()
		{
			Services.ConfigParams["ON"] = "1";
			Services.ConfigParams["DOC.DMS_SYSTEM"] = "profile";

			// A plain key holds when set to "1", and "!" negates it.
			Assert.True(LoadConditionHelper.EvalConfigParamsCondition("ON", null, false));
			Assert.False(LoadConditionHelper.EvalConfigParamsCondition("!ON", null, false));
			Assert.False(LoadConditionHelper.EvalConfigParamsCondition("MISSING", null, false));
			// "?" makes an absent key count as true.
			Assert.True(LoadConditionHelper.EvalConfigParamsCondition("?MISSING", null, false));
			// "#" takes a set-qualified key and is true when that key has a value, here "profile",
			// and false when it is absent.
			Assert.True(LoadConditionHelper.EvalConfigParamsCondition("#DOC.DMS_SYSTEM", null, false));
			Assert.False(LoadConditionHelper.EvalConfigParamsCondition("#DOC.OTHER", null, false));
			// A token that cannot be split into set and key counts as false, even negated.
			Assert.False(LoadConditionHelper.EvalConfigParamsCondition("!.ON", null, false));
		}

		[Fact]
		public void ConfigParams_AnyAndAllModes()
		{
			Services.ConfigParams["ON"] = "1";

			// Tokens are split at ";": with Any one holding token is enough, with All every token
			// must hold.
			Assert.True(LoadConditionHelper.EvalConfigParamsCondition("MISSING; ON", "Any", false));
			Assert.False(LoadConditionHelper.EvalConfigParamsCondition("MISSING; ON", "All", false));
			// An unrecognized mode name still gives true, even though MISSING alone is false.
			Assert.True(LoadConditionHelper.EvalConfigParamsCondition("MISSING", "Unknown", false));
			// An empty condition is true.
			Assert.True(LoadConditionHelper.EvalConfigParamsCondition("", "All", false));
		}

		[Fact]
		public void Prerequisites_AskMsiForRelatedProducts()
		{
			const string upgradeCode = "{6E1B4B5A-2C1D-4F7A-9B64-0D1E2F3A4B5C}";

			// The upgrade code has no related product installed here, so the plain check is false
			// and its negation is true.
			Assert.False(LoadConditionHelper.EvalPrerequisitesCondition(upgradeCode, null, false));
			Assert.True(LoadConditionHelper.EvalPrerequisitesCondition("!" + upgradeCode, null, false));
			// A value that is not a GUID, when negated, is true under All.
			Assert.True(LoadConditionHelper.EvalPrerequisitesCondition("!not-a-guid", "All", false));
		}
	}
}
