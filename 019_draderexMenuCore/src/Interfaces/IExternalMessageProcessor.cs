using System;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for plug ins to support processing of external event data according to the observer pattern.
	/// </summary>

	public interface IExternalMessageProcessor : IPlugIn
	{
		/// <summary>	
		/// Desired processing of event data is called for each event.
		/// </summary>
		/// 
		/// <param name="pHandle">Identifies the sender of the message</param>
		/// <param name="message">message data</param>
		/// 
		/// <returns>true if the message was accepted at all; false otherwise</returns>
		bool ProcessExternalEvent(IntPtr pHandle, ExternalEventData message);
	}
}
