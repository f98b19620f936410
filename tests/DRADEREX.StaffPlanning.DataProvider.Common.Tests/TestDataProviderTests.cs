/*
 * Checks the fixed behaviour of TestDataProvider through IDataProvider: reading daily infos yields
 * two known records in a seven-slot array, and saving is always refused.
 */
using System;
using draderex.StaffPlanning.DataProvider.Common;
using Xunit;

namespace DRADEREX.StaffPlanning.DataProvider.Common.Tests
{
	public class TestDataProviderTests
	{
		[Fact]
		public void GetStaffResourceDailyInfos_ReturnsTheTwoTestRecordsInSevenSlots()
		{
			IDataProvider provider = new TestDataProvider();
			provider.GetStaffResourceDailyInfos(Guid.NewGuid(), "1", "0", out StaffResourceDailyInfo[] infos);

			Assert.Equal(7, infos.Length);
			Assert.Equal("1000000000", infos[0].PersonnelNumber);
			Assert.Equal(new DateTime(2005, 5, 1, 1, 0, 0), infos[0].EndDate);
			Assert.Equal("3", infos[0].Status);
			Assert.Equal("2", infos[1].Status);
			Assert.NotEqual(infos[0].GroupName, infos[1].GroupName);
			Assert.Equal("Personalnummer 1000000000", infos[1].GroupMasterName);
			// Slots after the first two hold no record data.
			Assert.Null(infos[2].PersonnelNumber);
		}

		[Fact]
		public void SaveStaffPlannedHours_IsRefusedWithItsMessage()
		{
			IDataProvider provider = new TestDataProvider();
			// Even an empty list is refused, with no modified infos returned.
			bool saved = provider.SaveStaffPlannedHours(Guid.NewGuid(), new StaffPlannedHoursInfo[0], out StaffResourceDailyInfo[] modified, out string message);

			Assert.False(saved);
			Assert.Null(modified);
			Assert.Equal("Cannot save changes on test data provider.", message);
		}
	}
}
