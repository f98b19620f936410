namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// This interface allows to provide alias addreses which are replaces with standard addresses 
	/// by the system before URL processing.
	/// </summary>
	[PlugInSingleInstance]

	public interface IAddressAliasDirectory : IPlugIn
	{
		/// <summary>
		/// Get the system address to a given raw address.
		/// </summary>
		/// <param name="address">The raw address.</param>
		/// <returns>true if an address was found; false otherwise</returns>
		bool CanGetAddress(string address);


		/// <summary>
		/// Get the system address to a given raw address.
		/// </summary>
		/// <param name="address">The raw address.</param>
		/// <returns>true if an address was found; false otherwise</returns>
		bool CanGetSystemIndependentAddress(string address);

		/// <summary>
		/// Gets the associated system address from a given raw address.
		/// </summary>
		/// <param name="address">The raw address.</param>
		/// <returns>A system address; null if no associated address exists</returns>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="address"/> is null address</exception>
		string GetAddress(string address);

		/// <summary>
		/// Gets the associated system independent address from a given raw address.
		/// </summary>
		/// <param name="address">The system independent raw address.</param>
		/// <returns>A system address; null if no associated address exists</returns>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="address"/> is null address</exception>
		string GetSystemIndependentAddress(string address);
	}
}
