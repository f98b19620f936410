using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalreRel.Win.MenuApp.Interfaces
{
	/// <summary>
	/// Wrapper class for <see cref="Properties.Settings"/> object
	/// </summary>
	class LocalSettingsStore
	{
		/// <summary>
		/// Every property reads and writes straight through to this object; nothing is cached or
		/// saved here, so persisting is left to the owner of the settings.
		/// </summary>
		private Properties.Settings _settings;

		/// <summary>
		/// Object Constructor
		/// </summary>
		/// <param name="settings">
		/// Object implementing properties represented by <see cref="Properties.Settings"/>
		/// </param>
		internal LocalSettingsStore(Properties.Settings settings)
		{
			// The settings object is stored as passed; a null here surfaces only on first property
			// access.
			_settings = settings;
		}

		/// <summary>
		/// Main form location set
		/// </summary>
		public bool MainForm_LocationSet
		{
			// The Set flags tell whether the paired Location and Size values were ever stored and
			// should be applied.
			get { return _settings.MainForm_LocationSet; }
			set { _settings.MainForm_LocationSet = value; }
		}

		/// <summary>
		/// Main form location
		/// </summary>
		public Point MainForm_Location
		{
			get { return _settings.MainForm_Location; }
			set { _settings.MainForm_Location = value; }
		}

		/// <summary>
		/// Main form size set
		/// </summary>
		public bool MainForm_SizeSet
		{
			get { return _settings.MainForm_SizeSet; }
			set { _settings.MainForm_SizeSet = value; }
		}

		/// <summary>
		/// Main form size
		/// </summary>
		public Size MainForm_Size
		{
			get { return _settings.MainForm_Size; }
			set { _settings.MainForm_Size = value; }
		}

		/// <summary>
		/// Main form window state
		/// </summary>
		public FormWindowState MainForm_WindowState
		{
			get { return _settings.MainForm_WindowState; }
			set { _settings.MainForm_WindowState = value; }
		}

		/// <summary>
		/// Zoom level for new browser windows
		/// </summary>
		public int BrowserForm_Zoom
		{
			get { return _settings.BrowserForm_Zoom; }
			set { _settings.BrowserForm_Zoom = value; }
		}
	}
}
