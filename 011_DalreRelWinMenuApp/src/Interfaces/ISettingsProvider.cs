/*
 * Declares a plug-in contract, marked PlugInSingleInstance, that exposes local and common settings
 * stores along with save and load operations.
 */
using System.Xml.Serialization;

using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Interfaces
{
	[PlugInSingleInstance]
	internal interface ISettingsProvider : IPlugIn
	{
		LocalSettingsStore	LocalSettings	{ get; }
		CommonSettingsStore	CommonSettings	{ get; }

		void				Save			();
		void				Load			();
	}
}
