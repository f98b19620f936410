/*
 * Command-line front end that turns switches such as -Dsales into settings and runs one table
 * transfer between a SQL Server catalog and an Access file, in either direction. Main hands the
 * arguments to ParseParameter, which returns null unless a database, table and file were given; a
 * null result prints the help text. Otherwise the parameter drives a transfer object whose Execute
 * result, or any exception, sets the process exit code to 0 or -1. With no arguments at all
 * nothing runs and the exit code stays 0.
 */
using System;
using SQL2Access;
using SQL2Access.Extensions;

namespace SQL2AccessCmd
{
	class ConsoleApp
	{
        /// <summary>
        /// Runs the main thread as a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
		{
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            var exitCode = 0;

            // An empty argument list skips both the transfer and the help text, so the result is a
            // silent exit with code 0.
            if (args.Length > 0)
			{
                try
                {
                    var p = ParseParameter(args);
                    if (p != null)
                    {
                        // The command line is traced once at the start and again on each failure
                        // path, so a failed run shows up twice in the trace.
                        System.Diagnostics.Trace.WriteLine(Environment.CommandLine);

                        p.EnsureCurrentDirectoryHasLicense();

                        // The using block disposes the transfer object even when Execute throws;
                        // the exception then lands in the catch below.
                        using (SQL2Access.SQL2Access transfer = new SQL2Access.SQL2Access(p))
                        {
                            if (!transfer.Execute())
                            {
                                // A false result from Execute is the only non-exception failure;
                                // either kind yields -1.
                                exitCode = -1;
                                System.Diagnostics.Trace.WriteLine(Environment.CommandLine);
                            }
                        }
                    }
                    else
                    {
                        ShowHelp();
                    }
                }
                catch (Exception ex)
				{
					// The placeholders are out of order on purpose: message first, then the
					// command line ({2}), then the stack trace ({1}).
					Console.WriteLine(string.Format("{0}\r\n\r\n{2}\r\n\r\n{1}", ex.Message, ex.StackTrace, Environment.CommandLine));
                    System.Diagnostics.Trace.WriteLine(Environment.CommandLine);

                    exitCode = -1;
                }
			}
			
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;

            // Pausing only under a debugger keeps the console window open while debugging without
            // blocking scripted runs.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                Console.WriteLine("Press a key to exit.");
                Console.ReadKey(true);
			}

            return exitCode;
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The \a characters are BEL control codes, which make the console beep around the
            // report.
            Console.WriteLine(string.Format("\aUnhandledException caught\r\n{0}\a", e.ToString()));
        }

        private static TransferParameter ParseParameter(string[] args)
        {
            // Each option's value follows its two-letter switch with no space, so -SDBHOST sets
            // dbServer to "DBHOST"; a bare -S sets it to an empty string.
            string dbServer  = "(local)";   // -S
			string dbCatalog = null;        // -D
			string file      = null;        // -F
			string table     = null;        // -T
			string query     = null;        // -Q
            string suffix    = "";          // -X
            string wherefilter = null;      // -W
            OverwriteMethod method = OverwriteMethod.Nothing; // -O
            bool isExport    = true;        // -EXPORT/-IMPORT
            bool verbose     = false;       // -V
            bool autobit     = true;        // -B
            bool considerMask = false;      // -C

            foreach (string arg in args)
			{
				// Lowercasing the first two characters makes switches case-insensitive, so -T and
				// -t are the same option.
				var option = arg.Substring(0,2).ToLower();
                // Each matched case ends in continue, which skips the -export/-import checks
                // below; an argument matching no case and neither word is ignored.
                switch (option)
                {
                    case "-s":
                        {
                            dbServer = arg.Substring(2);
                        }
                        continue;
                    case "-d":
                        {
                            dbCatalog = arg.Substring(2);
                        }
                        continue;
                    case "-f":
                        {
                            file = arg.Substring(2);
                        }
                        continue;
                    case "-t":
                        {
                            table = arg.Substring(2);
                        }
                        continue;
                    case "-q":
                        {
                            query = arg.Substring(2);
                            // Example: an argument -Q"A=1 yields the query "A=1, which becomes
                            // "A=1" with its closing quote added; a query already ending in a
                            // quote is left as is.
                            if (query.StartsWith("\"") && !query.EndsWith("\""))
                            {
                                // hack quoted strings support
                                query += "\"";
                            }
                        }
                        continue;
                    case "-x":
                        {
                            suffix = arg.Substring(2);
                        }
                        continue;
                    case "-v":
                        {
                            verbose = true;
                        }
                        continue;
                    case "-b":
                        {
                            autobit = false;
                        }
                        continue;
                    case "-o":
                        {
                            // A bare -O means Overwrite. With a digit, only the first character
                            // after -O is read, so -O23 gives Truncate, and anything other than 0
                            // to 3 gives Nothing.
                            method = OverwriteMethod.Overwrite;

                            if (arg.Length > 2)
                            {
                                switch (arg.Substring(2,1).ToLower())
                                {
                                    case "0":
                                        method = OverwriteMethod.Nothing;
                                        break;
                                    case "1":
                                        method = OverwriteMethod.Overwrite;
                                        break;
                                    case "2":
                                        method = OverwriteMethod.Truncate;
                                        break;
                                    case "3":
                                        method = OverwriteMethod.Drop;
                                        break;
                                    default:
                                        method = OverwriteMethod.Nothing;
                                        break;
                                }
                            }
                        }
                        continue;
                    case "-c":
                        {
                            considerMask = true;
                        }
                        continue;
                    case "-w":
                        {
                            // A bare -W leaves the filter null instead of setting it to an empty
                            // string.
                            if (arg.Length > 2)
                            {
                                wherefilter = arg.Substring(2);
                            }
                        }
                        continue;
                }

                // These compare the whole argument, so only -export and -import, in any case,
                // match; when both appear, the later one wins.
                if (arg.ToLower() == "-export")
                {
                    isExport = true;
                }
                if (arg.ToLower() == "-import")
                {
                    isExport = false;
                }
            }

			// -D, -T and -F are required. dbServer starts as "(local)" and -S only ever assigns a
			// string, so it is never null here; missing any of the other three returns null, and
			// Main then shows help.
			if ((dbServer != null) && (dbCatalog != null) && (table != null) && (file != null))
			{
                // Both sides start as the SQL Server string with Windows integrated security; the
                // direction then decides which side is replaced by the Jet string for the Access
                // file.
                var sourceConnectionString = string.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};Integrated Security=SSPI", dbServer, dbCatalog);
                var destinationConnectionString = sourceConnectionString;
                // Export reads from SQL Server and writes to Access; import swaps this, so the
                // Access file becomes the source and SQL Server the destination.
                if (isExport)
                {
                    destinationConnectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;User Id=Admin;Data Source={0};Persist Security Info=False", file);
                }
                else
                {
                    sourceConnectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;User Id=Admin;Data Source={0};Persist Security Info=False", file);
                }

                // The file name is passed separately as well as inside the Jet connection string,
                // together with the table, query, overwrite method and the remaining switch
                // values.
                var parameter = new TransferParameter(file, new OleDbConnection(sourceConnectionString), table, query, new OleDbConnection(destinationConnectionString), null, suffix, method, wherefilter, considerMask, autobit, verbose);
                return parameter;
            }

            return null;
		}

        /// <summary>
        /// Printed when arguments are given but the required -D, -T or -F is missing.
        /// </summary>
        private static void ShowHelp()
        {
            var help = "";
            help += "\r\nSQL2AccessCmd [-S<server>] -D<database> -F<filename> -T<table> \r\n";
            help += "options: [-<action>] [-Q<query>] [-X<suffix>] [-O[0|1|2|3]] [-W<filter>] [-C] [-V] \r\n";
            help += "-S<server>    SQL Server name, default is '(local)' \r\n";
            help += "-D<database>  Database name \r\n";
            help += "-F<filename>  Access filename \r\n";
            help += "-T<table>     Table name \r\n";
            help += "-Q<query>     Simple query of source data \r\n";
            help += "-O<method>    Overwrite method in destination: \r\n";
            help += "              0 = none\r\n";
            help += "              1 = overwrite existing data (default)\r\n";
            help += "              2 = truncate all data in destination table\r\n";
            help += "              3 = drop and recreate destination table\r\n";
            help += "-W<filter>    Apply filter when truncating data. Ingored if -O2 is not set.\r\n";
            help += "              Sample: -W\"LANG_ID='0407'\"\r\n";
            help += "-<action>     EXPORT to Access (default) or IMPORT from Access \r\n";
            help += "-X<suffix>    Suffix to add to source table name specifying destination name\r\n";
            help += "-C            Consider SystemMask to append as filter to query\r\n";
            help += "-V            Verbose output mode";
            Console.WriteLine(help);
        }
    }
}
