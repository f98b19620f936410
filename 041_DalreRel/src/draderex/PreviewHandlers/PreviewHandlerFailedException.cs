using System;

namespace draderex.PreviewHandlers
{
    /// <summary>
    /// A shell preview handler could not be found, created or initialised for a file.
    /// </summary>
    public class PreviewHandlerFailedException : Exception
    {
        public PreviewHandlerFailedException(string message)
            : base(message)
        {
        }
    }
}
