using System;
using DalreRel.Win.MenuApp.MdiManager;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Interfaces
{
	/// <summary>
	/// Holder class for common client settings
	/// </summary>
	class CommonSettingsStore
	{
		/// <summary>
		/// Object Constructor
		/// </summary>
		public CommonSettingsStore()
		{
		}

		/// <summary>
		/// Show notification for new instant messages in tray
		/// </summary>
		public bool MainForm_MessageShowNotificationInTray { get; set; }

		/// <summary>
		/// Run multiple applications as a terminal
		/// </summary>
		public bool MainForm_RunAsTerminal { get; set; }

		/// <summary>
		/// Startup minimized
		/// </summary>
		public bool MainForm_StartupMinimized { get; set; }

		/// <summary>
		/// Minimize in tray
		/// </summary>
		public bool MainForm_MinimizeInTray { get; set; }

		/// <summary>
		/// Number of seconds between polls for new instant messages
		/// </summary>
		public int MainForm_MessagePollInterval { get; set; }

		/// <summary>
		/// Restore tool windows when restoring last workspace
		/// </summary>
		public bool MainForm_Workspace_StartupRestoreToolWindows { get; set; }

		/// <summary>
		/// Serialized mdi manager workspace settings
		/// Defaults to Empty string
		/// </summary>
		public String MainForm_Workspace_LoadFromFile { get; set; }

		/// <summary>
		/// Browser form startup configuration
		/// </summary>
		public StartupBrowserLoadOptions BrowserForm_StartupBrowserLoadOptions { get; set; }

		/// <summary>
		/// ClickBehavior
		/// </summary>
		public ClickBehavior BrowserForm_DefaultClickBehavior { get; set; }

		/// <summary>
		/// Reuse service window on follow URL
		/// </summary>
		public bool BrowserForm_ReuseServiceWindowOnLink { get; set; }

		/// <summary>
		/// List of last used services
		/// </summary>
		public LRUServiceList BrowserForm_LastUsedServiceList { get; set; }

		/// <summary>
		/// Maximum number of LRU services in the list
		/// </summary>
		public int BrowserForm_LastUsedServiceListCount { get; set; }
	}
}
