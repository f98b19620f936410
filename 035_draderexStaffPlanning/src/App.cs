using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using System.Text;
using DRADEREX.Win32;

namespace draderex.StaffPlanning
{
	/// <summary>
	///		Summary description for App.
	///	</summary>
	internal sealed class App: IDisposable, IMessageFilter
	{
		private static bool exceptionCanRetry = true;	// if True, show the retry button in the thread exception dialog window
		private static ResourceManager _resources;
		private static string _appPath;
		private static App _appInst;
		private static DRADEREXSession _draderexSession = null;

		/// <summary>The main entry point for the application.</summary>
		[STAThread]
		private static void Main(string[] args)
		{
			// Initialize OLE so that we can display the common dialog box
			Application.OleRequired();

			// Use the same culture for the user interface as for string comparison
			Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.Name = "GUI Thread";	// useful info for OnThreadException()

			// Get resources manager
			_resources = new ResourceManager("draderex.StaffPlanning.WinForms.resources.App", Assembly.GetExecutingAssembly());
			// Parse command line arguments
			ArrayList positionalArgs = new ArrayList(args.Length);
			// Collects switches other than apppath, still with their leading '-' or '/', for the
			// session command line built below.
			ArrayList switchArgs = new ArrayList();
			for (int argCount = args.Length, i=0; i < argCount; i++)
			{
				String arg = args[i];
				// An argument starting with a single quote has its first and last characters
				// dropped, whatever the last one is.
				if (arg[0] == '\'')
				{
					arg = arg.Substring(1, arg.Length - 2);	// strip the outer single quotes if any
				}
				if (arg[0] == '-' || arg[0] == '/')
				{	// see whether this argument is applicable to this module
					string s = arg.Substring(1).Trim().ToLower();
					if (s != string.Empty)
					{
						// The search for '=' starts at index 1, so a switch that is only "=" keeps
						// its text and is not treated as apppath.
						int separatorIndex = s.IndexOf('=', 1);
						if (separatorIndex >= 0)
							s = s.Substring(0, separatorIndex);

						if (s == "apppath")
						{
							// The value starts two characters past '=' because s had the leading
							// switch character removed, so separatorIndex + 1 in s is separatorIndex + 2 in arg; with no
							// '=' (separatorIndex is -1) this reads from the second character on.
							if (arg.Length > separatorIndex + 2)
							{
								arg = arg.Substring(separatorIndex + 2).Trim();
								int l = arg.Length;
								if (arg[0] == '\'' || arg[0] == '"')
								{
									// Quotes are removed only when the value starts and ends with
									// the same quote character.
									if (arg[l-1] == arg[0])
									{
										arg = arg.Substring(1, l - 2).Trim();
									}
								}

								try
								{
									_appPath = new DirectoryInfo(arg).FullName;
								}
								catch (Exception e)
								{
									MessageBox.Show(String.Format(_resources.GetString("Invalid appPath parameter specified. \"{0}\" is not a valid path."), arg) + "\n" + e.Message,
													Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
									// An unusable install path stops startup before any session is
									// created.
									return;
								}
							}
						}
						else
						{
							switchArgs.Add(arg);
						}
					}
				}
				else
				{
					positionalArgs.Add(arg);
				}
			}
			
			// The constructor creates the shared session, so _draderexSession is only usable inside
			// this block; Dispose sets it back to null.
			using (_appInst = new App())
			{	// Setup the DRADEREXSession object for later logon into draderex
				string user = string.Empty;
				int mandant = 0;
				// Convert commandline to a string that is compatible to InitializeExternalApplication API
				StringBuilder line = new StringBuilder();
				foreach (string s in switchArgs)
				{
					// Switches use ':' for values, unlike apppath which uses '='; the key is kept
					// with its colon so "user:" and "u:" can be matched directly.
					string switchName = s.Substring(1).ToLower(CultureInfo.InvariantCulture);
					int separatorIndex = switchName.IndexOf(':');
					if (separatorIndex >= 0)
					{
						switchName = switchName.Substring(0, separatorIndex+1);
					}
					switch(switchName)
					{
					case "user:":
					case "u:":
						// separatorIndex counts from switchName, which lacks the switch character, so separatorIndex + 2 is the
						// first character after the colon in s.
						user =	s.Substring(separatorIndex + 2);
						break;
					case "mand:":
					case "m:":
						double mandantValue;
						// Parsed as double with integer style and then cast, so "-m:12" gives
						// mandant 12; a value that does not parse leaves mandant at 0.
						if (double.TryParse(s.Substring(separatorIndex + 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out mandantValue))
						{
							mandant = (int)mandantValue;
						}
						break;
					case "help":
					case "?":
					case "h":
						// Help is passed to the session instead of opening the main form, and
						// startup ends here.
						_draderexSession.Open(_appPath, "/?");
						return;
					default:
						break;
					}
					// Every switch, recognised or not, is passed on unchanged to the session
					// command line.
					line.Append(s);
					line.Append(' ');
				}
				// open the session and logon to the server
				if (_draderexSession.Open(_appPath, line.ToString().TrimEnd()) && _draderexSession.Logon(mandant, user, false))
				{
					if (_draderexSession.IsLoggedIn)
					{
						// Culture is taken from the session only after logon, so the earlier
						// resource lookups used the thread's original culture.
						Thread.CurrentThread.CurrentCulture = DRADEREXSession.Culture;
						Thread.CurrentThread.CurrentUICulture = DRADEREXSession.Culture;
						Application.Run(new MainForm(positionalArgs));
						return;
					}
				}
				else
				{
					string s = _draderexSession.GetLastErrorMessage();
					MessageBox.Show(s, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private App()
		{
			// Initialize the ThreadException Handler
			if (!Debugger.IsAttached)
			{
				// With a debugger attached the handler is not installed, so exceptions reach the
				// debugger instead of the dialog.
				Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
			}
			if (_draderexSession == null)
			{
				_draderexSession = new DRADEREXSession();
				// Translate the DRADEREX commands for all the child forms
				Application.AddMessageFilter(this);
			}
		}

		void IDisposable.Dispose()
		{
			if (_draderexSession != null)
			{
				Application.RemoveMessageFilter(this);
				((IDisposable)_draderexSession).Dispose();
				_draderexSession = null;
			}
		}

		/// <summary>Returns the resources instance for the application.</summary>
		internal static ResourceManager ResourceManager
		{ get { return _resources; } }

		
		/// <summary>
		/// This is the callback function in case the ThreadException
		/// is handled via the ThreadException handler. We show an
		/// error box with just basic information, or the entire call-stack
		/// in case we are in break mode.
		/// </summary>
		/// <param name="sender">The Thread where the exception occurred (unused).</param>
		/// <param name="e">Throws an Exception to control the default handling.</param>
		internal static void OnThreadException(object sender, ThreadExceptionEventArgs e)
		{
			DialogResult dr = DialogResult.Ignore;
			try
			{
				if(e.Exception is NotImplementedException)
				{ // Ignore this kind of exception
					MessageBox.Show(e.Exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					MessageBoxButtons mbb = MessageBoxButtons.OK;
					// Retry and Abort are offered only while a message loop runs; before
					// Application.Run only OK is shown.
					if (App.exceptionCanRetry && Application.MessageLoop)
					{
						mbb = MessageBoxButtons.AbortRetryIgnore;
					}
					dr = MessageBox.Show(e.Exception.ToString(), Application.ProductName, mbb, MessageBoxIcon.Error);
				}
			}
			catch
			{
				try
				{
					MessageBox.Show(_resources.GetString("Exception handling failed. Application will terminate now."),
						string.Format(_resources.GetString("Fatal Exception in {0}"), Application.ProductName), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					Application.Exit();
				}
			}

			// OK also exits, because in the plain OK dialog it is the only possible answer.
			if (dr == DialogResult.Abort || dr == DialogResult.OK)
			{
				if (Application.MessageLoop)
				{
					Application.Exit();
				}
			}
			else if (dr == DialogResult.Retry)
			{
#pragma warning disable IDE0080
				// Retry rethrows the original exception, which resets its stack trace.
				throw e.Exception;
#pragma warning restore IDE0080
			}
		}

		bool IMessageFilter.PreFilterMessage(ref Message m)
		{
			// Messages are only forwarded while the session is open; otherwise Windows Forms
			// handles them normally.
			if (_draderexSession.IsOpened)
			{	// Intercept DRADEREX-messages, which usually are send to the parent of this (the empty) form.
				MSG msg = (MSG)m;

				try
				{
					return DRADEREXSession.PreFilterMessage(ref msg);
				}
				catch(Exception e)
				{
					// Errors from the session filter go to the same dialog instead of leaving the
					// message loop.
					OnThreadException(this, new ThreadExceptionEventArgs(e));
				}
			}
			return false;
		}

		internal static DRADEREXSession DRADEREXSession
		{ get { return _draderexSession; } }


		public static string GetString(string lookup)
		{
			string s = _resources.GetString(lookup);
			// A missing resource falls back to the lookup key, so keys also serve as default text.
			if (s == null)
				s = lookup;
			return s;
		}
		public static string GetString(string lookup, params object[] args)
		{
			return GetString((IFormatProvider)CultureInfo.CurrentCulture, lookup, args);
		}
		public static string GetString(IFormatProvider provider, string lookup, params object[] args)
		{
			// The looked-up text is the format string, so braces in a translation must match args.
			return string.Format(provider, GetString(lookup), args);
		}
	}
}
