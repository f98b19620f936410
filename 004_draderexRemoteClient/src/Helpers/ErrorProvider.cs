/*
 * Carries one failure as either a general exception or a ProFile-specific exception, in separate
 * properties.
 */
using System;

namespace draderex.RemoteClient.Helpers
{
    public class ErrorProvider
    {
        public Exception ExceptionStandard
        {
            get;
            set;
        }

        public DalreRel.Tools.ProFile.ProFileException ExceptionProFile
        {
            get;
            set;
        }
    }
}
