/*
 * Handles the external "quitonfatalerror" event by showing a modal error dialog and then ending
 * the process. After the dialog closes, it starts a separate cmd process that waits 10 seconds and
 * force-kills this process by ID. It then marks the session as exiting and closes the main form,
 * so the kill runs whether or not closing completes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using DalreRel.Win.MenuApp.Development;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;

namespace DalreRel.Win.MenuApp.Plugins
{
	class FatalErrorShutdownProcessor : IExternalEventProcessor, IPlugIn
	{
		bool IExternalEventProcessor.ProcessEvent(ExternalEventData eventData)
		{
			// Other events return true without any action; the fatal event returns false.
			if (!eventData.Event.Equals("quitonfatalerror", StringComparison.InvariantCultureIgnoreCase))
				return true;

			var message = _CreateMessageFromQuitOnFatalError(eventData);

			var dlg = new ExceptionHandlingForm(MessageBoxButtons.OK, message, true);
			dlg.ShowDialog();

			var pid = Process.GetCurrentProcess().Id;
			var processStartInfo = new ProcessStartInfo()
			{
				FileName = "cmd",
				Arguments = string.Format("/c echo Shutting down draderex.erp with process id {0} due to an unrecoverable error. && timeout /t 10 /nobreak && taskkill /pid {1} /f", pid, pid),
				UseShellExecute = true
			};
			Process.Start(processStartInfo);

			PlugIn.DRADEREXSessionProxy.IsExiting = true;
			(PlugIn.MdiParentForm as Form)?.Close();

			return false;
		}

		private string _CreateMessageFromQuitOnFatalError(ExternalEventData eventData)
		{
			var code = (string)eventData["code"];
			var msg = (string)eventData["message"];
			var details = (string)eventData["details"];

			var message = string.Format(Resources.Strings.FromQuitOnFatalError_Message, code, msg);
			// Code and message fill the localized template, and non-blank details follow after a
			// blank line.
			if (!string.IsNullOrWhiteSpace(details))
				message += "\r\n\r\n" + details;

			return message;
		}
	}
}
