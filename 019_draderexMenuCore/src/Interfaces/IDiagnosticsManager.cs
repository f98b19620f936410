using System;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for the plugged diagnostics manager. The diagnostics manager drops error reports automatically.
	/// </summary>
	[PlugInSingleInstance]
	public interface IDiagnosticsManager : IPlugIn
	{
		/// <summary>	
		/// Shows an exception dialog window with a custom error message.
		/// </summary>
		/// <param name="message">An additional error message.</param>
		/// <param name="exception">An instance of an exception.</param>
		void ShowError(string message, Exception exception);

		/// <summary>	
		/// Shows an exception dialog window with a custom error message.
		/// </summary>
		/// <param name="message">An additional error message.</param>
		void ShowError(string message);

		/// <summary>	
		/// Shows an exception dialog window with a custom error message.
		/// </summary>
		/// <param name="exception">An instance of an exception.</param>
		void ShowError(Exception exception);

		/// <summary>
		/// Logs an informational message.
		/// </summary>
		/// <param name="message">An informational message. This message is displayed in the clients trace view when running in develop mode.</param>
		void LogInformation(string message);

		/// <summary>
		/// Logs a warning message.
		/// </summary>
		/// <param name="message">A warning message. This message is displayed in the clients trace view when running in develop mode.</param>
		void LogWarning(string message);

		/// <summary>
		/// Logs an error message.
		/// </summary>
		/// <param name="message">An error message. This message is displayed in the clients trace view when running in develop mode.</param>
		void LogError(string message);

		/// <summary>
		/// Logs an exception.
		/// </summary>
		/// <param name="exception">An instance of an exception. This message is displayed in the clients trace view when running in develop mode.</param>
		void LogError(Exception exception);

		/// <summary>
		/// Sends an error eMail to a given recipient and adds the given attachment files. <BR/>
		/// This method blocks until the mail has been sent.
		/// </summary>
		/// <param name="recipient">The e-Mail address of the recipient.</param>
		/// <param name="subject">The subject of the e-Mail message.</param>
		/// <param name="message">The e-Mail message body text.</param>
		/// <param name="attachmentFiles">Array of files to attach.</param>
		void SendErrorMail(string recipient, string subject, string message, string[] attachmentFiles);

		/// <summary>
		/// returns an error message for a given exeption
		/// </summary>
		/// <param name="exception">a given exeption</param>
		/// <returns>an error message</returns>
		string GetErrorMessage(Exception exception);

		/// <summary>
		/// creates a complete error report for a given error message. <BR/>
		/// The report are located in directories with the name of the normative and reporter eMail addresses in the draderex directory.
		/// </summary>
		/// <param name="errorMessage">a given error message</param>
		/// <returns>the complete path and file name of the file with which the error was reported</returns>
		string CreateErrorReport(string errorMessage);

		/// <summary>
		/// puts message line in the draderex.log file
		/// </summary>
		/// <param name="message">text for message line</param>
		void WriteToErrorLog(string message);
	}
}
