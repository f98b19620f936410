using System;

namespace draderex.StaffPlanning.DataProvider.Common
{
	/// <summary>
	/// Must be implemented by an appropriate provider class.
	/// </summary>
	/// <remarks>
	/// This interface defines the methods to get and update resource information
	/// from one of the supported planning suites.
	/// </remarks>
	public interface IDataProvider
	{
		/// <summary>
		/// Collects the daily information records about staff resources.
		/// </summary>
		/// <param name="resourceId">Identifies the resource to work with.</param>
		/// <param name="infos">Out parameter for a list of collected information records.</param>
		void GetStaffResourceDailyInfos(Guid resourceId, string planpersons, string minfreekap, out StaffResourceDailyInfo[] infos);


		/// <summary>
		/// Saves the changes in the information about planned hours for a resource.
		/// </summary>
		/// <param name="resourceId">Identifies the resource to work with.</param>
		/// <param name="records">The requested information records to save.</param>
		/// <param name="message">A message that explains any error.</param>
		/// <returns>True in case of success, false if an error occurred.</returns>
		bool SaveStaffPlannedHours(Guid resourceId, StaffPlannedHoursInfo[] records,
			out StaffResourceDailyInfo[] modifiedInfos, out string message);

	}
}
