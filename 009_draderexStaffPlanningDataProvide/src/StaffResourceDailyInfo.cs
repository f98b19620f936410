using System;

namespace draderex.StaffPlanning.DataProvider.Common
{
	/// <summary>
	/// Holds information about staff resource availability and planning data on a daily basis.
	/// </summary>
	public struct StaffResourceDailyInfo
	{
		/// <summary>
		/// Identifies the person/rank resource group the information refers to.
		/// </summary>
		public string StaffId;

		/// <summary>
		/// The employee's personnel number as defined in SAP.
		/// </summary>
		public string PersonnelNumber;

		/// <summary>
		/// Start of the period the information is about (midnight of a day).
		/// </summary>
		public DateTime StartDate;
		/// <summary>
		/// End of the period the information is about. (midnight of a day).
		/// </summary>
		public DateTime EndDate;
		/// <summary>
		/// Total period length (should equal EndDate - StartDate).
		/// </summary>
		public TimeSpan Duration;

		/// <summary>
		/// Specifies the group name (key) to be assigned to the information item when it is inserted to a
		/// resource data table (tblRessources) to display and schedule.
		/// </summary>
		public string GroupName;
		/// <summary>
		/// Specifies the group description (text) to be assigned to the information item when it is inserted to
		/// a resource data table (tblRessources) to display and schedule.
		/// </summary>
		public string GroupDescription;

		/// <summary>
		/// Planned hours available for the work group on that day (inactivity not yet deducted).
		/// </summary>
		public TimeSpan beforePlannedHours;

		/// <summary>Plan-hours</summary>
		/// <remarks>
		/// Currently planned hours if <see cref="StaffResourceDailyInfo.PersonnelNumber"></see>,
		/// zero otherwise. The value is manually editable in the Gantt Karte.
		/// </remarks>
		public TimeSpan PlannedHours;

		/// <summary>Avail-status</summary>
		/// <remarks>Availability status of the resource:
		///	0	=	Verfuegbar
		///	1	=	Ausfall
		///	2	=	belegt durch PP-Arbeitszeit
		///	3	=	Belegt mit IA-Booking
		///	9	=	Ausfall unbekufen (hidden)</remarks>
		public string Status;

		/// <summary>
		/// Network activity number currently defined in the work group, empty otherwise.
		/// </summary>
		public string OrderNumber;
		/// <summary>
		/// Resource data table (tblRessources) record ID.
		/// </summary>
		public string ResRecord;

		/// <summary>
		/// Personnel rank.
		/// </summary>
		public string Rank;

		/// <summary>
		/// Name of a master resource (sub-node in the Personal node of the Gantt Karte tree).
		/// </summary>
		public string GroupMasterName;

		/// <summary>
		/// Every field is assigned because a struct constructor must set all fields before it
		/// returns. Arguments are stored as given: nothing checks that duration equals endDate
		/// minus startDate, and strings may be null.
		/// </summary>
		public StaffResourceDailyInfo(string staffId, string personnelNumber, DateTime startDate, DateTime endDate, TimeSpan duration, string groupName,
		   string groupDescription, TimeSpan beforePlannedHours, TimeSpan plannedHours, string status, string orderNumber, string resRecord, string rank,
		   string groupMasterName)
		{
			StaffId = staffId;
			PersonnelNumber = personnelNumber;
			StartDate = startDate;
			EndDate = endDate;
			Duration = duration;
			GroupName = groupName;
			GroupDescription = groupDescription;
			// The parameter shares its name with the field, so "this." is needed here; without it
			// the parameter would assign to itself and the field would stay at its default.
			this.beforePlannedHours = beforePlannedHours;
			PlannedHours = plannedHours;
			// Status is stored as text, such as "0" to "3" or "9", not as a number, so callers
			// compare strings.
			Status = status;
			OrderNumber = orderNumber;
			ResRecord = resRecord;
			Rank = rank;
			GroupMasterName = groupMasterName;
		}
	}
}
