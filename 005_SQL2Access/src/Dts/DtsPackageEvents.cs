/*
 * Receives DTS package events as a COM sink and turns them into text lines. Errors are always
 * written, and three known codes are replaced by fixed messages. Start, progress and finish lines
 * appear only when verbose output is on. Each line goes to OutputOccurred with a leading line
 * break, or to the console when there are no subscribers.
 */
using System;
using DTS;

namespace SQL2Access.Dts
{
    /// <summary>
    /// These codes are matched against the low 16 bits of the reported error code.
    /// </summary>
    public enum DTS_ERROR
    {
        DuplicateKeys = 3604,
        ConcurrencyViolationsLogged = 3631,
        MaximumErrorCountExceeded = 8298
    }

    public class DtsPackageEvents : PackageEvents, IDTSStdObject
    {
        private bool verboseOutput;

        public DtsPackageEvents(bool verbose)
        {
            Initialize(verbose);
        }

        private void Initialize(bool verbose)
        {
            verboseOutput = verbose;
        }

        public void OnError(string EventSource, int ErrorCode, string Source, string Description, string HelpFile, int HelpContext, string IDofInterfaceWithError, ref bool pbCancel)
        {
            int low = 0;
            // Example: ErrorCode 0x12340E14 gives low 0x0E14, which is 3604, so the duplicate-key
            // message is written.
            string num = ErrorNumberConversion(ErrorCode, out low);
            string text = "";

            switch (low)
            {
                case (int)DTS_ERROR.ConcurrencyViolationsLogged:
                    text = String.Format("ERROR: Concurrency violations will be written to the SQL Server error log.\r\n");
                    break;

                case (int)DTS_ERROR.DuplicateKeys:
                    text = string.Format("ERROR: Duplicate key was ignored.\r\n{0}", Description);
                    break;

                case (int)DTS_ERROR.MaximumErrorCountExceeded:
                    text = string.Format("Abbruch erfolgt...\r\n");
                    break;

                default:
                    text = string.Format("{1}", num, Description);
                    break;
            }

            WriteOutput(text);
            // Leaving pbCancel false lets the package continue after each error.
            pbCancel = false;
        }

        public void OnQueryCancel(string EventSource, ref bool pbCancel)
        {
            pbCancel = false;
        }

        public void OnStart(string EventSource)
        {
            if (verboseOutput)
                WriteOutput(string.Format("{0}.", EventSource));
        }

        public void OnProgress(string EventSource, string ProgressDescription, int PercentComplete, int ProgressCountLow, int ProgressCountHigh)
        {
            if (verboseOutput)
                WriteOutput(ProgressDescription);
        }

        public void OnFinish(string EventSource)
        {
            if (verboseOutput)
                WriteOutput(string.Format("finished {0}.", EventSource));
        }

        public delegate void SendText(string text);

        public event SendText OutputOccurred;

        private void WriteOutput(string text)
        {
            if (OutputOccurred != null)
                OutputOccurred("\r\n" + text);
            else
                Console.WriteLine(text);
        }

        private static string ErrorNumberConversion(int error, out int low)
        {
            // Codes strictly between -0x10000 and 0x10000 are used whole, so -5 stays -5. Larger
            // codes, including negative HRESULTs, keep only their low 16 bits.
            if (error < 0x10000 && error > -0x10000)
            {
                low = error;
                return string.Format("{0:x}, {1}", error, low);
            }
            low = error & 0xFFFF;
            // Example: 0x12340E14 yields the text "12340e14, 12340000 + 3604".
            return string.Format("{0:x}, {1:x} + {2}", error, error & -0x10000, low);
        }
    }
}
