using System;

namespace draderex.StaffPlanning.DataProvider.Common
{
	/// <summary>
	/// Defines the interface and implements common methods to access and update the collected data items.
	/// </summary>
	public abstract class DataProviderBase : IDataProvider
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="DataProviderBase"></see> class.
		/// </summary>
		protected DataProviderBase()
		{
		}

		/// <summary>
		/// Collects the daily information records about staff resources.
		/// </summary>
		/// <param name="resourceId">Identifies the resource to work with.</param>
		/// <param name="infos">Out parameter for a list of collected information records.</param>
		public abstract void GetStaffResourceDailyInfos(Guid resourceId, string planpersons, string minfreekap, out StaffResourceDailyInfo[] infos);

		/// <summary>
		/// Saves the changes in the information about planned hours for a resource.
		/// </summary>
		/// <param name="resourceId">Identifies the resource to work with.</param>
		/// <param name="records">The requested information records to save.</param>
		/// <param name="message">A message that explains any error.</param>
		/// <returns>True in case of success, false if an error occurred.</returns>
		public abstract bool SaveStaffPlannedHours(Guid resourceId, StaffPlannedHoursInfo[] records,
			out StaffResourceDailyInfo[] modifiedInfos, out string message);

	}
}
