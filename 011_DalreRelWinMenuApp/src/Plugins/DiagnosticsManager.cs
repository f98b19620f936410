/*
 * Central diagnostics plug-in that shows errors through the application's exception form, writes
 * log entries to System.Diagnostics.Trace and sends error reports by MAPI mail. The constructor
 * registers the instance as PlugIn.DiagnosticsManager and records the assembly name and version.
 * Register later adds the setup version from the session proxy, so entries written before Register
 * show "<not set>" for it. Every log entry goes through _WriteEntry, which prefixes application,
 * setup and Windows user details and swallows any failure.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRADEREX.Win32;
using DalreRel.Win.MenuApp.Development;
using DalreRel.Win.MenuApp.Resources;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using DalreRel.Tools.Network;
using System.Diagnostics;

namespace DalreRel.Win.MenuApp.Plugins
{
	class DiagnosticsManager : IDiagnosticsManager, IPlugIn, IPlugInManagerRegister
	{
		enum LogLevel
		{
			Information, Warning, Error
		}

		private string _applicationName;
		private string _setupInformation;

		/// <summary>
		/// Set from outside this class and read only by GetErrorMessage.
		/// </summary>
		internal static IAMSSession DRADEREXSession { private get; set; }

		public DiagnosticsManager()
		{
			PlugIn.DiagnosticsManager = this;
			AssemblyName an = Assembly.GetExecutingAssembly().GetName();
			_applicationName = string.Format("{0} / {1}", an.Name, an.Version);
		}

		public void Register(IPlugInManager plugInManager)
		{
			_setupInformation = PlugIn.DRADEREXSessionProxy.GetSetupVersion();
		}

		void IDiagnosticsManager.ShowError(string message, Exception exception)
		{
			App.ShowExceptionHandlingForm(message, exception);
		}

		void IDiagnosticsManager.ShowError(string message)
		{
			App.ShowExceptionHandlingForm(message, null);
		}

		void IDiagnosticsManager.ShowError(Exception exception)
		{
			App.ShowExceptionHandlingForm(null, exception);
		}

		void IDiagnosticsManager.LogInformation(string message)
		{
			_WriteEntry(message, LogLevel.Information);
		}

		void IDiagnosticsManager.LogWarning(string message)
		{
			_WriteEntry(message, LogLevel.Warning);
		}

		void IDiagnosticsManager.LogError(string message)
		{
			_WriteEntry(message, LogLevel.Error);
		}

		void IDiagnosticsManager.LogError(Exception exception)
		{
			var message = exception != null ? exception.ToString() : "<no exception available>";

			try
			{
				String stackTrace = null;
				if (PlugIn.DRADEREXSessionProxy != null && PlugIn.MdiParentForm != null)
				{
					// Off the UI thread, the call is re-run synchronously on the main form's
					// thread and this invocation returns. The stack trace is therefore read on
					// that thread, and the entry is written once.
					if (PlugIn.MdiParentForm.Form.InvokeRequired)
					{
						PlugIn.MdiParentForm.Form.Invoke(new Action<Exception>(((IDiagnosticsManager)this).LogError), exception);
						return;
					}
					stackTrace = PlugIn.DRADEREXSessionProxy.GetStackTrace();
				}
				// The session stack trace is appended after a blank line when available. A failure
				// while fetching it still leaves the exception text to be logged.
				if (!String.IsNullOrEmpty(stackTrace))
					message += Environment.NewLine + Environment.NewLine + stackTrace;
			}
			catch { }

			_WriteEntry(message, LogLevel.Error);
		}

		void IDiagnosticsManager.SendErrorMail(string recipient, string subject, string message, string[] attachmentFiles)
		{
			// A null or empty message throws. A null recipient falls back to the configured
			// error-report address, and a null subject falls back to the default report subject.
			if (string.IsNullOrEmpty(message))
				throw new ArgumentNullException("message");

			recipient = recipient ?? PlugIn.DRADEREXSessionProxy.Parameters.ErrorReportsEMail;
			subject = subject ?? Strings.draderex_Error_Report;

			// Attachment paths are joined with ";"; a null or empty array passes null.
			var attachments = attachmentFiles != null && attachmentFiles.Any() ? String.Join(";", attachmentFiles) : null;

			IEmail2 mail = new Email();
			try
			{
				mail.SendMAPI(null, recipient, null, null, subject, message, attachments, true);
			}
			catch (Exception exception)
			{
				// Only the cancellation COM error noted below is ignored. Every other failure is
				// wrapped in an ApplicationException with a localized prefix, keeping the original
				// as the inner exception.
				if (!(exception is System.Runtime.InteropServices.COMException) ||
					((System.Runtime.InteropServices.COMException)exception).ErrorCode != unchecked((int)0x800704C7))
					// ERROR_CANCELLED
					throw new ApplicationException(Strings.Sending_error_report_failed_ +
						Environment.NewLine + exception.Message, exception);
			}
		}

		string IDiagnosticsManager.GetErrorMessage(Exception exception)
		{
			return ExceptionHandlerHelper.GetErrorMessage(DRADEREXSession, exception);
		}

		string IDiagnosticsManager.CreateErrorReport(string errorMessage)
		{
			return ExceptionHandlerHelper.CreateErrorReport(errorMessage);
		}

		void IDiagnosticsManager.WriteToErrorLog(string message)
		{
			ExceptionHandlerHelper.WriteToErrorLog(message);
		}

		private void _WriteEntry(string message, LogLevel level)
		{
			try
			{
				// The short format is used only when both header fields are null; otherwise a
				// missing value shows as "<not set>".
				if (_applicationName == null && _setupInformation == null)
				{
					message = string.Format("draderex.Menu (Version: {0} / User: {1}):\r\n\r\n{2}",
						Assembly.GetExecutingAssembly().GetName().Version,
						Environment.UserName, message);
				} else
				{
					message = string.Format("Application: {0}\r\nSetup: {1}\r\nWindows User: {2}\r\n\r\nLogged Information:\r\n{3}",
							_applicationName ?? "<not set>",
							_setupInformation ?? "<not set>",
							Environment.UserName, message);
				}


				// Levels outside the enum's named values are traced as information.
				switch (level)
				{
					case LogLevel.Error:
						Trace.TraceError(message);
						break;
					case LogLevel.Warning:
						Trace.TraceWarning(message);
						break;
					case LogLevel.Information:
					default:
						Trace.TraceInformation(message);
						break;
				}
			}
			catch
			{
			}
		}

	}
}
