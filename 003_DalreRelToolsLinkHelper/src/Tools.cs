/*
 * Provides startup helpers: splitting a raw command line into plain arguments and lowercased
 * switches, and writing messages to an event log source. ParseCmdLine walks the string token by
 * token, taking quotes, switch prefixes and ':' or '=' value separators into account. It then
 * treats a lone argument ending in .draderex or .amsws as a file to open. WriteToDraderexEventLog
 * falls back to a trace message when the event source cannot be found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;


namespace DalreRel.Tools.LinkHelper
{
#region Class Tools
    internal class Tools
    {
        // see: https://msdn.microsoft.com/en-us/library/ms771603(v=vs.85).aspx
        public static void ParseCmdLine(string cmdLine, out List<string> cmdList, out List<string>parList)
        {
            // The untouched input is kept because the post-processing step may rebuild a path from
            // the whole original line. Both lists are always assigned, and a null input leaves
            // them empty.
            string cmdLineOrigin = cmdLine;
            cmdList = new List<string>();
            parList = new List<string>();
            if (null == cmdLine) return;

            // An empty trim-character array makes TrimStart remove leading white space.
            cmdLine = cmdLine.TrimStart(new char[] { });
            while (0 < cmdLine.Length)
            {
                int iPos;
                // A quote not followed by '-' or '/' starts a quoted argument; the text between
                // the quotes is added without them, and a missing closing quote takes the rest of
                // the line.
                if (('"' == cmdLine[0]) || ('\'' == cmdLine[0]))
                {
                    if (!((1 < cmdLine.Length) && (('-' == cmdLine[1]) || ('/' == cmdLine[1]))))
                    {
                        iPos = cmdLine.IndexOf(cmdLine[0], 1);
                        if (0 > iPos)
                        {
                            cmdList.Add(cmdLine.Substring(1));
                        }
                        else
                        {
                            cmdList.Add(cmdLine.Substring(1, iPos - 1));
                        }
                        goto next;
                    }
                }

                // A switch is a token starting with '-' or '/', or a quote immediately followed by
                // one of these.
                if (('-' == cmdLine[0]) || ('/' == cmdLine[0]) ||
                    (((('"' == cmdLine[0]) || ('\'' == cmdLine[0])) && (1 < cmdLine.Length)) && (('-' == cmdLine[1]) || ('/' == cmdLine[1]))))
                {
                    if (('"' == cmdLine[0]) || ('\'' == cmdLine[0]))
                    {
                        // A quoted switch drops the quote and prefix and is lowercased; for
                        // example, "-Foo Bar" yields "foo bar".
                        iPos = cmdLine.IndexOf(cmdLine[0], 1);
                        if (0 > iPos)
                        {
                            parList.Add(cmdLine.Substring(2).ToLower());
                        }
                        else
                        {
                            parList.Add(cmdLine.Substring(2, iPos - 2).ToLower());
                        }
                    }
                    else
                    {
                        int iSpace = cmdLine.IndexOf(' ', 1);
                        if (0 > iSpace) iSpace = cmdLine.Length;
                        // A ':' or '=' before the first space, with more than two characters after
                        // it, marks a switch with a value. For /ws:"C:\My Dir" x, the closing
                        // quote is at 14, args becomes ws:"c:\my dir", and trimming the quotes
                        // after the separator leaves ws:c:\my dir.
                        if ((iSpace >= cmdLine.IndexOf(':', 1)) && (iSpace >= cmdLine.IndexOf('=', 1)) && ((cmdLine.Length - cmdLine.IndexOfAny(new char[] { ':', '=' },1)) > 2))
                        {
                            if ((cmdLine[cmdLine.IndexOfAny(new char[] { ':', '=' }, 1) + 1] == '\'') || (cmdLine[cmdLine.IndexOfAny(new char[] { ':', '=' }, 1) + 1] == '"'))
                            {
                                iPos = cmdLine.IndexOf(cmdLine[(cmdLine.IndexOfAny(new char[] { ':', '=' }, 1) + 1)], (cmdLine.IndexOfAny(new char[] { ':', '=' }, 1) + 2));
                                string args = string.Empty;
                                if (0 > iPos)
                                {
                                    args = cmdLine.Substring(1).ToLower();
                                }
                                else
                                {
                                    args = cmdLine.Substring(1, iPos).ToLower();
                                }
                                int i = args.IndexOfAny(new char[] { ':', '=' });
                                // remove only the qoutes after '=' or ':'
                                args = args.Substring(0, i + 1) + args.Substring(i + 1).Trim(new char[] { '"' });
                                parList.Add(args);
                                goto next;
                            }
                        }
                        // A plain switch runs to the next space and is stored lowercased without
                        // its prefix, so /Debug becomes "debug".
                        iPos = cmdLine.IndexOf(' ', 1);
                        if (0 > iPos)
                        {
                            parList.Add(cmdLine.Substring(1).ToLower());
                        }
                        else
                        {
                            parList.Add(cmdLine.Substring(1, iPos - 1).ToLower());
                        }
                    }
                }
                else
                {
                    // A plain argument runs to the next space and keeps its case.
                    iPos = cmdLine.IndexOf(' ', 1);
                    if (0 > iPos)
                    {
                        cmdList.Add(cmdLine);
                    }
                    else
                    {
                        cmdList.Add(cmdLine.Substring(0, iPos));
                    }
                }
            // A negative iPos means the token reached the end of the line, so parsing stops;
            // otherwise it resumes after the delimiter.
            next:
                if (0 > iPos)
                {
                    break;
                }
                cmdLine = cmdLine.Substring(iPos + 1).TrimStart(new char[] { });
            }
            // Any exception in this step is discarded, leaving the lists as already built.
            try
            {
                // This step runs only when there are arguments and no switches.
                if (cmdList.Count > 0 && parList.Count == 0)
                {
                    string cmdTrim = string.Empty;
                    if (cmdList.Count == 1)
                    {
                        cmdTrim = (cmdList[0]).Trim(new char[] { '\"', '\'', ' ' });
                    }
                    else
                    {
                        // With several arguments the original line is used, so an unquoted path
                        // with spaces that was split into pieces is rejoined.
                        cmdTrim = cmdLineOrigin.Trim(new char[] { '\"', '\'', ' ' });
                    }
                    if (!cmdTrim.StartsWith("-", StringComparison.InvariantCultureIgnoreCase) && !cmdTrim.StartsWith("/", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (cmdTrim.EndsWith(".draderex", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (File.Exists(cmdTrim))
                            {
                                // An existing .draderex file adds switch "l", and the first
                                // argument is replaced by the full path.
                                parList.Add("l");
                                cmdList[0] = cmdTrim;
                            }
                        }
                        else if (cmdTrim.EndsWith(".amsws", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (File.Exists(cmdTrim))
                            {
                                if (!parList.Contains("forcenewinstance"))
                                {
                                    parList.Add("forcenewinstance");
                                }
                                // An existing .amsws file becomes a workspace switch whose path
                                // keeps its case, and the plain arguments are cleared.
                                parList.Add(string.Format("workspace:{0}", cmdTrim));
                                cmdList.Clear();
                            }
                        }
                    }
                }
            }
            catch { }
        }

        public static void WriteToDraderexEventLog(EventLogEntryType entryType, string message)
        {
            bool sourceExists = false;
            // A SecurityException from the source lookup is treated as a missing source.
            try { sourceExists = EventLog.SourceExists("draderex.Menu"); } catch (System.Security.SecurityException) { }
            if (sourceExists)
            {
                EventLog.WriteEntry("draderex.Menu", message, entryType);
            }
            else
            {
                // Without the source, the entry type and message go to trace output instead of the
                // event log.
                Trace.TraceError("Error writing to EventLog. EventSource 'draderex.Menu' does not exist. LogType: {0}, Log Message: {1}", entryType, message);
            }
        }
    }
}
#endregion
