/*
 * Builds the diagnostic text that goes into error reports and writes messages to a per-user daily
 * log file. GetErrorMessage turns an exception, plus the session's call stack when it can be read,
 * into a message. CreateErrorReport puts system, backend and process details in front of that
 * message, and the interview form uses the result as the body of the report. Every session value
 * is read through DRADEREXSessionProxy and falls back to "n/a" or a default when the proxy is
 * null. Failures while gathering details are caught and turned into text, so building a report or
 * writing the log does not throw to the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Linq;
using static draderex.Menu.Core.Foundation.PlugIn;
using DRADEREX.Win32;

namespace DalreRel.Win.MenuApp
{
    /// <summary>
    /// Provides helper functions to handle exceptions.
    /// </summary>
    internal static class ExceptionHandlerHelper
    {
        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <param name="draderexSession">the draderex session</param>
        /// <param name="exception">the exception</param>
        internal static string GetErrorMessage(IAMSSession draderexSession, Exception exception)
        {
            // A null exception still gives a usable message: this placeholder becomes the first
            // part of the result.
            string result = exception != null ? exception.ToString() : "<no exception available>";
            try
            {
                if (draderexSession != null)
                {
                    // The call stack is added only when it is non-empty, after one blank line. An
                    // exception from GetCallStack is caught below, and its message is appended in
                    // place of the stack.
                    string callStack = draderexSession.GetCallStack();
                    if (!string.IsNullOrEmpty(callStack))
                    {
                        result = result + Environment.NewLine + Environment.NewLine + callStack;
                    }
                }
            }
            catch (Exception ex)
            {
                result = result + Environment.NewLine + Environment.NewLine + "VO Call Stack not available. Message: " + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Used for Win32 user handle resources.
        /// </summary>
        /// <param name="hProcess">Process handle</param>
        /// <param name="uiFlags">Specifies the GDI or USER object to be counted. If this parameter is 0, the GetGuiResources function counts the GDI objects.</param>
        [DllImport("User32", EntryPoint = "GetGuiResources")]
        static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        /// <summary>
        /// Creates an error report.
        /// </summary>
        /// <param name="errorMessage">the exception message</param>
        /// <returns>an error report</returns>
        internal static string CreateErrorReport(string errorMessage)
        {
            // DRADEREXSessionProxy comes from the static import of PlugIn. Each session-based line
            // checks it for null and prints "n/a" instead, so a report can still be built before a
            // session exists.
            string setupVersion = DRADEREXSessionProxy != null ? DRADEREXSessionProxy.GetSetupVersion() : "n/a";
            string errorReport = string.Empty;
            errorReport += "System Info:\r\n";
            errorReport += "============\r\n";
            errorReport += "draderex.Client Setup:     " + setupVersion + "\r\n";
            errorReport += "\r\n";
            // The null-conditional means a missing version prints an empty value rather than
            // throwing.
            errorReport += "draderex.Menu Version:     " + Assembly.GetExecutingAssembly().GetName().Version?.ToString() + "\r\n";
            // The file date has its own try, so an inaccessible executable records the error
            // message on that line and the rest of the report continues.
            try
            {
                errorReport += "draderex.Menu Date:        " + new FileInfo(Application.ExecutablePath).CreationTime.ToString() + "\r\n";
            }
            catch (Exception ex)
            {
                errorReport += "draderex.Menu Date:        Unknown (" + ex.Message + ")\r\n";
            }
            errorReport += "\r\n";
            errorReport += "draderex.Backend Path:     " + (DRADEREXSessionProxy != null && DRADEREXSessionProxy.Backend != null ? DRADEREXSessionProxy.Backend.BinPath : "n/a") + "\r\n";
            errorReport += "draderex.Backend Version:  " + (DRADEREXSessionProxy != null ? DRADEREXSessionProxy.Version.ToString() : "n/a") + "\r\n";
            errorReport += "draderex.Backend Client:   " + (DRADEREXSessionProxy != null && DRADEREXSessionProxy.Client != null ? DRADEREXSessionProxy.Client.Id.ToString() : "n/a") + "\r\n";
            errorReport += "draderex.Backend UserName: " + (DRADEREXSessionProxy != null ? DRADEREXSessionProxy.UserName : "n/a") + "\r\n";
            errorReport += "draderex.Backend Lcid:     " + (DRADEREXSessionProxy != null ? DRADEREXSessionProxy.Lcid.ToString() : "n/a") + "\r\n";
            // Any exception inside this block skips the remaining process lines and appends the
            // notice in the catch. Lines already added before the failure stay in the report.
            try
            {
                // The using block disposes the Process object even if one of the lines below
                // throws.
                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    errorReport += "\r\n";
                    errorReport += "Process WorkingSet:               " + FormatMemory(currentProcess.WorkingSet64) + "\r\n";
                    errorReport += "Process PeakWorkingSet:           " + FormatMemory(currentProcess.PeakWorkingSet64) + "\r\n";
                    errorReport += "\r\n";
                    errorReport += "Process PrivateMemorySize:        " + FormatMemory(currentProcess.PrivateMemorySize64) + "\r\n";
                    errorReport += "Process VirtualMemorySize:        " + FormatMemory(currentProcess.VirtualMemorySize64) + "\r\n";
                    errorReport += "Process PagedMemorySize:          " + FormatMemory(currentProcess.PagedMemorySize64) + "\r\n";
                    errorReport += "Process PagedSystemMemorySize:    " + FormatMemory(currentProcess.PagedSystemMemorySize64) + "\r\n";
                    errorReport += "Process NonpagedSystemMemorySize: " + FormatMemory(currentProcess.NonpagedSystemMemorySize64) + "\r\n";
                    errorReport += "\r\n";
                    errorReport += "Process PeakVirtualMemorySize:    " + FormatMemory(currentProcess.PeakVirtualMemorySize64) + "\r\n";
                    errorReport += "Process PeakPagedMemorySize:      " + FormatMemory(currentProcess.PeakPagedMemorySize64) + "\r\n";
                    errorReport += "\r\n";
                    errorReport += "Process HandleCount:               " + currentProcess.HandleCount + "\r\n";
                    // For GetGuiResources, flag 0 counts GDI objects and flag 1 counts USER
                    // objects of the process.
                    errorReport += "Process GdiHandleCount:            " + GetGuiResources(currentProcess.Handle, 0) + "\r\n";
                    errorReport += "Process UserHandleCount:           " + GetGuiResources(currentProcess.Handle, 1) + "\r\n";
                    errorReport += "\r\n";
                    errorReport += "Modules:\r\n";
                    // Modules is a non-generic collection, so OfType is needed before LINQ can
                    // sort it. Sorting by file path gives the same order in every report.
                    foreach (ProcessModule module in currentProcess.Modules.OfType<ProcessModule>().OrderBy(pm => pm.FileName))
                    {
                        errorReport += FormatModule(module) + "\r\n";
                    }

                    errorReport += "\r\n";
                    errorReport += "Assemblies:\r\n";
                    // Assemblies are sorted by Location so that reports can be compared line by
                    // line.
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.Location))
                    {
                        errorReport += FormatAssembly(assembly) + "\r\n";
                    }
                }
            }
            catch
            {
                // not important
                errorReport += "\r\nProcess information not available.\r\n";
            }
            // The caller's error message always comes last, after two blank lines and its own
            // heading.
            errorReport += "\r\n\r\n";
            errorReport += "Exception:\r\n";
            errorReport += "==========\r\n";
            errorReport += errorMessage;
            return errorReport;
        }

        /// <summary>
        /// Formats the memory.
        /// </summary>
        /// <param name="memory">the memory (bytes)</param>
        private static string FormatMemory(long memory)
        {
            // Bytes are converted to MB with two decimals, right-aligned in 8 characters, and
            // followed by the raw byte count. For example, 1572864 gives "     1.5MB (1572864)",
            // with the decimal separator taken from the current culture.
            return string.Format("{0,8}MB ({1})", Math.Round((decimal)memory / 1048576m, 2), memory);
        }

        /// <summary>
        /// Formats the module.
        /// </summary>
        /// <param name="module">the module</param>
        private static string FormatModule(ProcessModule module)
        {
            // Unlike FormatMemory, the MB value here is neither rounded nor padded.
            return string.Format("{0} - {1} - {2} - {3}MB ({4})", module.ModuleName, module.FileName, module.FileVersionInfo.FileVersion, (decimal)module.ModuleMemorySize / 1048576m, module.ModuleMemorySize);
        }

        /// <summary>
        /// Formats the assembly.
        /// </summary>
        /// <param name="assembly">the assembly</param>
        private static string FormatAssembly(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            // FileVersion is read from the assembly file on disk, so it can differ from the
            // assembly version in name.Version.
            return string.Format("{0} - {1} - {2} - {3}", name.Name, assembly.Location, name.Version, FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion);
        }

        /// <summary>
        /// Logs the error.
        /// </summary>
        /// <param name="message">the message</param>
        internal static void WriteToErrorLog(string message)
        {
            // The whole write is wrapped so that a missing folder or a locked file is silently
            // ignored and logging never throws.
            try
            {
                // The log goes to the user's temp folder unless the backend has a bin path.
                string errorLogPath = Environment.ExpandEnvironmentVariables("%temp%");
                string userName = Environment.UserName;
                if (DRADEREXSessionProxy != null)
                {
                    var backend = DRADEREXSessionProxy.Backend;
                    if (backend != null && !string.IsNullOrEmpty(backend.BinPath))
                    {
                        // With a backend, the log goes to a folder named err next to BinPath,
                        // resolved through "..".
                        errorLogPath = Path.Combine(backend.BinPath, "..\\err\\");
                    }
                    // The session user name wins, and the Windows user name is kept only when it
                    // is null.
                    userName = DRADEREXSessionProxy.UserName ?? userName;
                }
                // The file name holds the current date and the user name, so there is one file per
                // user per day. StreamWriter opens it with append set to true, so each entry is
                // added to the end.
                string path = Path.Combine(errorLogPath, string.Format("EC_{0:yyyyMMdd}_{1}.LOG", DateTime.Now, userName));
                using (StreamWriter writer = new StreamWriter(path, true))
                {
                    writer.WriteLine("------------------------------");
                    writer.WriteLine("Logged at: " + DateTime.Now.ToString());
                    writer.WriteLine();
                    writer.WriteLine(message);
                    writer.WriteLine("------------------------------");
                    writer.WriteLine();
                    writer.Flush();
                }
            }
            catch
            {
                // nop
            }
        }
    }
}
