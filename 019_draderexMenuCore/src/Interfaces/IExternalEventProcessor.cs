namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins to support processing of external event data according to the observer pattern.
	/// </summary>

	public interface IExternalEventProcessor : IPlugIn
	{
		/// <summary>	
		/// Desired processing of event data is called for each event.
		/// </summary>
		/// 
		/// <param name="eventData">The data for external event forming a string.</param>
		/// 
		/// <returns> true if the data has been altered; false for nothing has changed in the data</returns>
		bool ProcessEvent(ExternalEventData eventData);
	}
}
