using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text.RegularExpressions;

using syneNor.CmdLineParser.Properties;

namespace syneNor.CmdLineParser
{
    /// <summary>
    /// Provide a default wrapper around a command line application for common use on Windows systems.
    /// </summary>
    public static class CmdLineApp
    {
        /// <summary>
        /// true if the <b>Start</b> method has been called, false if not
        /// </summary>
        private static bool _startCalled;

        /// <summary>
        /// The command line parser.
        /// </summary>
        private static CmdLine _parser = null;

        /// <summary>
        /// The parsed command line arguments.
        /// </summary>
        private static CmdLineArgs _cmdArgs = null;

        /// <summary>
        /// Specifies the command line application being wrapped.
        /// </summary>
        private static ICmdLineExec _cmdLineExec;

        /// <summary>
        /// Value of the <see cref="WaitForUser"/> property
        /// </summary>
        private static bool _waitForUser;

        /// <summary>
        /// Gets or sets a value indicating whether the user should be prompted to press a key when the application
        /// completes, so that any any output text can be read.
        /// </summary>
        /// <value><c>true</c> if the user should be prompted; otherwise, <c>false</c>.</value>
        public static bool WaitForUser
        {
            get
            {
                return _waitForUser;
            }
            set
            {
                _waitForUser = value;
            }
        }

        /// <summary>
        /// Start the specified command line application.
        /// </summary>
        /// <param name="cmdLineExec">The command line application.</param>
        /// <param name="commandLine">The command line.</param>
        /// <returns>On success the application's exit code is returned, else 1 for unknown error, 2 for IO error, 87 for invalid arguments.</returns>
        public static int Start(ICmdLineExec cmdLineExec, string commandLine)
        {
            return Start(cmdLineExec, commandLine, ParserMode.Strict);
        }

        /// <summary>
        /// Start the specified command line application.
        /// </summary>
        /// <param name="cmdLineExec">The command line application.</param>
        /// <param name="commandLine">The command line.</param>
        /// <param name="mode">The parsing mode.</param>
        /// <returns>On success the application's exit code is returned, else 1 for unknown error, 2 for IO error, 87 for invalid arguments.</returns>
        public static int Start(ICmdLineExec cmdLineExec, string commandLine, ParserMode mode)
        {
            // Start is not re-entrant: a nested call while a run is in progress is rejected,
            // because the parser, parsed arguments and wrapped application are held in static
            // fields shared by every caller.
            if (_startCalled)
            {
                throw new InvalidOperationException(Resources.CmdLineApp_AlreadyStarted);
            }

            try
            {
                // The flag is raised before the null check so that the outer finally always clears
                // it, including when the ArgumentNullException below is thrown.
                _startCalled = true;
                _cmdLineExec = cmdLineExec;

                if (_cmdLineExec == null)
                {
                    throw new System.ArgumentNullException(nameof(cmdLineExec));
                }

                // Both creating the parser and parsing sit in one try. If Create itself throws a
                // CmdLineParserException, _parser is still null when the help text is rendered in
                // the handler.
                try
                {
                    _parser = CmdLine.Create(_cmdLineExec.CmdLineConfig);
                    _cmdArgs = _parser.Parse(commandLine, mode);
                }
                catch (CmdLineParserException ex)
                {
                    // The failing command, when known, is passed on so the help shown covers that
                    // command; a null command renders the summary help for all commands.
                    Console.WriteLine(ex.Message + System.Environment.NewLine + _parser.RenderHelp(ex.Command));
                    // 87 is the Windows "invalid parameter" error code, so scripts can tell bad
                    // arguments apart from the general failure code 1.
                    return 87;  // Based on http://msdn.microsoft.com/en-us/library/ms681381.aspx
                }
                catch (Exception ex)
                {
                    Console.WriteLine(Resources.CmdLineApp_UnknownError + System.Environment.NewLine + ex.ToString());
                    return 1;
                }

                // Check for elevation required
                try
                {
                    // Elevation is checked only after a successful parse, because the flag comes
                    // from either the definition or the matched command.
                    if (_cmdArgs.ElevationRequired)
                    {
                        var identity = WindowsIdentity.GetCurrent();
                        var principal = new WindowsPrincipal(identity);
                        if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                        {
                            // The entry assembly is started again with the "runas" verb, which
                            // needs UseShellExecute set to true. The current process then returns
                            // 0 without waiting for the elevated copy, so that copy's exit code is
                            // never seen.
                            var branchFile = Assembly.GetEntryAssembly().Location;
                            var startInfo = new ProcessStartInfo(branchFile);
                            // Each original argument is quoted by the Windows rules, so that the
                            // new process receives the same arguments, including spaces, quotes
                            // and trailing backslashes.
                            startInfo.Arguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(QuoteArgument));
                            startInfo.UseShellExecute = true;
                            startInfo.Verb = "runas";
                            Process.Start(startInfo);
                            return 0;
                        }
                    }

                    // Order matters in the handlers below: ArgumentException and
                    // FileNotFoundException must come before Exception. A message alone is printed
                    // normally, and the full exception text is printed only under a debugger.
                    return _cmdLineExec.Exec(_cmdArgs);
                }
                catch (ApplicationException ex)
                {
                    if (!Debugger.IsAttached)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    else
                    {
                        Console.WriteLine(ex.ToString());
                    }

                    return 1;
                }
                catch (ArgumentException ex)
                {
                    if (!Debugger.IsAttached)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    else
                    {
                        Console.WriteLine(ex.ToString());
                    }

                    return 87;
                }
                catch (FileNotFoundException ex)
                {
                    if (!Debugger.IsAttached)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    else
                    {
                        Console.WriteLine(ex.ToString());
                    }

                    return 2;
                }
                catch (Exception ex)
                {
                    if (!Debugger.IsAttached)
                    {
                        Console.WriteLine(Resources.CmdLineApp_Error + Environment.NewLine + ex.Message);
                    }
                    else
                    {
                        Console.WriteLine(Resources.CmdLineApp_Error + Environment.NewLine + ex.ToString());
                    }

                    return 1;
                }
                finally
                {
                    // This runs on every path through the inner try, including the early return
                    // after elevation and each error return, so the console stays open under a
                    // debugger or when WaitForUser is set.
                    if (Debugger.IsAttached || _waitForUser)
                    {
                        Console.WriteLine(Environment.NewLine + Resources.CmdLineApp_PressAnyKey);
                        Console.ReadLine();
                    }
                }
            }
            finally
            {
                // The flag is reset in the outer finally so a later Start can run again after
                // success, failure or an exception thrown from here.
                _startCalled = false;
            }
        }

        /// <summary>
        /// Wraps an argument in double quotes by the Windows command-line rules: each quote is escaped and
        /// the backslashes before it, or before the closing quote, are doubled.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>The quoted argument.</returns>
        private static string QuoteArgument(string arg)
        {
            return string.Format(CultureInfo.InvariantCulture, "\"{0}\"", Regex.Replace(Regex.Replace(arg, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1"));
        }

        /// <summary>
        /// Renders a string containing the summary help for the configured commands and options.
        /// </summary>
        /// <returns>Summary help for the commands and options.</returns>
        /// <exception cref="InvalidOperationException">If the <b>RenderHelp</b> method was called whilst outside of the <b>Start</b> method.</exception>
        public static string RenderHelp()
        {
            return RenderHelp(null);
        }

        /// <summary>
        /// Renders a string containing detailed help for the specified command and options.
        /// </summary>
        /// <param name="command">The command to provide detailed help on; or null to provide all the summary help.</param>
        /// <returns>Detailed help for the command and options.</returns>
        /// <exception cref="InvalidOperationException">If the <b>RenderHelp</b> method was called whilst outside of the <b>Start</b> method.</exception>
        public static string RenderHelp(string command)
        {
            // Help can only be rendered while Start is running and after the parser was created,
            // for example from within ICmdLineExec.Exec.
            if (!_startCalled || _parser == null)
            {
                throw new InvalidOperationException(Resources.CmdLineApp_RenderHelpOutsideStart);
            }

            return _parser.RenderHelp(command);
        }
    }
}
