using System;

namespace draderex.StaffPlanning.DataProvider.Common
{
    /// <summary>
    /// Holds information about planned hours of staff resources.
    /// </summary>
    public struct StaffPlannedHoursInfo
    {
        /// <summary>
        /// Start of the planning period the planned hours are assigned to.
        /// </summary>
        public DateTime StartDate;

        /// <summary>
        /// Identifies the employee to whom the planned hours are assigned.
        /// </summary>
        public string PersonnelNumber;

        /// <summary>
        /// The currently planned hours.
        /// </summary>
        public TimeSpan PlannedHours;

        /// <summary>
        /// The planned hours last saved to the Staff Planning database
        /// </summary>
        public TimeSpan PlannedHoursLastSaved;

        /// <summary>
        /// The current and last saved hours are kept side by side so a data source can compare them
        /// before saving. Nothing here checks that the two differ or that the personnel number is
        /// set.
        /// </summary>
        public StaffPlannedHoursInfo(DateTime startDate, string personnelNumber, TimeSpan plannedHours,
            TimeSpan plannedHoursLastSaved)
        {
            // StartDate is stored as passed; any time of day it carries is kept.
            StartDate = startDate;
            PersonnelNumber = personnelNumber;
            PlannedHours = plannedHours;
            PlannedHoursLastSaved = plannedHoursLastSaved;
        }
    }
}
