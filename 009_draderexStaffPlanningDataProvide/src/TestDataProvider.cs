using System;
using draderex.StaffPlanning.DataProvider.Common;

namespace draderex.StaffPlanning.DataProvider.Common
{
	/// <summary>
	/// A dummy data provider just for running tests.
	/// </summary>
	public class TestDataProvider : DataProviderBase, IDataProvider
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="TestDataProvider"></see> class.
		/// </summary>
		public TestDataProvider()
		{
		}

		/// <summary>
		/// Collects a test data set about staff resources.
		/// </summary>
		/// <param name="resourceId">Identifies the resource to work with.</param>
		/// <param name="infos">Out parameter for a list of collected information records.</param>
		public override void GetStaffResourceDailyInfos(Guid resourceId, string planpersons, string minfreekap, out StaffResourceDailyInfo[] infos)
		{
			// Seven slots are created but only the first two are filled. The other five keep
			// default values: null strings, DateTime.MinValue and zero TimeSpans.
			infos = new StaffResourceDailyInfo[7];

			infos[0].PersonnelNumber = "1000000000";
			infos[0].StartDate = new DateTime(2005, 5, 1);
			infos[0].Duration = new TimeSpan(1, 0, 0);
			// EndDate is derived rather than set, so it stays equal to StartDate plus Duration: 1
			// May 2005 00:00 plus one hour gives 1 May 2005 01:00.
			infos[0].EndDate = infos[0].StartDate + infos[0].Duration;
			infos[0].beforePlannedHours = new TimeSpan(8, 0, 0);
			infos[0].PlannedHours = new TimeSpan(0, 0, 0);
			infos[0].Status = "3";
			infos[0].OrderNumber = "0815-47110";
			infos[0].ResRecord = "10CAE9AC-B4C6-4CD0-8636-00043CC2B6A0";
			infos[0].Rank = "A";
			// StaffId joins personnel number, rank, date text and record ID. StartDate.ToString()
			// follows the current culture, so the same record can produce a different StaffId on
			// machines with different regional settings.
			infos[0].StaffId = infos[0].PersonnelNumber + infos[0].Rank + infos[0].StartDate.ToString() + infos[0].ResRecord;
			// Both records share the personnel number and order number but differ in rank, "A" and
			// "B", so their GroupName values stay distinct.
			infos[0].GroupName = infos[0].PersonnelNumber + infos[0].Rank + infos[0].OrderNumber;
			infos[0].GroupDescription = "Gesamt verfügbar (PZE)";
			infos[0].GroupMasterName = "Personalnummer " + infos[0].PersonnelNumber;

			infos[1].PersonnelNumber = "1000000000";
			infos[1].StartDate = new DateTime(2005, 5, 1);
			infos[1].Duration = new TimeSpan(1, 0, 0);
			infos[1].EndDate = infos[1].StartDate + infos[1].Duration;
			infos[1].beforePlannedHours = new TimeSpan(8, 0, 0);
			infos[1].PlannedHours = new TimeSpan(0, 0, 0);
			infos[1].Status = "2";
			infos[1].OrderNumber = "0815-47110";
			infos[1].ResRecord = "10CAE9AC-B4C6-4CD0-8636-00043CC2B6A1";
			infos[1].Rank = "B";
			infos[1].StaffId = infos[1].PersonnelNumber + infos[1].Rank + infos[1].StartDate.ToString() + infos[1].ResRecord;
			infos[1].GroupName = infos[1].PersonnelNumber + infos[1].Rank + infos[1].OrderNumber;
			infos[1].GroupDescription = "  belegt durch " + infos[1].OrderNumber;
			infos[1].GroupMasterName = "Personalnummer " + infos[1].PersonnelNumber;
		}

		/// <summary>
		/// Dummy method.
		/// </summary>
		/// <returns>Always false.</returns>
		public override bool SaveStaffPlannedHours(Guid resourceId, StaffPlannedHoursInfo[] records,
			out StaffResourceDailyInfo[] modifiedInfos, out string message)
		{
			// Out parameters must be assigned on every path. Callers receive null here, not an
			// empty array.
			modifiedInfos = null;
			message = "Cannot save changes on test data provider.";
			return false;
		}

	}
}
